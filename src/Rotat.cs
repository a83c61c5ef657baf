/*
 * Orbits the camera around a target while the left mouse button is held. On press it stores the
 * pointer's viewport position. Each held frame it turns the drag since the last frame into a pitch
 * and a yaw about the target, then moves the camera back from it.
 */
using UnityEngine;

public class Rotat : MonoBehaviour
{
    [SerializeField] private Camera cam;
    [SerializeField] private Transform target;

    private Vector3 prevPos;

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
            prevPos = cam.ScreenToViewportPoint(Input.mousePosition);

        if (Input.GetMouseButton(0))
        {
            // The offset is in viewport units, where the full screen is 1. A drag across the whole
            // width gives 1, which becomes 180 degrees of yaw.
            var pos = prevPos - cam.ScreenToViewportPoint(Input.mousePosition);
 
            // The camera is moved onto the target before it rotates. The fixed back-off of 7 units
            // then always keeps it 7 units from the target.
            cam.transform.position = target.position;
            
            cam.transform.Rotate(new Vector3(1, 0, 0), pos.y * 180);
            cam.transform.Rotate(new Vector3(0, 1, 0), pos.x * 180, Space.World);
            cam.transform.Translate(new Vector3(0, 0, -7));
 
            prevPos = cam.ScreenToViewportPoint(Input.mousePosition);
        }
    }
}
