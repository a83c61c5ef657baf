/*
 * Steers a pooled cruise missile enemy toward enemyScript.target and reports its velocity to that
 * Enemy. While the horizontal distance to the target is at least dropZoon, it only yaws and stays
 * level. Inside that range it turns toward the full 3D direction and stays committed even if the
 * target is lost. A hit through TargetCollision or a kill through CruiseDeath spawns a pooled
 * explosion, plays sound, clears state with ResetCruse and calls enemyScript.RemoveCruise.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Enemy))]
public class EnemyCruseMissile : MonoBehaviour
{
    public Enemy enemyScript;

    private Transform target;
    public float dameg;
    private float speed;
    public ParticleSystem explosion;
    public GameObject destructionHolePrefab;
    public AudioClip explosionSound;
    public float rotSpeed= 10f;

    public float dropZoon;
   
    private Vector3 targetPosition;
    private Vector3 pos;
    private Transform player;
    
    private float targetDestans;

    /// <summary>
    /// Set once the missile enters dropZoon. If the target later becomes null, it keeps the missile
    /// flying straight on its last heading until ResetCruse clears it.
    /// </summary>
    private bool isLochTwardsTarget;
    private float soundDistance;
    private bool playedSound;
    private bool isPlayerFrontTarget;
    private Rigidbody rb;

    

    // Start is called before the first frame update
    void Start()
    {
        speed = enemyScript.speed;
        target = enemyScript.target;
        rb = gameObject.GetComponent<Rigidbody>();
        player = GameObject.FindWithTag("Player").transform;


       
    }


    /// <summary>
    /// ActivateCruse defers the front-of-target check to the end of the enabling frame, so the
    /// check uses the transform as it stands then.
    /// </summary>
    void OnEnable()

    {
        target = enemyScript.target;
        StartCoroutine(ActivateCruse());
      
        
    }

    // Update is called once per frame
    void Update()
    {
        if (target != null)
        {
            Vector3 targetDirection = target.position - transform.position;
            // Height is ignored: a target 300 units ahead and 100 below gives targetDestans 300,
            // so the dive starts on ground range alone.
            targetDestans = new Vector3(targetDirection.x, 0f, targetDirection.z).magnitude;

            if(targetDestans <dropZoon)
            {
                isLochTwardsTarget= true;
                Quaternion targetRotation = Quaternion.LookRotation(targetDirection);
                transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, rotSpeed * Time.deltaTime);

            }
            else
            {
                Vector3 newVectorLoock = new Vector3(targetDirection.x, 0, targetDirection.z);
                transform.LookAt(transform.position + newVectorLoock);
            }
            

            transform.position += transform.forward * speed * Time.deltaTime;
          


            // Velocity is the displacement since the last frame divided by deltaTime. pos must be
            // updated afterwards for the next frame.
            enemyScript.velosty = (transform.position - pos) / Time.deltaTime;
          
            pos = transform.position;
        }
        else if(isLochTwardsTarget)
        {
            transform.position += transform.forward * speed * Time.deltaTime;

            enemyScript.velosty = (transform.position - pos) / Time.deltaTime;
           
            pos = transform.position;
        }
        
        else if(enemyScript.target != null )
        {

            target = enemyScript.target;
        }
        else
        {
            target = enemyScript.ElternetivTargets();
        }

        
        soundDistance = Vector3.Distance(player.position, transform.position);

        // The flyby sound plays at most once per life, within 250 units, and only if the player
        // was judged in front of the target.
        if(soundDistance < 250 && !playedSound && isPlayerFrontTarget)
        {
            LevelAudio.Instance.PlayCruseFlyby(transform);

            Debug.Log("flyby sound play");

            playedSound = true;
        }

    }

   

    public void TargetCollision(Collision collision)
    {
        GameObject building = collision.gameObject;
        

        // Buildings on layer 16 get a hole decal only if their health exceeds dameg, meaning they
        // survive the hit. Health 100 with dameg 40 leaves a hole; health 30 does not.
        if (building.layer == 16)
        {
            if (building.GetComponent<BuldingHealth>().BuldingHelthNumber() > dameg)
            {

                GameObject holePre = Instantiate(destructionHolePrefab, collision.contacts[0].point, Quaternion.FromToRotation(Vector3.up, collision.contacts[0].normal));

                holePre.transform.SetParent(building.transform);

                
            }
        }
       
        collision.gameObject.GetComponent<BuldingHealth>().Bdameg(dameg);

        enemyScript.pooling.GetBombExplosionFromPool(transform.position, Quaternion.FromToRotation(Vector3.up, collision.contacts[0].normal), false, false);
        
        CameraShakeControler.Instance.CameraShake(0.5f);
        LevelAudio.Instance.PlayExplosionSoundEffict(explosionSound, 250f, transform);
        LevelAudio.Instance.StopCruseFlyby();
        ResetCruse();
        enemyScript.RemoveCruise();

    }

    public void CruiseDeath()
    {
        LevelAudio.Instance.StopCruseFlyby();
        // Passes airExpolsion true, so the pooled explosion hides its child 3 for a mid-air kill.
        enemyScript.pooling.GetBombExplosionFromPool(transform.position, transform.rotation, false, true);
        LevelAudio.Instance.PlayExplosionSoundEffict(explosionSound, 250f, transform);
        ResetCruse();
        enemyScript.RemoveCruise();

      

    }
   
    /// <summary>
    /// Clears rigidbody motion and the per-life flags, so the pooled missile starts from initial
    /// values when enabled again.
    /// </summary>
    public void ResetCruse()
    {
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;

        playedSound= false;
        isPlayerFrontTarget= false;
        isLochTwardsTarget = false;
    }

    public void CheckPlayerIsFrontTarget()
    {
        target = enemyScript.target;
        Vector3 myPosition = transform.position;
        Vector3 forwardDirection = transform.forward;

        Vector3 directionToTarget = target.position - myPosition;
        Vector3 directionToPlayer = player.position - myPosition;

        // Each dot product is the distance along the missile's heading. Example: heading along +z,
        // target 500 ahead and player 200 ahead gives 500 > 200, so the player counts as in front
        // of the target.
        float dotTarget = Vector3.Dot(forwardDirection, directionToTarget);
        float dotPlayer = Vector3.Dot(forwardDirection, directionToPlayer);

        if (dotTarget > dotPlayer)
        {
            isPlayerFrontTarget = true;
        }
        else
        {
            isPlayerFrontTarget = false;
        }
    }

    IEnumerator ActivateCruse()
    {
        yield return new WaitForEndOfFrame();
      
        CheckPlayerIsFrontTarget();
        
    }

}
