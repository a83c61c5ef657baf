/*
 * Steers a civilian airliner at its target. It flies level toward a point 30 units above the
 * target, starts a turning dive once within dropZoon, and ends in a building strike that damages
 * the building, explodes and deactivates the plane. When Enemy marks the plane dead, Update
 * instead moves it along Enemy's curved fall path. A plane already committed to a dive keeps
 * flying straight if its target disappears.
 */
using UnityEngine;
[RequireComponent(typeof(Enemy))]
public class EnemyCivilianAirliner : MonoBehaviour
{
    public Enemy enemyScript;
    public float dameg;

    private Transform target;
    private Vector3 targetPos;
    private float speed;
    public float rotSpeed = 10;

    public GameObject destructionHolePrefab;

    public Transform rayPoint;
    public LayerMask buldingLayer;

    public ParticleSystem explosion;
    public AudioClip explosionSound;
    public float dropZoon;

    Vector3 targetPosition;

    Vector3 pos;
    private bool isLochTwardsTarget;

    private float targetDestans;

    private float samblTime;
    private float distance;
    private float fallTime;
    private bool posOneTime;
    private Vector3 target2;
    private Vector3 starPos;

    Rigidbody rb;


    private void Start()
    {
        // Speed and the aim point are read only here; OnEnable refreshes just the target.
        speed = enemyScript.speed;
        target = enemyScript.target;
        targetPos = target.position;
        // The aim height is 30, so the dive heads for this height rather than the target's base.
        targetPos.y = 30;
        rb = gameObject.GetComponent<Rigidbody>();
    }

    private void OnEnable()
    {
        target = enemyScript.target;
        posOneTime = false;
        samblTime = 0;
    }

    private void Update()
    {


       

        if (enemyScript.isDeath)
        {
            // The same one-time capture as the bomber's fall: a ground point ahead of the plane by
            // its current altitude, reached when t hits 1.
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
            return;
        }
       

        if (target != null)
        {
            var targetDirection = targetPos - transform.position;
            
            // Horizontal distance decides between level flight and the dive.
            targetDestans = new Vector3(targetDirection.x, 0, targetDirection.z).magnitude;
            
            if(targetDestans < dropZoon)
            {
                isLochTwardsTarget = true;
                // Uses the full 3D direction, so the nose also pitches down toward the aim height;
                // rotSpeed times frame time is the Slerp fraction.
                var targetRotation = Quaternion.LookRotation(targetDirection);
                transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, rotSpeed * Time.deltaTime);
            }
            else
            {
                var levelDirection = new Vector3(targetDirection.x,0,targetDirection.z);
                // Outside dropZoon the heading follows the target but the nose stays level.
                transform.LookAt(transform.position + levelDirection);
            }

            transform.position += transform.forward * speed * Time.deltaTime;
            enemyScript.velosty = (transform.position - pos) / Time.deltaTime;
            pos = transform.position;
            return;
        }
        else if (isLochTwardsTarget)
        {
            // A committed dive continues straight on when the target goes missing.
            transform.position += transform.forward * speed * Time.deltaTime;
            enemyScript.velosty = (transform.position - pos) / Time.deltaTime;
            pos = transform.position;
            return;
        }
        else
        {
            // Finds a new target: the Enemy target first, otherwise the nearest object tagged
            // "target"; movement resumes on the next frame.
            if(enemyScript.target != null)
            {
                target = enemyScript.target;
                targetPos = target.position;
                targetPos.y = 30;
            }
            else
            {
                target = enemyScript.ElternetivTargets();
                targetPos = target.position;
                targetPos.y = 30;
            }
            
        }

    }

    public void TargetCollision(Collision collision)
    {
        GameObject building = collision.gameObject;


        // Buildings on layer 16 get a hole only when their health exceeds dameg; the hole is
        // parented to the building so it moves with it.
        if(building.layer == 16)
        {
            if(building.GetComponent<BuldingHealth>().BuldingHelthNumber() > dameg)
            {
                GameObject hole = Instantiate(destructionHolePrefab, collision.contacts[0].point, Quaternion.FromToRotation(Vector3.up, collision.contacts[0].normal));
                hole.transform.SetParent(building.transform);
            }
        }

        // Damage, explosion, camera shake and sound happen on every strike; the plane leaves the
        // active list without a kill-feed entry or reward.
        collision.gameObject.GetComponent<BuldingHealth>().Bdameg(dameg);
        enemyScript.pooling.GetBombExplosionFromPool(transform.position, Quaternion.FromToRotation(Vector3.up, collision.contacts[0].normal), true, false);
        CameraShakeControler.Instance.CameraShake(.5f);
        LevelAudio.Instance.PlayExplosionSoundEffict(explosionSound, 250f, transform);
        enemyScript.RemovFromEnemyActiv();
        gameObject.SetActive(false);
        

    }

    private void OnDisable()
    {
        
        // Clears the dive lock so a reused airliner starts in level flight.
        isLochTwardsTarget = false;
    }
}
