/*
 * Zooms a camera's field of view with the scroll wheel and the Z and X keys, and keeps the camera
 * looking at target every frame.
 */
using UnityEngine;
using Cinemachine;


public class RocketLouanch : MonoBehaviour
{
    public Transform target;
    public Camera camira;
    private Transform camTar;
    public float panSpeed;
    private float nextTimeToFire = 0;
    void Start()
    {
        camTar = target.transform;
    }

    void Update()
    {
        // Each scroll step changes the field of view by 2 degrees with no limits, unlike the keys.
        if (Input.GetAxis("Mouse ScrollWheel") > 0)
        {
            camira.fieldOfView -= 2;
        }
        if (Input.GetAxis("Mouse ScrollWheel") < 0)
        {
            camira.fieldOfView += 2;
        }
        // Key zoom runs at most 30 times a second, but each step scales by only one frame's
        // deltaTime.
        if (Time.time >= nextTimeToFire) // Zoom rate control         
        {
            nextTimeToFire = Time.time + 1f / 30f; // Update next zoom step
            // Z narrows the view while the field of view is above 15, so the last step can take it
            // slightly below 15.
            if (Input.GetKey(KeyCode.Z) && camira.fieldOfView > 15) // Zoom in                 
            {
                camira.fieldOfView -= Time.deltaTime * 80;
            }
            if (Input.GetKey(KeyCode.X) && camira.fieldOfView < 60) // Zoom out     
            {
                camira.fieldOfView += Time.deltaTime * 70;
            }
        }
        camira.transform.LookAt(target, Vector3.up);
    }
}
