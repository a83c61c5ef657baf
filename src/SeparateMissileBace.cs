/*
 * Only in missile mode, the base yaw is turned toward controler's yaw at rotationSpeed degrees per
 * second. The missile mount's pitch follows controler's x angle at rotationSpeed/2, which uses
 * integer division, so 25 gives 12 degrees per second.
 */
using UnityEngine;

public class SeparateMissileBace : MonoBehaviour
{
    public Transform bace;
    public Transform missileBace;
    public int rotationSpeed = 25;
    public Transform controler;
    Playerui playerui;

    // Start is called before the first frame update
    void Start()
    {
        playerui = GetComponent<Playerui>();
    }

    // Update is called once per frame
    void Update()
    {
        if (!playerui.WheponState())
        {
            Quaternion desiredRotation = Quaternion.Euler(0, controler.eulerAngles.y, 0);
            bace.rotation = Quaternion.RotateTowards(bace.rotation,desiredRotation, Time.deltaTime * rotationSpeed);
            Quaternion missileBaceRotation = Quaternion.Euler(controler.eulerAngles.x, missileBace.eulerAngles.y, missileBace.eulerAngles.z);
            missileBace.rotation = Quaternion.RotateTowards(missileBace.rotation, missileBaceRotation, Time.deltaTime * (rotationSpeed / 2));
        }


    }
}
