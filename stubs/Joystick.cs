// Stand-in for the Joystick Pack store asset's virtual joystick: the pointer's offset from the joystick's
// centre, in handle radii, gives Horizontal and Vertical.
using UnityEngine;
using UnityEngine.EventSystems;

public class Joystick : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public float handleRange = 1f;
    Vector2 input;

    public float Horizontal => input.x;
    public float Vertical => input.y;

    public void OnPointerDown(PointerEventData eventData)
    {
        var rect = GetComponent<RectTransform>();
        float radius = handleRange * (rect != null && rect.sizeDelta.x > 0f ? rect.sizeDelta.x : 200f) / 2f;
        Vector3 centre = transform.position;
        float x = (eventData.position.x - centre.x) / radius, y = (eventData.position.y - centre.y) / radius;
        float m = System.MathF.Sqrt(x * x + y * y);
        input = m > 1f ? new Vector2(x / m, y / m) : new Vector2(x, y);
    }

    public void OnPointerUp(PointerEventData eventData) => input = new Vector2(0f, 0f);
}
