/*
 * Flies a bomber toward its enemy target, drops a set number of bombs once within bombingZone,
 * then either heads for alterTarget or is deactivated near the target. Each frame, Update moves
 * the plane forward, or along a curved fall once Enemy has applied the death tag. It also records
 * velocity, runs the Turning or Strait steering state, and handles bombing and a one-time
 * proximity sound. Steering helpers rotate the plane gradually through Slerp or an accumulated
 * roll, and OnDisable clears the flags of one life so a pooled bomber can be reused.
 */
using UnityEngine;

[RequireComponent(typeof(Enemy))]
public class EnemyBomber : MonoBehaviour
{
    public Enemy enemyScript;
    private float altDropZone;
    public float bombingZone;

    [Header("MOVMENT")]

    private float altitod;
    [SerializeField]
    private float maxAlt;
    [SerializeField]
    private float minAlt;
    [SerializeField]
    private float tiltSmothnes;
    [SerializeField]
    private float yawSmothnes;
    [SerializeField]
    private float yanAng;
    [SerializeField]
    private float tiltAng;

   [SerializeField]
   private AudioClip distanceSound;

    public enum MovmentState { Strait,Turning,ShangAltitod }

    private float m_yaw;
    private float m_tilt;
    private float bomingAlt = 110;

    [SerializeField]
    private int missleImmunityLayer;
    [SerializeField]
    private int orignalLayer;

    public bool isBombDropt;
    public bool isHeatSeekeOn;
    public bool isTargeted;
    public bool isChasetByMissel;
    public bool missleImmunity;

    [Header("BOMB")]
    [SerializeField]
    private float bombDameg;

    public Transform BombSpawm;
    public Bomb bomb;

    public int numberOfBombs;
    public int timeBetwenBombs;

    private bool at;
    private float wantedAlt;
    private float orignalAlt;
    private float nextTimeToFire;
    private int bombIndx;

    private MovmentState currentState;

    private Vector3 pos;
    private Transform target;

    private float samblTime;
    private float distance;
    private float fallTime;
    private bool posOneTime;
    private Vector3 target2;
    private Vector3 starPos;

    private Transform playerPos;
    private bool playedSound;
    float soundDistance;
    private void Start()
    {
        enemyScript = gameObject.GetComponent<Enemy>();
        target = enemyScript.target;

        missleImmunity = false;
        currentState = MovmentState.Turning;

        // The layer used while immune to missiles; orignalLayer is restored on disable.
        missleImmunityLayer = LayerMask.NameToLayer("Ignore Enemy");
        orignalLayer = gameObject.layer;
        // Stealth bombers with the heat seeker on carry a separate tag, which is set again on
        // every enable.
        if(enemyScript.currentEnemyType == Enemy.EnemyType.StealthBomber && isHeatSeekeOn)
        {
            gameObject.tag = "Enemy Stealth";
        }
        samblTime = 0;
        posOneTime = false;
        playerPos = Camera.main.transform;
    }

    private void OnEnable()
    {
        // Seeds the previous position so the first velocity sample measures only one frame's
        // movement.
        pos = transform.position;
        target = enemyScript.target;
        // The horizontal distance at which Strait may switch to ShangAltitod.
        altDropZone = 500;
        wantedAlt = bomingAlt;
        orignalAlt = transform.position.y;
        gameObject.GetComponent<Collider>().enabled = true;
        currentState = MovmentState.Turning;
        if (enemyScript.currentEnemyType == Enemy.EnemyType.StealthBomber && isHeatSeekeOn)
        {
            gameObject.tag = "Enemy Stealth";
        }
        samblTime = 0;
        posOneTime = false;
    }

