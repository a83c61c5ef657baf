/*
 * Drives a gun turret and missile launcher from keyboard and mouse. Left-mouse drags yaw the
 * turret and pitch the gun, and F and R turn on smooth tracking of target for the gun and the
 * missile mounts. Space fires single rounds at the set rate, and B launches one missile. The
 * tracking flags are only ever set to true here, so once on they stay on.
 */
using UnityEngine;
public class RecordContr : MonoBehaviour

{
    public float turretRotationSpeed = 50f;
    public float gunPitchSpeed = 30f;
    public float minPitch = -30f; // Minimum pitch angle
    public float maxPitch = 30f;
    [Header("GUN")]
    public Transform turretTransform;
    public Transform gunTransform;

    [Header("MISSILE")]
    public Transform missleBace;
    public Transform misslePod;
    /// <summary>
    /// Counts the missiles left to launch; it starts at 1, so LuonchMissile launches once.
    /// </summary>
    private float missLCunt = 1;
    public Transform misslieLoanchPos;
    public Transform missLunchPart;
    public GameObject missPref;
    public ParticleSystem luanchPart;

    [Header("REST")]
    public Transform target;
    public Transform missTarget;
    public bool folow;
    public bool missleFolow;

    public float nextTimeToFire = 0f;
    [SerializeField]
    private ParticleSystem[] mozzlFlash;
    public float gunFireRateRPS; // Rounds per second
    public ParticleSystem bulet;
    void Update()
    {
        if (Input.GetKey(KeyCode.F))
        {
            folow = true;
        }
        if (Input.GetKey(KeyCode.R))
        {
            missleFolow = true;
        }

        // Turn the turret by left/right mouse movement (yaw)
        if (Input.GetMouseButton(0))
        {
            float turretInputX = Input.GetAxis("Mouse X");
            // The factor of 100 applies only to mouse input: a mouse delta of 1 at speed 50 over
            // 0.02 s turns the turret 100 degrees.
            turretTransform.Rotate(Vector3.up * turretInputX * turretRotationSpeed * 100 * Time.deltaTime);
        }
        // Turn the gun by up/down mouse movement (pitch)
        if (Input.GetMouseButton(0))
        {
            float turretInputY = Input.GetAxis("Mouse Y");
            // Pitch shares turretRotationSpeed with yaw and stays between minPitch and maxPitch.
            float pitch = (gunTransform.localEulerAngles.x + 180) % 360 - 180;
            // Rotates by the clamped new pitch minus the current pitch. With pitch 25, max 30 and
            // input that would add 10, the gun turns only 5 degrees.
            gunTransform.Rotate(Vector3.right * (Mathf.Clamp(pitch + turretInputY * turretRotationSpeed * 100 * Time.deltaTime, minPitch, maxPitch) - pitch));
        }
        if (folow)
        {
            var dir = target.position - turretTransform.position;
            var gunDirection = target.position - gunTransform.position;
            // Heading to the target in degrees around world Y, measured from +Z: a target along +X
            // gives 90. At -90 on X the Y and Z angles both turn about world up, so Z alone carries it.
            float targetAngley = Mathf.Atan2(dir.x, dir.z) * Mathf.Rad2Deg;

            Quaternion targetRotationY = Quaternion.Euler(-90, 0, targetAngley);
            // The Slerp factor at speed 50 and 0.02 s is 1, which reaches the target rotation in
            // one frame; Slerp clamps any factor above 1.
            turretTransform.rotation = Quaternion.Slerp(turretTransform.rotation, targetRotationY ,
            turretRotationSpeed * Time.deltaTime);
            // The gun aims along its own line to the target, measured from its own position rather
            // than the turret's.
            Quaternion targetRotation = Quaternion.LookRotation(gunDirection);
            gunTransform.rotation = Quaternion.Slerp(gunTransform.rotation, targetRotation,
            turretRotationSpeed * Time.deltaTime);
        }
        if (missleFolow)
        {
            // The missile mounts track target, while missTarget is used only for the launched
            // missile.
            var dir = target.position - missleBace.position;
            var podDirection = target.position - misslePod.position;
            float targetAngley = Mathf.Atan2(dir.x, dir.z) * Mathf.Rad2Deg;
            Quaternion targetRotationY = Quaternion.Euler(-90, 0, targetAngley);
            missleBace.rotation = Quaternion.Slerp(missleBace.rotation, targetRotationY,
            turretRotationSpeed * Time.deltaTime);
            Quaternion podRotation = Quaternion.LookRotation(podDirection);
            misslePod.rotation = Quaternion.Slerp(misslePod.rotation, podRotation,
            turretRotationSpeed * Time.deltaTime);
        }
        if (Input.GetKey(KeyCode.Space))
        {
            FireOneBarrel();
        }
        if (Input.GetKey(KeyCode.B))
        {
            LuonchMissile();
        }
        
    }
    private void FireOneBarrel()
    {
        if (Time.time >= nextTimeToFire)
        {
            // At gunFireRateRPS 10 the next shot is allowed 0.1 s later. Update runs once per
            // frame, so at most one round fires per frame whatever the rate.
            nextTimeToFire = Time.time + 1f/gunFireRateRPS; // Update next fire time
            bulet.Emit(1); // Fire one round
            foreach (var par in mozzlFlash)
            {
                par.Emit(1);
            }
        }
    }
    private void LuonchMissile()
    {
        if (missLCunt == 1)
        {
            Instantiate(luanchPart, misslieLoanchPos.position, misslieLoanchPos.rotation);
            // Takes the Missle component from the new instance and looks up the pooler by object
            // name on each launch.
            Missle missle = Instantiate(missPref, misslieLoanchPos.position, misslieLoanchPos.rotation).GetComponent<Missle>();
            missle.target = missTarget;
            missle.pooling = GameObject.Find("Object Pooler").GetComponent<BombsAndMissileAndEffectPooling>();
            // A second launch effect plays at missLunchPart.
            Instantiate(luanchPart, missLunchPart.position, missLunchPart.rotation);
            missLCunt--;
        }
    }
}
