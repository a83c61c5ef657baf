/*
 * Orbits this object around a follow target as a finger drags sideways, and ignores touches that
 * are over UI elements. Start records an offset and disables the script when no target is set, so
 * LateUpdate never runs against a missing target.
 */
using UnityEngine;

public class BaceCamiraRotate : MonoBehaviour
{
    public Transform camiraFollowTarget;
    private Vector3 offset;
    public float rotationSpeed = 2f;

    private void Start()
    {

        if (camiraFollowTarget == null)
        {
            Debug.Log("camira target not set");
            enabled = false;
            return;
        }
        offset = transform.position - camiraFollowTarget.position;

    }

    void LateUpdate() 
    {
        if (Input.touchCount > 0) // Check if there is at least one touch input
        {
            // Accessing the first touch input
            Touch touch = Input.GetTouch(0);
            bool touchIsOverTaget = UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId);

            if (!touchIsOverTaget && touch.phase == TouchPhase.Moved) 
            {
                // The drag in pixels is scaled by speed and frame time to give degrees: a 10-pixel
                // drag at speed 2 over 0.02 s turns the object 0.4 degrees.
                float rotationAmount = touch.deltaPosition.x * rotationSpeed * Time.deltaTime;
                transform.RotateAround(camiraFollowTarget.position, Vector3.up, rotationAmount);
            }
        }  
    
    }
}
