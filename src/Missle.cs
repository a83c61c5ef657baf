/*
 * A pooled missile. Each time it is enabled it arms at the end of that frame, and Update then
 * steers it until it collides, loses its target, reaches a flare or runs out of missed time. At
 * that point DestroyMissle requests an explosion from the pool, resets state and deactivates the
 * object. Direct pursuit points the rigidbody velocity at the target or a flare, while intercept
 * also moves the transform toward a predicted point. Awake records the inspector timers and speed
 * so ResetMissle can restore them before the next use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Missle : MonoBehaviour
{

    [HideInInspector]
    public BombsAndMissileAndEffectPooling pooling;
    /// <summary>
    /// False steers with GuideMissile, true with Intersept.
    /// </summary>
    public bool intersept;
    /// <summary>
    /// Added to missileSpeed per second while isAcceleratin is true.
    /// </summary>
    float acceleration = 20;
    public float accelerationTime = 7;
    bool missileActev;
    public bool isAcceleratin;
    /// <summary>
    /// Set to Time.time at arming; acceleration lasts while fewer than accelerationTime seconds
    /// have passed since then.
    /// </summary>
    public float accelerateActivTime;


    public float missileSpeed = 20;
    public float turnRate = 50;
    private Quaternion guideRotation;

    bool targetTraking;
    public Transform target;

    public Vector3 flareTarget;
    public GameObject explosion;
    public ParticleSystem Particle;

    [SerializeField]
    private int rocketThrowPower;

    [SerializeField]
    float missedTimer = 2;

   
    float tarSpeed;

    Rigidbody rb;
    /// <summary>
    /// With coldLaunch set, guided flight and exhaust begin only once this many seconds have run
    /// down.
    /// </summary>
    public float coldLaunchTimer;
    public bool coldLaunch;
    public bool chaseFlair;
    /// <summary>
    /// Last predicted intercept point, drawn by OnDrawGizmos.
    /// </summary>
    Vector3 gizTar = new Vector3(0,0,0);


    bool missed;
    float targetAlt;


    float orignalColdLaunchTimer;
    float orignalMissidTimer;
    float orignalAccelerationActivTime;
    float orignaAccelerationTime;
    float orignalMissileSpeed;
   
  

    /// <summary>
    /// Runs once per object before any flight changes, so the saved values are the serialized ones.
    /// </summary>
    private void Awake()
    {
        orignalColdLaunchTimer = coldLaunchTimer;
        orignalMissidTimer = missedTimer;
     
        orignalAccelerationActivTime = accelerateActivTime;
        orignaAccelerationTime = accelerationTime;
        orignalMissileSpeed = missileSpeed;

    }



    private void OnEnable()
    {
        // target must be set before this frame ends for StartMisslie to read its speed and
        // altitude.
        StartCoroutine(ActevaitMissile());
    }

    // Update is called once per frame
    void Update()
    {

        // During cold launch nothing steers until the timer drops below zero. After that, each
        // frame takes the same path as a hot launch, except that GuideMissile runs before Lunsh. A
        // null target then destroys the missile at once.
        if (coldLaunch)
        {
            coldLaunchTimer -= Time.deltaTime;
            if (coldLaunchTimer < 0)
            {
                Particle.Play();
                if (target != null && !intersept)
                {
                    GuideMissile();
                    Lunsh();
                   
                }

                else if (target != null && intersept)
                {
                    Intersept();
                    Lunsh();

                }
                else
                {
                    DestroyMissle();
                }

            }

        }

        else if (!coldLaunch)
        {

            // Lunsh runs first here, so this frame's turn aims at the rotation computed on the
            // previous frame.
            if (target != null && !intersept)
            {
                Lunsh();
                GuideMissile();
            }

            else if (target != null && intersept)
            {
                Intersept();
                Lunsh();

            }
            else
            {
                DestroyMissle();
            }
        }
        
        MisseCunt();

        //if missed
        if (missed)
        {
            DestroyMissle();
        }
       

    }

    IEnumerator ActevaitMissile()
    {
       
        // StartMisslie runs at the end of the enabling frame, so values assigned after SetActive
        // in that same frame are seen.
        yield return new WaitForEndOfFrame();
        StartMisslie();
    }


    void ResetMissle()
    {
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        coldLaunchTimer = orignalColdLaunchTimer;
        missedTimer = orignalMissidTimer;
        accelerateActivTime = orignalAccelerationActivTime;
        accelerationTime = orignaAccelerationTime;
        missileSpeed = orignalMissileSpeed;
        target = null;
        targetAlt = 0;
        chaseFlair = false;
        tarSpeed = 0;
        missileActev = false;
        isAcceleratin = false;
        targetTraking = false;


    }

    void StartMisslie()
    {
        rb = GetComponent<Rigidbody>();
        missileActev = true;
        targetTraking = true; 
        accelerateActivTime = Time.time;


        if (coldLaunch)
        {
            Particle.Stop();
            // A single relative push with the exhaust off; Update turns the exhaust on when the
            // cold timer expires.
            rb.AddRelativeForce(Vector3.forward * rocketThrowPower);
        }
        else
        {
            Particle.Play();
        }

        if (target != null)
        {
            // The target needs an Enemy component, and a Jet also needs EnemyJet. targetAlt is the
            // height at launch and stays fixed for the whole flight.
            tarSpeed = target.GetComponent<Enemy>().speed;
            if(target.GetComponent<Enemy>().currentEnemyType == Enemy.EnemyType.Jet)
            {
                target.GetComponent<EnemyJet>().isChasetByMissel = true;
            }
            targetAlt = target.position.y;
        }

        missed = false;
      
    }



    void Lunsh()
    {
        // For example, with accelerationTime 7 and acceleration 20, speed gains 20 per second for
        // 7 seconds, so a start of 20 reaches about 160.
        if (Since(accelerateActivTime) > accelerationTime)
        {
            isAcceleratin = false;
        }
        else
        {
            isAcceleratin = true;
        }


        if (missileActev == true )
        {
                     

            if (isAcceleratin)
            {
                missileSpeed += acceleration * Time.deltaTime;
            }

           

            // Velocity is overwritten each frame along the facing, so earlier momentum, including
            // the cold-launch push, lasts only until this first runs.
            rb.velocity = transform.forward * missileSpeed;

            if (targetTraking)
            {
                // Turns by at most turnRate degrees per second toward guideRotation.
                transform.rotation = Quaternion.RotateTowards(transform.rotation, guideRotation, turnRate * Time.deltaTime);
            }           
        }
    }
   
    void GuideMissile()
    {
        
        if (target == null)
        {
            return;
        }

        // If ChaseFlare destroys the missile, the reset clears targetTraking, so neither branch
        // below runs.
        ChaseFlare();

        if (targetTraking && chaseFlair == false)
        {
            Vector3 direction = target.position - transform.position;
            guideRotation = Quaternion.LookRotation(direction, transform.up);
        }
        else if (targetTraking && chaseFlair == true)
        {
            Vector3 direction = flareTarget - transform.position;
            guideRotation = Quaternion.LookRotation(direction, transform.up);
        }

        
    }

    float Since(float since)
    {
        return (Time.time - since);
    }

    private void OnCollisionEnter(Collision other)
    {
        DestroyMissle();   
    }


    /// <summary>
    /// Leads the target. Time to target is distance over current speed, and the target is projected
    /// along its normalized velocity times tarSpeed, the speed read at launch. For example, 100
    /// units away at speed 20 gives 5 s, so a target moving along +X at tarSpeed 10 is aimed 50
    /// units ahead. The transform also moves straight toward that point, on top of the velocity
    /// Lunsh sets.
    /// </summary>
    void Intersept()
    {
        // Calculate the time it takes for the rocket to reach the target
        float timeToTarget = Vector3.Distance(transform.position,target.position)/ missileSpeed;

        Vector3 targetVelocity = target.GetComponent<Enemy>().velosty.normalized;

        // Calculate the predicted position of the target at the time of intercept
        Vector3 predictedPosition = target.position + targetVelocity * tarSpeed * timeToTarget;
       

        transform.position = Vector3.MoveTowards(transform.position, predictedPosition, missileSpeed * Time.deltaTime);

        Vector3 direction = predictedPosition - transform.position;
        guideRotation = Quaternion.LookRotation(direction, transform.up);
        gizTar = predictedPosition;
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.black;
        Gizmos.DrawSphere(gizTar,2);
    }


    float NegCheck(float pos, float numConv)
    {
        if (pos < 0)
        {
            return numConv;
        }
        if (pos > 0)
        {
            return numConv * -1f;
        }
        return numConv;
    }

    /// <summary>
    /// The explosion is taken at the current transform before ResetMissle, and the object is
    /// deactivated only after its state is reset.
    /// </summary>
    void DestroyMissle()
    {
        pooling.GetMissileExplosionFromPool(transform);
        Particle.Stop();
        ResetMissle();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The countdown runs only while the target is inactive, tagged as dying, or the missile is
    /// above the launch altitude. Other frames pause it without restoring it, so with missedTimer
    /// 2, two seconds of such frames in total set missed.
    /// </summary>
    void MisseCunt()
    {
        if (target == null)
        {
            return;
        }
        if(!target.gameObject.activeSelf || target.gameObject.tag == "Enemy Death Anim" || transform.position.y > targetAlt)
        {
            missedTimer -= Time.deltaTime;
            
        }
        if(missedTimer <= 0)
        {
            missed = true;
        }
    }


    /// <summary>
    /// Only Jet targets can decoy. While EnemyJet reports missile immunity, the missile copies the
    /// jet's current flare position. chaseFlair stays true until the reset, so after immunity ends
    /// the missile keeps heading for the last copied position. Coming within 5 units of that
    /// position destroys the missile.
    /// </summary>
    void ChaseFlare()
    {
        if (target.GetComponent<Enemy>().currentEnemyType == Enemy.EnemyType.Jet)
        {
            if (target.GetComponent<EnemyJet>().missleImmunity == true)
            {
                chaseFlair = true;
                 flareTarget = target.GetComponent<EnemyJet>().flarePosition;
            }

            if (chaseFlair == true && Vector3.Distance(flareTarget, transform.position) < 5)
            {
                DestroyMissle();
            }

        }
       
    }

}
