/*
 * Drives the player's weapon platform each frame. Update sends touch or joystick input to Inputp,
 * as SaveManger's controls setting selects. Then, by Playerui's weapon state, it either runs
 * missile lock-on (Targting) or the gun lead marker (LeadIndicator), and finally places the
 * crosshair. Both modes pick, from Radarp's enemyInsidZoon, the enemy whose direction lines up
 * best with the ray camera's forward vector. They share the target field. Missile mode also counts
 * down _targtingTimer and drives PlayerAudio's lock beeps, and FireWhepon launches only once that
 * timer is below zero.
 */
using UnityEngine;
using DG.Tweening;

[RequireComponent(typeof(Inputp))]
[RequireComponent(typeof(Radarp))]
[RequireComponent(typeof(Playerui))]
[RequireComponent(typeof(MisselLauncher))]
[RequireComponent(typeof(Gun))]
[RequireComponent(typeof(PlayerAudio))]
public class Player : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake from the object named "Object Pooler", so any value set in the Inspector
    /// is replaced.
    /// </summary>
    [HideInInspector]public BombsAndMissileAndEffectPooling pooling;

    [SerializeField] private Inputp inputp;
    [SerializeField] private Radarp radarp;
    [SerializeField] private Playerui playerui;
    [SerializeField] private MisselLauncher misselLauncher;
    [SerializeField] private PlayerAudio playerAudio;

    [SerializeField] private Transform gunBarrelPosition;
    [SerializeField] private Transform target;
    /// <summary>
    /// Minimum dot product between the camera's forward vector and the direction to an enemy. Since
    /// acos(0.967) is about 14.8 degrees, an enemy must sit inside roughly a 15 degree cone to be
    /// picked.
    /// </summary>
    float threshhold = 0.967f;
    [SerializeField] private float crossHairOffset;
    [SerializeField] private Transform flowerCrossHair;
    /// <summary>
    /// Seconds an enemy must stay picked before the lock completes; _targtingTimer counts down from
    /// this value and is set back to it on every reset.
    /// </summary>
    [SerializeField] private float targtingTimer = 3f;
    [SerializeField] private Camera rayCamera;
    private float followZoomOrignalZ;
    [SerializeField]  private Transform fpFollowerForZoom;
    string enemyFlaredTag = "Enemy Flared";
    [HideInInspector] public bool isTuochLift;

    private float lookpersntage;
    /// <summary>
    /// Static events, so every subscriber hears them from any Player instance; PlayerAudio hooks
    /// MinigunSound and MinigunEco to them.
    /// </summary>
    public static event System.Action Fire;
    public static event System.Action FireStopp;
    private float _targtingTimer;
    private Gun _gun;

    private void Awake()
    {
        // Needs an object tagged "Level Ui" with a LevelUi component; if it is missing,
        // FindWithTag returns null and this line throws.
        GameObject.FindWithTag("Level Ui").GetComponent<LevelUi>().playerUiScripr = playerui;
        _gun = GetComponent<Gun>();
        playerAudio = GetComponent<PlayerAudio>();
        // Replaces the serialized barrel transform with the player's own, so lead distances are
        // measured from this object.
        gunBarrelPosition = transform;
        pooling = GameObject.Find("Object Pooler").GetComponent<BombsAndMissileAndEffectPooling>();
        
            if (gameObject.CompareTag("Player") == false) { gameObject.tag = "Player"; }
    }
    void Start()
    {
        _targtingTimer = targtingTimer;
        isTuochLift = false;
        // Keeps the zoom follower's starting local z so that LeadIndicator can lerp the follower
        // back to it.
        followZoomOrignalZ = fpFollowerForZoom.localPosition.z;
    }

    void Update()
    {
        inputp.ChangeSensitivity(playerui.isFirstPerson);
        // A controls value of 1 selects touch mode, which hides the on-screen joystick and reads
        // touches; any other value shows the joystick and reads it instead.
        if (SaveManger.saveInstance.controls==1)
        {
            if (inputp.joystick.gameObject.activeSelf)
            {
                inputp.joystick.gameObject.SetActive(false);
            }
            inputp.GetTouchInout();
            // In first person, ControllerMove runs every frame, while base and muzzle movement run
            // only while a left finger is tracked (id not -1).
            if (playerui.isFirstPerson)
            {
             inputp.ControllerMove(playerui.isFirstPerson);
            }
            if (inputp.LeftFingerId() != -1)
            {

             
                if (playerui.isFirstPerson)
                {
                    inputp.MovingBace(playerui.isFirstPerson);
                    inputp.MovingMozzle(playerui.isFirstPerson);
                }
                else
                {
                    inputp.ControllerMove(playerui.isFirstPerson);                  
                }
            }

           
        }
        else
        {
            if (!inputp.joystick.gameObject.activeSelf)
            {
                inputp.joystick.gameObject.SetActive(true);
            }
            if (playerui.isFirstPerson){inputp.MovingBaceJoyStick(playerui.isFirstPerson);
            inputp.MovingMozzleJoyStick(playerui.isFirstPerson);}
            else { inputp.ControllerMoveJoystick(playerui.isFirstPerson);}
            
        }

        // A false weapon state is missile mode and runs lock-on; true is gun mode and runs the
        // lead marker.
        if (!playerui.WheponState()) { Targting();
        }
        else 
        { 
            LeadIndicator();
        }
        // In third person, base and muzzle movement run every frame whatever the input mode.
        if (!playerui.isFirstPerson)
        {
            inputp.MovingBace(playerui.isFirstPerson);
            inputp.MovingMozzle(playerui.isFirstPerson);
        }
        UiFollowGune();
    }




    /// <summary>
    /// Keeps the best-aligned enemy by raising currentView to each new best dot product. A null
    /// entry in the array ends the method at once, so that frame skips the lock UI and reset steps
    /// below.
    /// </summary>
    void Targting()
    {
        float currentView = 0;
        for (int i = 0; i < radarp.enemyInsidZoon.Length; i++)
        {
            Transform camTransform = rayCamera.transform;
            Ray ray = new Ray(camTransform.position, camTransform.forward);
            Vector3 lookDirection = ray.direction;

            if (radarp.enemyInsidZoon[i] == null) { return; }
            Vector3 enemyPosition = radarp.enemyInsidZoon[i].transform.position - ray.origin;
            lookpersntage = Vector3.Dot(lookDirection.normalized, enemyPosition.normalized);

            if (radarp.enemyInsidZoon[i] != null)
            {
                if (lookpersntage > threshhold && lookpersntage > currentView)
                {
                    // A flared enemy can't be locked when the missile doesn't intercept, and a
                    // stealth enemy can't be locked when it does. currentView stays unchanged in
                    // that case, so a later enemy can still be chosen.
                    if ((!misselLauncher.missile.intersept && radarp.enemyInsidZoon[i].transform.gameObject.tag == enemyFlaredTag) ||
                        (misselLauncher.missile.intersept && radarp.enemyInsidZoon[i].transform.gameObject.tag == "Enemy Stealth"))
                    {
                        target = null;
                    }
                    else
                    {
                        target = radarp.enemyInsidZoon[i].transform;
                        if (target.GetComponent<Enemy>().currentEnemyType == Enemy.EnemyType.Jet)
                        {
                            target.GetComponent<EnemyJet>().isTargeted = true;
                        }
                        currentView = lookpersntage;

                        // The countdown runs only on frames where a lockable enemy is picked. If a
                        // later enemy in the array beats an earlier one, it runs more than once in
                        // the same frame.
                        _targtingTimer -= Time.deltaTime;
                        playerAudio.StartLock();
                        // Passes the full lock time, so beeps repeat every 0.5 s until
                        // PlayerAudio's own counter reaches that time.
                        playerAudio.PlayMissileBeeb(targtingTimer, .5f);
                    }
                }
                else if (currentView == 0)
                {
                    target = null;
                    playerui.TargtLockUIColor().color = Color.white;
                }
            }
        }

        if (target != null)
        {

            Vector3 targetUi = rayCamera.WorldToScreenPoint(target.position);
            playerui.TargetLuckUi().transform.position = targetUi;
            playerui.TargetLuckUi().SetActive(true);
            // A negative timer means the lock is complete. A negative lockTime is always below
            // PlayerAudio's currentTime, so the beep becomes a tone that restarts whenever it
            // stops.
            if(_targtingTimer < 0)
            {
                playerui.TargtLockUIColor().color = Color.red;
                playerAudio.PlayMissileBeeb(_targtingTimer, .5f);
            }
            if(target.gameObject.tag == enemyFlaredTag && misselLauncher.missile.intersept == false) 
            {
                playerui.TargetLuckUi().SetActive(false);
            }
            playerui.TargetLead().SetActive(false);
        }
        // An enemy playing its death animation is dropped, which lets the block below reset the
        // lock.
        if(target != null && target.tag == "Enemy Death Anim")
        {
           target = null;
        }
       
       
        // Losing the target hides the marker, stops the beeps and restores the full lock time, so
        // the next lock starts over.
        if (target == null)
        {
            
            playerui.TargetLuckUi().SetActive(false);
            playerAudio.ResetLock();
            _targtingTimer = targtingTimer;
        }

       
        

    }


    /// <summary>
    /// Predicts where a bullet would meet the best-aligned enemy and moves the lead marker there.
    /// This uses the same cone test, but skips dying enemies instead of flared or stealth ones.
    /// </summary>
    void LeadIndicator()
    {

        float currentView = 0f;
        for (int i = 0; i < radarp.enemyInsidZoon.Length; i++)
        {
            Transform camTransform = rayCamera.transform;
            Ray ray = new Ray(camTransform.position, camTransform.forward);
            Vector3 lookDirection = ray.direction;

            if (radarp.enemyInsidZoon[i] != null)
            {
                Vector3 enemyPosition = radarp.enemyInsidZoon[i].transform.position - ray.origin;
                lookpersntage = Vector3.Dot(lookDirection.normalized, enemyPosition.normalized);
                if (lookpersntage > threshhold && lookpersntage > currentView && radarp.enemyInsidZoon[i].tag != "Enemy Death Anim")
                {
                    target = radarp.enemyInsidZoon[i].transform;
                    float distance = Vector3.Distance(gunBarrelPosition.position, target.position);
                    float time = distance / _gun.bulletSpeed;
                    Vector3 velosty = target.gameObject.GetComponent<Enemy>().velosty;
                    float g = _gun.bulletGravety;

                    // Example: distance 100 and bulletSpeed 200 give time 0.5. An enemy velocity
                    // of (10,0,0) shifts the point 5 along x, and the gravity term adds
                    // 0.5·g·9.8·0.25 = 1.225·g upward.
                    Vector3 targetUiFolower = target.position + velosty * time + 0.5f * Vector3.up * g * 9.8f * time * time;
                    Vector2 targetUi = rayCamera.WorldToScreenPoint(targetUiFolower);
                    playerui.TargetLead().transform.position = targetUi;
                    currentView = lookpersntage;
                    playerui.TargetLead().SetActive(true);
                }
                else if (currentView == 0)
                {

                    target = null;
                    playerui.TargetLead().SetActive(false);
                }
              
            }
        }
        // When a dying enemy remains the target, the zoom follower also eases back toward its
        // original z.
        if (target != null && target.tag == "Enemy Death Anim")
        {
            target = null;
            playerui.TargetLead().SetActive(false);
            playerui.ZoomCamera(null, fpFollowerForZoom, followZoomOrignalZ);
        }
    }
    
    void UiFollowGune()
    {
        // The crosshair goes where a point crossHairOffset units along flowerCrossHair's up axis
        // projects onto the screen.
        Vector3 crossTarget = flowerCrossHair.position + flowerCrossHair.up * crossHairOffset;
        playerui.CrossHair().position = rayCamera.WorldToScreenPoint(crossTarget);
    }

    public void FireWhepon()
    {
        if (playerui.WheponState())
        {
            Fire?.Invoke();
        }
        else
        {
            // _targtingTimer is reset whenever the target is null at the end of Targting, so a
            // negative timer here means a target was held on the last missile-mode frame.
            if (MisselLauncher.numberOfMissles > 0 && _targtingTimer < 0)
            {
                misselLauncher.FireMissile(target);
                playerui.TargtLockUIColor().color = Color.white;
                _targtingTimer = targtingTimer;
                playerAudio.ResetLock();
            }

        }
    }

    /// <summary>
    /// Raises FireStopp only in gun mode; in missile mode releasing the button does nothing.
    /// </summary>
    public void StopedFireing()
    {
        if (playerui.WheponState())
        {
            FireStopp?.Invoke();
            Debug.Log("stoooooop");
        }


    }
}
