using UnityEngine;

public class fly : MonoBehaviour
{
    public bool alowalt;
    public float speed = 1f;
    public float rotationSpeed = 2f;
    public float targetAltitude = 10f;
    public int dir;
    Quaternion targetRotation;
   
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Moves speed units per second along facing, independent of frame rate.
        transform.position += transform.forward * speed * Time.deltaTime;

        if (alowalt)
        {
            // The distance term equals |targetAltitude - y|, so below target gives 45°, above gives
            // -45°, level gives 0°; a positive X pitch points the nose down, so the angle is negated
            // to climb toward the target.
            float altitudeAngle = Mathf.Atan2(targetAltitude - transform.position.y,
                Vector3.Distance(transform.position, new Vector3(transform.position.x, targetAltitude, transform.position.z))) * Mathf.Rad2Deg;
            targetRotation = Quaternion.Euler(-altitudeAngle, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z);
            // Eases a fraction of the remaining rotation each frame instead of snapping.
            transform.rotation = Quaternion.Lerp(transform.rotation, Altdiriction(targetRotation), rotationSpeed * Time.deltaTime);
            Debug.Log(altitudeAngle);
        }
    }

    void OregnalRotation()
    {
        Quaternion targetRotation = Quaternion.Euler(new Vector3(0, transform.rotation.eulerAngles.y, 0));
        transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime);
    }

    Quaternion Altdiriction(Quaternion climbRotation)
    {
        if (targetAltitude > transform.position.y)
        {
            return climbRotation;
        }
        else
        {
            return Quaternion.Euler(climbRotation.eulerAngles.x, transform.rotation.eulerAngles.y,
                transform.rotation.eulerAngles.z);
        }
    }

    
}
