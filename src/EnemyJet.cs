/*
 * Flies a pooled enemy jet forward at enemyScript.speed and steers toward enemyScript.target. It
 * drops one pooled bomb within bombingZone, then turns toward the target from RemovEnemy. When its
 * tag equals the Enemy's death tag, it leaves powered flight and follows SimulatGravityFall toward
 * a ground point ahead. Difficulty decides when fireFlares is set; a salvo then fires after a
 * delay and starts a short immunity during which the tag is swapped. OnDisable resets per-life
 * state for reuse.
 */
using UnityEngine;

public class EnemyJet : MonoBehaviour
{
    public Enemy enemyScript;
    

    /// <summary>
    /// These set the flare salvos per life, the delay before each salvo and the immunity length.
    /// After a salvo, the two timers are reset to 2 and 3 seconds.
    /// </summary>
    [SerializeField] private int howManyFlareTimes = 1;
    [SerializeField] private float timeToFireFlares = 2f;
    [SerializeField] private float missleImmunityTimer = 3f;

    private float altitod;
    private float altDropZone;
    public float bombingZone;
    private float bomingAlt = 110f;


    [HeaderAttribute("MOVMENT")]

    private float wantedAlt;
    private float orignalAlt;
    [SerializeField] private float maxAlt;
    [SerializeField] private float minAlt;
    [SerializeField] private float tiltSmothnes ;
    [SerializeField] private float yawSmothnes ;
    [SerializeField] private float yanAng ;
    [SerializeField] private float tiltAng ;
    private float m_yaw = 0f;
    private float m_tilt = 0f;

    [HeaderAttribute("COUNTERMEASURES")]

    [SerializeField] private int lockFlarePosplity = 1;
    private string enemyFlaredTag = "Enemy Flared";
    private string enemyNormalTag = "Enemy Normal";
   
    [SerializeField] private ParticleSystem flairLouncher;

    [SerializeField] private int missleImmunityLayer;
    [SerializeField] private int orignalLayer;

    [SerializeField] private int randomForMediomFlares;

    public bool isBombDropt = false;
    public bool isHeatSeekeOn = false;
    public bool fireFlares = false;
    public bool isTargeted = false;
    public bool isChasetByMissel = false;
    public bool missleImmunity = false;
    public Vector3 flarePosition;

   
    public AudioClip distanceSound;
    

    [HeaderAttribute("BOMB")]
    [SerializeField] private float bombDameg;
    public GameObject bombPre;
    public Bomb bomb;
    
    /// <summary>
    /// Update steers only in Strait and Turning; in ShangAltitod, neither branch of its switch
    /// runs.
    /// </summary>
    public enum MovmentState
    {
        Strait,
        Turning,
         ShangAltitod
          
          
    }
    private MovmentState currentState;

    private Vector3 starPos;
    private float samblTime = 0;
    private Vector3 pos;
    private Transform target;

    private float distance = 0f;
    private float fallTime;
    private bool posOneTime = false;
    private Vector3 target2;
    private int flares;
    private Transform playerPos;
    private bool playedSound = false;
    private float soundDistance;

    // Start is called before the first frame update
    void Start()
    {
        enemyScript = gameObject.GetComponent<Enemy>();
        target = enemyScript.target;
        LockFlareRandom();
        fireFlares = false;
        missleImmunity = false;
        currentState = MovmentState.Turning;


        missleImmunityLayer = LayerMask.NameToLayer("Ignore Enemy");
        orignalLayer = gameObject.layer;

        // Random.Range with int bounds excludes the upper bound, giving -9 to 8. That is nine
        // negative and nine non-negative values, so on Medium about half the jets flare when
        // targeted and half when chased by a missile.
        randomForMediomFlares = UnityEngine.Random.Range(-9, 9);

        if (enemyScript.currentEnemyType == Enemy.EnemyType.Stealth && isHeatSeekeOn)
        {
            gameObject.tag = "Enemy Stealth";
        }

        samblTime = 0f;
        posOneTime = false;

        playerPos = Camera.main.transform;

    }

    void OnEnable()

    {
        pos = transform.position;
        target = enemyScript.target;
        flares = howManyFlareTimes;
        altDropZone = 500f;
        wantedAlt = bomingAlt;
        orignalAlt = transform.position.y;
        posOneTime = false;
        gameObject.GetComponent<Collider>().enabled = true;
      
        LockFlareRandom();
        currentState = MovmentState.Turning;

        randomForMediomFlares = UnityEngine.Random.Range(-9, 9);
        if (enemyScript.currentEnemyType == Enemy.EnemyType.Stealth && isHeatSeekeOn)
        {
            gameObject.tag = "Enemy Stealth";
        }

        samblTime = 0f;
    }

