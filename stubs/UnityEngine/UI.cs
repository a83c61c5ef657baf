// Stand-in for Unity's UI package (UnityEngine.UI), UnityEngine.Events and RectTransformUtility:
// widgets keep their state; nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour { public Color color = Color.white; }
    public class Image : Graphic { public Sprite sprite; public float fillAmount = 1f; }
    public class RawImage : Graphic { }
    public class Text : Graphic { public string text = ""; }
    public class Selectable : Behaviour { public bool interactable = true; }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable { public bool isOn; }

    public class Slider : Selectable
    {
        [SerializeField] float min, max = 1f, current;
        public float minValue { get => min; set { min = value; this.value = current; } }
        public float maxValue { get => max; set { max = value; this.value = current; } }
        public float value { get => current; set => current = Mathf.Clamp(value, min, max); }
    }
}

namespace UnityEngine
{
    public static class RectTransformUtility
    {
        /// <summary>
        /// Just subtracts the rect's world position, ignoring cam, rotation, scale and pivot, and
        /// always returns true, unlike Unity, which projects through the camera onto the rect's
        /// plane.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 p = rect.position;
            localPoint = new Vector2(screenPoint.x - p.x, screenPoint.y - p.y);
            return true;
        }
    }
}
