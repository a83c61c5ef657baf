/*
 * Reads touch input for a turret. A finger that starts on the right half of the screen rotates the
 * base and tilts the muzzle, and a finger on the left half fires while it is held still.
 * UiScripte.weponSwitsh chooses the weapon each frame: the gun fires two alternating particle
 * emitters, and the missile needs a lock. Missile mode picks the enemy from Radar's static list
 * that is most closely aligned with the camera, runs a lock timer and launches once the timer has
 * gone below zero.
 */
using UnityEngine;
using UnityEngine.UI;


public class Pcontrols : MonoBehaviour
{
    #region vars

    // touch fingers
    int leftFingerId, rightFingerId;
    /// <summary>
    /// Screen.width / 2 is integer division, so the split point is a whole pixel, and a touch
    /// exactly on it is claimed by neither side.
    /// </summary>
    float halfScreenWidth;

    //input Values
    Vector2 lookInput;

    public Transform bace;
    public Transform mozzle;
    public float sensitivity;
    public float mozzleMinRotation;
    public float mozzleMaxRotation;

    //wepon switsh
    bool weponState;
    public GameObject crosshair;
    public GameObject targtinCircle;
    public GameObject targtLockUI;
    bool curentWepon;

    //TARGETING
    //locked target
    public static Transform selctedTarget;
    public Camera rayCamera;
    float lookpersntage;
    /// <summary>
    /// A dot-product cutoff: an enemy qualifies only when the direction to it lies within about 15
    /// degrees of the camera's forward direction.
    /// </summary>
    float threshhold = 0.967f;

    //TURRET
    //color of crosshair
    public RawImage tarUiColor;
    //timer for waite before launch
    public float targtingTimer = 3;

    //gun barill
    public GameObject barill;
    /// <summary>
    /// Multiplied by 50 degrees per second in BarillSpin.
    /// </summary>
    [SerializeField] int barillRotatSpeed;


    //machaen gun
    [Header("PROJECTILES")]
    public float fireRate;
    /// <summary>
    /// Gun shots per second. Example: a rate of 10 allows a shot every 0.1 s.
    /// </summary>
    public float gunfireRate = 10;
    public float nextLaunch;
    Transform targit;
    /// <summary>
    /// Index into launchSpot, cycled so that successive missiles leave from successive spots.
    /// </summary>
    int launchCunt = 0;
    public ParticleSystem particlelauncher;
    public ParticleSystem particlelauncher2;
    float nextTimeToFire;
    bool altrernate;


    //Rocket launcher
    [Header("ROKET LAUNCHER")]
    public Missle missile;
    public Transform launchSpotPes;
    [SerializeField] Transform[] launchSpot;
    [SerializeField] bool coldLaunch;
   
    /// <summary>
    /// A static copy of the serialized flag, so other code can read it through ColdLaunch() without
    /// a reference; the last Pcontrols to start sets it.
    /// </summary>
    static bool _coldLaunch;
    #endregion vars