    // Update is called once per frame
    void Update()
    {
        altitod = transform.position.y;
      


        if(gameObject.tag != enemyScript.enemyDeathTag)
        {
            transform.position += transform.forward * enemyScript.speed * Time.deltaTime;

            
        }
        else
        {
            if (!posOneTime)
            {

                // Runs once per fall. The aim point lies ahead by a distance equal to the current
                // altitude, dropped to the ground. At altitude 200 flying level, distance is about
                // 282.8. At speed 100, fallTime is about 2.83 s, and samblTime reaches 1 after
                // that time.
                starPos = transform.position;
                target2 = transform.position + transform.forward * starPos.y ;
                target2.y = 0f;


                distance = Vector3.Distance(transform.position, target2);

                posOneTime = true;
            }


            fallTime = distance / enemyScript.speed;

            
            samblTime = samblTime +( Time.deltaTime / fallTime) ;

            transform.position = enemyScript.SimulatGravityFall(samblTime, target2, starPos);

        }
       
        enemyScript.velosty = (transform.position - pos) / Time.deltaTime;
        
        pos = transform.position;

        if (!enemyScript.isDeath)
        {
            if (enemyScript.target != null)
            {
                
                // Distance is measured at the jet's own height, so any altitude difference is
                // ignored.
                enemyScript.targetDestans = Vector3.Distance(transform.position, new Vector3(enemyScript.target.position.x, transform.position.y, enemyScript.target.position.z));
            }
            else
            {
                enemyScript.target = enemyScript.ElternetivTargets();
                Debug.Log("11");
            }
            // In the jet's local frame, x is the sideways offset. Below -1 the jet turns left, but
            // only while above minAlt; above 1 it turns right. Within ±1 the state becomes Strait
            // and stays there until something sets Turning again.
            Vector3 localTarget = transform.InverseTransformPoint(new Vector3(enemyScript.target.position.x, transform.position.y, enemyScript.target.position.z));


            switch (currentState)
            {
                case MovmentState.Strait:
                    OregnalRotation();
                    m_tilt = 0f;

                    break;
                case MovmentState.Turning:


                    
                     if (localTarget.x < (-1))
                     {

                        if(transform.position.y > minAlt)
                        {
                            RotJet(-1);
                        }
                       

                     }
                     else if (localTarget.x > 1)
                     {
                        RotJet(1);
                     }
                     else
                     {
                        currentState = MovmentState.Strait;
                     }
                   

                   
                    break;
            }
            

        }


        // Once set, fireFlares stays true until the salvo below fires and clears it.
        switch (enemyScript.currentDiffculty)
        {
            case Enemy.Difficulty.Easy:
                if (isTargeted)
                {
                    fireFlares = true;
                }
                break;
            case Enemy.Difficulty.Medium:

                

                if (randomForMediomFlares < 0 && isTargeted)
                {
                    fireFlares = true;
                }

                

                if(randomForMediomFlares>= 0 && isChasetByMissel)
                {
                    fireFlares = true;
                }


                break;
            case Enemy.Difficulty.Hard:

                if (isChasetByMissel)
                {
                    fireFlares = true;
                }
              

                break;
        }


      
       

        if (enemyScript.targetDestans <= bombingZone && !isBombDropt)
        {
            // bombPre is hidden, and a pooled bomb takes its pose. The pool leaves the bomb
            // inactive, so its fields are set first and SetActive(true) comes last. isBombDropt
            // limits this to one bomb per life.
            bombPre.SetActive(false);
            Bomb bom =enemyScript.pooling.GetBombFromPool(bombPre.transform);
           

            bom.pooling = enemyScript.pooling;
            bom.dameg = bombDameg;
            bom.speed = enemyScript.speed;
            bom.target = enemyScript.target.position;
            bom.gameObject.SetActive(true);

            


            isBombDropt = true;
        }


        if(isBombDropt)
        {
            // Runs every frame after the drop, requesting a target from RemovEnemy again and
            // forcing the Turning state.
            target = enemyScript.RemovEnemy();

            currentState = MovmentState.Turning;
            
        }

       
        // Example with one salvo: fireFlares set at t = 0 launches flares at about t = 2. flares
        // then drops to 0, so no further salvos fire, and immunity lasts until about t = 5.
        if (flares != 0 && fireFlares)
        {

            timeToFireFlares -= Time.deltaTime;

            if (timeToFireFlares < 0)
            {
                
             
                Flares();
                flares--;
                missleImmunity = true;
                timeToFireFlares = 2f;
                missleImmunityTimer = 3f;
                
                flarePosition = transform.position;
                

                fireFlares = false;
            }
        }

        if(missleImmunity)
        {
            missleImmunityTimer -= Time.deltaTime;

            // The flared tag is applied only while not dead, so the death tag is never
            // overwritten.
            if(gameObject.tag != enemyScript.enemyDeathTag) gameObject.tag = enemyFlaredTag;
            

            if(missleImmunityTimer < 0)
            {
                if(gameObject.tag != enemyScript.enemyDeathTag) gameObject.tag = enemyNormalTag;
                missleImmunity = false;



            }
        }

        soundDistance = Vector3.Distance(playerPos.position, transform.position);

      

        // Plays once per life when within 700 units and LevelAudio reports sound as available.
        if(soundDistance < 700f && !playedSound && LevelAudio.Instance.isSoundAvalibl)
        {
            LevelAudio.Instance.PlayEnemySound(distanceSound, enemyScript);

            Debug.Log("ssssssssssss00");
            playedSound = true;
        }
    }
    private void AltControl()
    {
        // Within 2 units of wantedAlt, the jet counts as level and switches to Strait. Otherwise
        // it pitches down or up toward wantedAlt.
        float alltitolerance = 2f;
        if (Mathf.Abs(altitod - wantedAlt) > alltitolerance)
        {
            if (wantedAlt < altitod)
            {
                //drop
                Pitch(-1);
                Debug.Log("drop");
            }


            else if (wantedAlt > altitod)
            { // up
                Pitch(1);
                Debug.Log("up");
            }
        }
        else
        {
            currentState = MovmentState.Strait;
        }
    }
    private void ChangeAlt()
    {
        // Enters ShangAltitod when targetDestans exactly equals altDropZone and no bomb is out.
        // After the drop, wantedAlt returns to the altitude recorded in OnEnable.
        if (enemyScript.targetDestans == altDropZone && !isBombDropt)
        {
            currentState = MovmentState.ShangAltitod;
            
        }


        if(isBombDropt)
        {

            wantedAlt = orignalAlt;
            currentState=MovmentState.ShangAltitod;

        }
    }
    private void Pitch(float upOrDown)
    {
  
   
        // Unity treats positive x rotation as nose down, so upOrDown 1 targets -yanAng. With
        // yanAng 15, the jet eases toward 15 degrees nose up.
        Quaternion targetRotation = Quaternion.Euler(new Vector3(yanAng * -upOrDown, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z));

        transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime);
    }

    private void RotJet(float direction)
    {
        // Yaw is applied per frame, while roll accumulates in m_tilt with the opposite sign and is
        // clamped only when applied. Example: tiltSmothnes 30, deltaTime 0.02 and direction 1 add
        // -0.6 per frame. After 50 frames m_tilt is -30, shown as -20 if tiltAng is 20.
        float yaw = yawSmothnes * Time.deltaTime * direction;
        float tilt = tiltSmothnes * Time.deltaTime * -direction;

        m_tilt += tilt;


        var finalTilt = Mathf.Clamp(m_tilt, -tiltAng, tiltAng);

        transform.rotation = Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y + yaw, finalTilt);
    }

    private void AltContUoD(float curentAlt, float wantidAlt, int upOrDown)
    {
        transform.position += upOrDown * transform.up * (enemyScript.speed / 2) * Time.deltaTime;
    }

    private void OregnalRotation()
    {
       
        // Levels pitch and roll while keeping the heading, easing by a factor of deltaTime each
        // frame.
        Quaternion targetRotation = Quaternion.Euler(new Vector3(0, transform.rotation.eulerAngles.y, 0));

        transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime);
    }

    private void Flares()
    {
        flairLouncher.Play();
    }

    public int LockFlareRandom()
    {
        // The upper bound is exclusive, so with lockFlarePosplity 1 the result is always 0.
        int lockedFlare = UnityEngine.Random.Range(0, lockFlarePosplity);
        return lockedFlare;
    }

   

    /// <summary>
    /// Restores layer, timers, flags and tag to their starting values and shows bombPre again, so a
    /// jet taken from the pool starts from its initial state.
    /// </summary>
    private void OnDisable()
    {
        target = null;

       
        gameObject.layer = orignalLayer;
        timeToFireFlares = 2f;
        missleImmunityTimer = 3f;

        isBombDropt = false;
        fireFlares = false;

        isTargeted = false;
        isChasetByMissel= false; 

        enemyScript.isDeath = false;

        fireFlares = false;

        missleImmunity = false;
        bombPre.SetActive(true);

        gameObject.tag= enemyNormalTag;

        playedSound = false;
    }
}