    private void Update()
    {

        altitod = transform.position.y;

        // Enemy applies the death tag when health runs out; until then the plane flies straight
        // along its nose.
        if (gameObject.tag != enemyScript.enemyDeathTag)
        {
            transform.position += transform.forward * enemyScript.speed * Time.deltaTime;
        }
        else
        {
            // Captured once per fall: a ground point ahead of the plane by its current altitude.
            // Flying level at 300 units and speed 100, that point is 300 ahead and about 424 away,
            // so t reaches 1 after about 4.24 seconds.
            if (!posOneTime)
            {
                starPos = transform.position;
                target2 = transform.position + (transform.forward * starPos.y);
                target2.y = 0;
                distance = Vector3.Distance(transform.position, target2);
                posOneTime = true;
            }
            fallTime = distance / enemyScript.speed;

            samblTime += Time.deltaTime / fallTime;


            transform.position = enemyScript.SimulatGravityFall(samblTime, target2, starPos);
        }
        enemyScript.velosty = (transform.position - pos) / Time.deltaTime;
        pos = transform.position;

        if (!enemyScript.isDeath)
        {
            // Measures horizontal distance only, since the target point is lifted to the plane's
            // height.
            if (target != null)
            {
                enemyScript.targetDestans = Vector3.Distance(transform.position, new Vector3(target.position.x, transform.position.y, target.position.z));
            }
            else
            {
                // With no target, the nearest object tagged "target" is used.
                target = enemyScript.ElternetivTargets();
                Debug.Log("11");

            }
            // The target in the plane's local space, at the plane's height; the sign of its x
            // tells which side the target is on.
            var localTarget = transform.InverseTransformPoint(new Vector3(target.position.x, transform.position.y, target.position.z));

            switch (currentState)
            {
                case MovmentState.Strait:
                    {
                        // Flying straight levels the wings and clears the accumulated tilt.
                        OregnalRotation();
                        m_tilt = 0;
                        if (enemyScript.targetDestans <= altDropZone && !isBombDropt && at)
                        {
                            currentState = MovmentState.ShangAltitod;
                        }
                        break;
                    }
                case MovmentState.Turning:
                    {
                        // The target is more than 1 unit to the left; this turn happens only above
                        // minAlt.
                        if (localTarget.x < -1.0f)
                        {

                            if (transform.position.y > minAlt)
                            {
                                RotJet (-1);
                            }
                            
                            

                        }
                        else if (localTarget.x > 1.0f)
                        {
                            RotJet(1);
                            
                        }
                        else
                        {
                            // Within 1 unit on either side the target is ahead, so the plane flies
                            // straight.
                            currentState = MovmentState.Strait;
                        }

                        break;
                    }
            }
        }

        // Drops one bomb per second while in range; the frame after the last bomb sets
        // isBombDropt.
        if (enemyScript.targetDestans <= bombingZone && isBombDropt == false && !enemyScript.isDeath)
        {
            if (bombIndx < numberOfBombs)
            {
                if (Time.time >= nextTimeToFire)
                {
                    nextTimeToFire = Time.time + 1;
                    Bomb bomb = enemyScript.pooling.GetBombFromPool(BombSpawm.transform);
                    bomb.pooling = enemyScript.pooling;
                    bomb.dameg = bombDameg;
                    bomb.speed = enemyScript.speed;
                    // The aim point is scattered within 10 units of the target and placed on the
                    // ground.
                    Vector3 bombtarget = target.position + (Random.insideUnitSphere * 10);
                    bombtarget.y = 0;
                    bomb.target = bombtarget;
                    bomb.gameObject.SetActive(true);
                    bombIndx++;
                }
            }
            else
            {
                isBombDropt = true;
            }
        }
        // On every frame after bombing, RemovEnemy either deactivates the bomber near the target
        // or swaps in alterTarget, and steering starts again toward it.
        if (isBombDropt)
        {
            target = enemyScript.RemovEnemy();
            currentState = MovmentState.Turning;
        }

       soundDistance = Vector3.Distance(playerPos.position, transform.position);
       // Plays once per activation within 700 units of the camera; playedSound is cleared on
       // disable.
       if (soundDistance < 700 && !playedSound && LevelAudio.Instance.isSoundAvalibl)
       {
           LevelAudio.Instance.PlayEnemySound(distanceSound, enemyScript);
           Debug.Log("ssssssssssss00");
           playedSound = true;
       }
    }

    /// <summary>
    /// Pitches toward wantedAlt until within 2 units, then clears at and returns to Strait.
    /// </summary>
    private void AltControl()
    {

        float tolerance = 2;

        if (Mathf.Abs(altitod - wantedAlt) > tolerance)
        {
            if (wantedAlt < altitod)
            {
                Pitch(-1);
                Debug.Log("drop");
            }

            else if (wantedAlt > altitod)
            {
                Pitch(1);
                Debug.Log("up");
            }
        }
        else
        {
            at = false;
            currentState = MovmentState.Strait;
        }
    }

    private void ChangeAlt()
    {
        // Compares for exact equality with altDropZone; after bombing, the wanted height becomes
        // the altitude the plane had on enable.
        if (enemyScript.targetDestans == altDropZone && !isBombDropt)
        {
            currentState = MovmentState.ShangAltitod;
        }
        else if (isBombDropt)
        {
            wantedAlt = orignalAlt;
            currentState = MovmentState.ShangAltitod;
        }
    }

    private void Pitch(float upOrDown)
    {

        // The pitch angle is set outright from yanAng and the sign, keeping yaw and roll; Slerp by
        // deltaTime moves only part of the way each frame.
        Quaternion pitchAngle = Quaternion.Euler(new Vector3(yanAng * -upOrDown, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z));

        transform.rotation = Quaternion.Slerp(transform.rotation, pitchAngle, Time.deltaTime);
    }

    private void RotJet(float direction)
    {

        // Yaw and tilt scale with frame time, and the tilt opposes the turn, e.g. direction 1
        // gives a negative roll.
        float yaw = yawSmothnes * Time.deltaTime * direction;
        float tilt = tiltSmothnes * Time.deltaTime * -direction;

        m_tilt += tilt;

        // Only the applied roll is clamped to plus or minus tiltAng; m_tilt keeps accumulating
        // until Strait sets it to zero.
        float roll = Mathf.Clamp(m_tilt, -tiltAng, tiltAng);

        transform.rotation = Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y + yaw, roll);
    }

    private void AltContUoD(float curentAlt, float wantidAlt, int upOrDown)
    {
        // Moves along the plane's up axis at half speed; the sign chooses up or down.
        transform.position += (upOrDown * transform.up * (enemyScript.speed / 2) * Time.deltaTime);

    }

    private void OregnalRotation()
    {
        Quaternion oregnalRoll = Quaternion.Euler(new Vector3(0, transform.rotation.eulerAngles.y, 0));
        transform.rotation = Quaternion.Slerp(transform.rotation, oregnalRoll, Time.deltaTime);
    }

    private void OnDisable()
    {
        // Clears bombing, targeting and timing state so the next activation starts fresh.
        gameObject.layer = orignalLayer;
        isBombDropt = false;
        isTargeted = false;
        isChasetByMissel = false;
        enemyScript.isDeath = false;
        missleImmunity = false;
        nextTimeToFire = 0;
        bombIndx = 0;
        playedSound = false;
    }
}
