/*
 * Holds the shared state of an enemy aircraft or missile: health, a kill reward scaled by
 * difficulty, a random spawn altitude and death spin, and target lookup. Hits arrive as particle
 * or physics collisions and reduce health through Demage. At zero health the object either hands
 * off to its cruise-missile or airliner component, or starts a spin and a timed deactivation that
 * counts the kill. EnemyBomber reads target, isDeath and the death tag, and writes velosty and
 * targetDestans. OnDisable undoes the changes made during a life, so a pooled object can be
 * enabled again.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemy : MonoBehaviour
{
    [HideInInspector]
    public BombsAndMissileAndEffectPooling pooling;

    [Header("ENEMY TYPE")]
    public EnemyType currentEnemyType;

    public int speed;

    [Header("HEALTH")]
    public float health;
    private float currentHealth;
    public float healthPercentag;
    public int killReward;
    public int maxAltitude = 370;
    private int minAltitude = 300;
    private int spawnAltitude;
    public bool isDeath;

    [Header("")]
    public Transform target;
    public float targetDestans;
    public Transform alterTarget;
    [HideInInspector]
    public Vector3 velosty;
    [HideInInspector]
    public LevelUi levelUi;

    private int orignalKillReward;
    private int medumReward;
    private int hardReward;

    private float deathSpinX;
    private float deathSpinY;
    private float deathSpinZ;

    public ParticleSystem blackSmoke;
    public ParticleSystem fireEffect;
    [SerializeField]
    private int animationAndFallTime = 5;

    public enum EnemyType { Jet, Bomber, Stealth, StealthBomber, Cruise ,Civilian}

    public Difficulty currentDiffculty;

    [HideInInspector]
    public string enemyDeathTag = "Enemy Death Anim";

    private string orignalTag;
    public string enemyDirection;

    public enum Difficulty { Easy, Medium, Hard };

    private void Awake()
    {
        // The base reward is captured once; Medium pays double and Hard triple, e.g. a base of 10
        // gives 20 and 30.
        orignalKillReward = killReward;
        medumReward = orignalKillReward * 2;
        hardReward = orignalKillReward * 3;
        isDeath = false;
        healthPercentag = (health / health) * 100;
        currentHealth = health;
        // Needs a scene object named "Object Pooler", which supplies explosions and bombs.
        pooling = GameObject.Find("Object Pooler").GetComponent<BombsAndMissileAndEffectPooling>();
        // Kept so OnDisable can restore the tag after the death tag has been applied.
        orignalTag = gameObject.tag;
    }

    private void OnEnable()
    {
        isDeath = false;
        
        // Resets to full health for a new life; currentHealth itself is restored in OnDisable.
        healthPercentag = (health / health) * 100;
        // The reward is chosen again on each enable, so a change of difficulty takes effect on the
        // next spawn.
        if (currentDiffculty == Difficulty.Easy)
        {
            killReward = orignalKillReward;
        }
        else if (currentDiffculty == Difficulty.Medium)
        {
            killReward = medumReward;
        }
        else if (currentDiffculty == Difficulty.Hard)
        {
            killReward = hardReward;
        }
        // These are integer overloads, so each angle is a whole number with the upper bound
        // excluded, e.g. X falls in 180 to 359.
        deathSpinX = Random.Range(180, 360);
        deathSpinY = Random.Range(0, 90);
        deathSpinZ = Random.Range(180, 360);
        // With the default bounds this picks a height from 300 to 369.
        spawnAltitude = Random.Range(minAltitude, maxAltitude);
        // Cruise missiles and airliners keep the height they were placed at.
        if (currentEnemyType != EnemyType.Civilian && currentEnemyType != EnemyType.Cruise)
        {
            transform.position = new Vector3(transform.position.x, spawnAltitude, transform.position.z);
            Debug.Log("change altitude");
        }
                                                
    }

    /// <summary>
    /// Returns the nearest object tagged "target" by straight-line distance, or null when there is
    /// none.
    /// </summary>
    public Transform ElternetivTargets()
    {
        Transform bestTarget = null;
        GameObject[] targets;
        targets = GameObject.FindGameObjectsWithTag("target");
        float distance = Mathf.Infinity;

        foreach(GameObject go in targets)
        {
            float currentDistance = Vector3.Distance(go.transform.position, transform.position);
            if(currentDistance < distance)
            {
                bestTarget = go.transform;
                distance = currentDistance;
            }
        }
        return bestTarget;
    }

    public float GetHealth()
    {
        return health;
    }

    /// <summary>
    /// The percentage is relative to maximum health, e.g. health 200 and 120 damage leave 80, which
    /// is 40 percent and enough for black smoke.
    /// </summary>
    public void Demage(float damagAmout)
    {
        currentHealth = currentHealth - damagAmout;
        healthPercentag = (currentHealth / health) * 100;
    }

    private void OnParticleCollision(GameObject other)
    {
       
        // Every particle hit adds to the shared hit total, before any check of the enemy type.
        NewSpawner.shotsHit++;
        float dmg;
        // Cruise missiles take damage but show no smoke; their death is handled by
        // EnemyCruseMissile.
        if (currentEnemyType == EnemyType.Cruise)
        {
            dmg = other.GetComponent<Damage>().DamegAmunt();
            Demage(dmg);
            if(healthPercentag <= 0)
            {
                levelUi.KillFeed(gameObject.name, killReward.ToString());
                LevelAudio.Instance.StopPlayingDestroyEnemySound(this);
               gameObject.GetComponent<EnemyCruseMissile>().CruiseDeath();
            }
            Debug.Log("hitt");
            return;
        }
        dmg = other.GetComponent<Damage>().DamegAmunt();
        Demage(dmg);
        // Smoke starts once health is at or below half.
        if (healthPercentag <= 50)
        {
            blackSmoke.Play(true);
        }
        if (healthPercentag <= 0)
        {
            levelUi.KillFeed(gameObject.name,killReward.ToString());
            Deathanimation();
            // Disabling the collider stops later particle and physics hits on the falling wreck.
            gameObject.GetComponent<Collider>().enabled = false;
            isDeath = true;
            LevelAudio.Instance.StopPlayingDestroyEnemySound(this);
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        // For a cruise missile, striking a "target" object, hitting layer 3, or touching anything
        // without Damage each ends its flight in a different way; only Damage sources reduce its
        // health.
        if (currentEnemyType == EnemyType.Cruise)
        {
            if(collision.collider.tag == "target")
            {
                LevelAudio.Instance.StopPlayingDestroyEnemySound(this);
                gameObject.GetComponent<EnemyCruseMissile>().TargetCollision(collision);
                return;
            }
            else if(collision.collider.gameObject.layer == 3)
            {
                LevelAudio.Instance.StopPlayingDestroyEnemySound(this);
                gameObject.GetComponent<EnemyCruseMissile>().CruiseDeath();
                return;
            }
            else 
            {
                // A non-damaging obstacle destroys the missile at once, with no kill-feed entry
                // and no reward.
                if (!collision.gameObject.GetComponent<Damage>())
                {
                    pooling.GetBombExplosionFromPool(transform.position, transform.rotation, false, true);
                    LevelAudio.Instance.PlayExplosionSoundEffict(gameObject.GetComponent<EnemyCruseMissile>().explosionSound, 250f, this.transform);
                    NewSpawner.enemesActev.Remove(this);
                    LevelAudio.Instance.StopPlayingDestroyEnemySound(this);
                    gameObject.GetComponent<EnemyCruseMissile>().ResetCruse();
                    gameObject.SetActive(false);
                    return;

                }
                float dmg = collision.gameObject.GetComponent<Damage>().DamegAmunt();
                Demage(dmg);
                if (healthPercentag <= 0)
                {
                    levelUi.KillFeed(gameObject.name, killReward.ToString());
                    LevelAudio.Instance.StopPlayingDestroyEnemySound(this);
                    gameObject.GetComponent<EnemyCruseMissile>().CruiseDeath();
                    return;
                }

            }
        }
        else if(currentEnemyType == EnemyType.Civilian)
        {
            if(collision.collider.tag == "target")
            {
                gameObject.GetComponent<EnemyCivilianAirliner>().TargetCollision(collision);
                
            }
            else
            {
                if (!collision.gameObject.GetComponent<Damage>())
                {
                    pooling.GetBombExplosionFromPool(transform.position, transform.rotation, true, true);
                    LevelAudio.Instance.PlayExplosionSoundEffict(gameObject.GetComponent<EnemyCivilianAirliner>().explosionSound, 250f, this.transform);
                    NewSpawner.enemesActev.Remove(this);
                    LevelAudio.Instance.StopPlayingDestroyEnemySound(this);
                    gameObject.SetActive(false);
                    return;
                    
                }
                float dmg = collision.gameObject.GetComponent<Damage>().DamegAmunt();
                Demage(dmg);
                if (healthPercentag <= 0)
                {
                    levelUi.KillFeed(gameObject.name, killReward.ToString());
                    LevelAudio.Instance.StopPlayingDestroyEnemySound(this);
                    Deathanimation();
                    isDeath = true;
                }
 
            }
            
        }
        else
        {
            // Jets and bombers ignore contact with anything that carries no Damage component.
            if (!collision.gameObject.GetComponent<Damage>()) return;
            float dmg = collision.gameObject.GetComponent<Damage>().DamegAmunt();
            Demage(dmg);
            if (healthPercentag <= 50)
            {
                blackSmoke.Play(true);
            }
            if (healthPercentag <= 0)
            {
                // The death tag is what tells EnemyBomber to switch to its falling path.
                gameObject.tag = enemyDeathTag;
                levelUi.KillFeed(gameObject.name, killReward.ToString());
                Deathanimation();
                gameObject.GetComponent<Collider>().enabled = false;
                isDeath = true;
                LevelAudio.Instance.StopPlayingDestroyEnemySound(this);
            }
        }
        
    }

    /// <summary>
    /// The spin tween and the deactivation timer share animationAndFallTime, so the object
    /// disappears as the rotation ends.
    /// </summary>
    private void Deathanimation()
    {
        gameObject.tag = enemyDeathTag;
        fireEffect.Play(true);
        transform.DORotate(new Vector3(deathSpinX, deathSpinY, deathSpinZ), animationAndFallTime, RotateMode.FastBeyond360);
        StartCoroutine(DeactivAfterTime(gameObject, animationAndFallTime));
    }

    /// <summary>
    /// Uses the same quadratic curve as the bomb path, so a fall starts level and bends down.
    /// Callers pass a t that grows past 1; Lerp clamps it, so the object then rests at tarPos.
    /// </summary>
    public Vector3 SimulatGravityFall(float t, Vector3 tarPos, Vector3 startPosition)
    {
        
        Vector3 m1 = (startPosition + tarPos) / 2;
        m1.y = startPosition.y;
        Vector3 a1 = Vector3.Lerp(startPosition, m1, t);
        Vector3 a2 = Vector3.Lerp(m1, tarPos, t);
        return Vector3.Lerp(a1, a2, t);
    }

    /// <summary>
    /// The kill and its reward are counted only when the delay finishes; deactivating the object
    /// earlier stops the coroutine, so that kill is not counted.
    /// </summary>
    public IEnumerator DeactivAfterTime(GameObject _gameObject, int sec)
    {
        yield return new WaitForSeconds(sec);
        NewSpawner.enemesActev.Remove(this);
        NewSpawner.enemyesKilled++;
        NewSpawner.enemyKillsReward += killReward;
        Debug.Log("enemy killed:" + NewSpawner.enemyesKilled);
        _gameObject.SetActive(false);

    }


    /// <summary>
    /// Within 40 units of the target the enemy leaves the active list and is deactivated; in every
    /// case target is switched to alterTarget and returned.
    /// </summary>
    public Transform RemovEnemy()
    {
        if(targetDestans <= 40)
        {
            NewSpawner.enemesActev.Remove(this);
            LevelAudio.Instance.StopPlayingDestroyEnemySound(this);
            gameObject.SetActive(false);
        }
        return target = alterTarget;
    }

    /// <summary>
    /// A zero delay still yields once, so counting and deactivation happen on a later frame.
    /// </summary>
    public void RemoveCruise()
    {
        StartCoroutine(DeactivAfterTime(gameObject, 0));
    }

    public void RemovFromEnemyActiv()
    {
        NewSpawner.enemesActev.Remove(this);
    }

    private void OnDestroy()
    {
    }


    /// <summary>
    /// Restores health, tag and collider, and stops running tweens without completing them, so a
    /// pooled object comes back in its spawn state.
    /// </summary>
    private void OnDisable()
    {
        currentHealth = health;
        target = null;
        transform.DOKill(false);
        gameObject.tag = orignalTag;
        gameObject.GetComponent<Collider>().enabled = true;
    }
}