    private void Start()
    {
        _coldLaunch  = coldLaunch;
        targtLockUI.gameObject.SetActive(false);
        // -1 marks a side with no finger assigned.
        leftFingerId = -1;
        rightFingerId = -1;
        halfScreenWidth = Screen.width / 2;
    }

    
    void Update()
    {
        GetTouchInout();
        // Aiming is applied only while a right-side finger is assigned.
        if (rightFingerId != -1)
        {
            MovingBace();
            MovingMozzle();
        }
        WeponSwitsher();        
    }
    #region tanckmoving
    private void GetTouchInout()
    {

        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch t = Input.GetTouch(i);
            switch (t.phase)
            {
                case TouchPhase.Began:
                    // Each side takes only the first finger that lands on it; later fingers on an
                    // occupied side are ignored until it is released.
                    if (t.position.x < halfScreenWidth && leftFingerId == -1)
                    {
                        leftFingerId = t.fingerId;
                    }
                    else if (t.position.x > halfScreenWidth && rightFingerId == -1)
                    {
                        rightFingerId = t.fingerId;
                    }
                    break;
                case TouchPhase.Ended:
                case TouchPhase.Canceled:
                    if (t.fingerId == leftFingerId)
                    {
                        leftFingerId = -1;
                    }
                    else if (t.fingerId == rightFingerId)
                    {
                        rightFingerId = -1;
                    }

                    break;
                case TouchPhase.Moved:
                    if (t.fingerId == rightFingerId)
                    {
                        // Movement is scaled by the finger's frame delta, sensitivity and
                        // deltaTime.
                        lookInput = t.deltaPosition * sensitivity * Time.deltaTime;
                    }

                    break;
                case TouchPhase.Stationary:
                    if (t.fingerId == rightFingerId)
                    {
                        // A still right finger zeroes the look input, so aiming stops without
                        // lifting the finger.
                        lookInput = Vector2.zero;
                    }

                    // Firing happens only on frames when the left finger is stationary, so a left
                    // finger that is moving does not fire.
                    if (t.fingerId == leftFingerId)
                    {
                        if(curentWepon)
                        {
                            GunFire();
                            BarillSpin();
                        }
                        else
                        {
                            FireMissile();
                        }
                    }
                    
                    break;

            }
        }


    }

    void MovingBace()
    {
        bace.Rotate(transform.up, lookInput.x);

    }
    void MovingMozzle()
    {
        Vector3 temrot = mozzle.eulerAngles;
        // eulerAngles.x runs from 0 to 360, so angles above 180 are mapped to negatives before
        // clamping. Example: 350 becomes -10, which lets a range from -20 to 30 clamp correctly
        // across zero.
        if (temrot.x > 180)
        {
            temrot.x -= 360;
        }
        temrot.x = Mathf.Clamp(temrot.x + lookInput.y, mozzleMinRotation, mozzleMaxRotation);
        mozzle.rotation = Quaternion.Euler(temrot);

    }
    #endregion  tanckmoving

    #region wepons
    void WeponSwitsher()
    {
        // The weapon follows UiScripte's static flag every frame: true means the gun and false
        // means the missile.
        weponState = UiScripte.weponSwitsh;

        if (weponState == true)
        {
            curentWepon = true;
            targtinCircle.gameObject.SetActive(false);
            crosshair.gameObject.SetActive(true);
            targtLockUI.gameObject.SetActive(false);

        }
        else if (weponState == false)
        {
            // Target selection runs before the lock UI so the UI uses this frame's selection.
            Targting();
            curentWepon = false;
            crosshair.gameObject.SetActive(false);
            targtinCircle.gameObject.SetActive(true);
            TargtingUi();

        }
    }
    void GunFire()
    {
        if (Time.time >= nextTimeToFire)
        {
            // The next allowed shot is 1 / gunfireRate seconds later, and shots alternate between
            // the two emitters.
            nextTimeToFire = Time.time + 1 / gunfireRate;
            altrernate = !altrernate;

            if (altrernate)
            {
                particlelauncher.Emit(1);

            }
            else
            {
                particlelauncher2.Emit(1);
            }
        }

    }
    void Targting()
    {
        float minDif = 0;
        for (int i = 0; i < Radar.enemyInsidZoon.Length; i++)
        {
            Ray ray = new Ray(rayCamera.transform.position, rayCamera.transform.forward);
            Vector3 dir = ray.direction;
            // A null entry stops the whole scan for this frame.
            if (Radar.enemyInsidZoon[i] == null)
            {
                return;
            }
            Vector3 dirToenem = (Radar.enemyInsidZoon[i].transform.position - ray.origin).normalized;
            // The dot of two unit vectors ranges from 1 (straight ahead) down to -1 (straight
            // behind).
            lookpersntage = Vector3.Dot(dir.normalized, dirToenem);
            if (Radar.enemyInsidZoon[i] != null)
            {
                // The best-aligned enemy above the threshold wins. The lock timer drops whenever a
                // new best is found, so it can drop more than once per frame.
                if (lookpersntage > threshhold && lookpersntage > minDif)
                {
                    selctedTarget = Radar.enemyInsidZoon[i].transform;
                    minDif = lookpersntage;
                    targtingTimer -= Time.deltaTime;

                }
                else if (minDif == 0)
                {
                    // Selection clears only if no enemy has qualified so far in this scan.
                    selctedTarget = null;
                    tarUiColor.color = Color.white;
                }
            }



        }

    }
    void TargtingUi()
    {
        if (selctedTarget != null)
        {
            // The lock marker is moved to the target's screen position.
            Vector3 screenPos = rayCamera.WorldToScreenPoint(selctedTarget.position);
            targtLockUI.transform.position = screenPos;
            targtLockUI.gameObject.SetActive(true);
            if (targtingTimer < 0)
            {
                // Red shows that the lock time has run out and a missile can launch.
                tarUiColor.color = Color.red;

            }
        }
        if (selctedTarget == null)
        {
            targtLockUI.gameObject.SetActive(false);
            // Losing the target restarts the lock from 3 seconds.
            targtingTimer = 3;
        }
    }
    void FireMissile()
    {

        if (Time.time >= nextLaunch)
        {
            // A missile needs both the fire-rate delay and a completed lock.
            if (targtingTimer < 0)
            {
                // Wraps the spawn index. Example: with 4 spots, launches use 0, 1, 2, 3, then 0
                // again.
                if (launchCunt >= launchSpot.Length)
                {
                    launchCunt = 0;

                }
                launchSpotPes = launchSpot[launchCunt];

                nextLaunch = Time.time + fireRate;

                Missle fireMissle = Instantiate(missile, launchSpotPes.position, launchSpotPes.rotation);
                
                if(selctedTarget.GetComponent<Enemy>().currentEnemyType == Enemy.EnemyType.Jet)
                {
                    // Jet targets are flagged to fire flares when a missile is launched at them.
                    selctedTarget.GetComponent<EnemyJet>().fireFlares = true;
                }
                
                fireMissle.target = selctedTarget;
                fireMissle.pooling = GameObject.Find("Object Pooler").GetComponent<BombsAndMissileAndEffectPooling>();

                // The lock resets after each launch, so every missile needs a fresh 3-second lock.
                targtingTimer = 3;
                tarUiColor.color = Color.white;
               

                launchCunt += 1;

            }
        }
        
    }
    void BarillSpin()
    {
        
        // Spins around the local y axis at 50 × barillRotatSpeed degrees per second.
        barill.transform.Rotate(0, 50 * Time.deltaTime * barillRotatSpeed, 0);
    }

    public static bool ColdLaunch()
    {
        return _coldLaunch;
    }

    #endregion wepons


}
