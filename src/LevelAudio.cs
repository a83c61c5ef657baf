/*
 * A scene-wide audio hub reached through the static Instance. It moves pre-placed AudioSource
 * holders to wherever a sound should play, and it attaches one shared enemy engine sound to an
 * enemy. GetDirectionForSound sorts enemies into four direction lists and stamps enemyDirection on
 * each one; PlayEnemySound and StopPlayingDestroyEnemySound later switch on that string, so an
 * enemy must be registered before either call reaches a list. All explosions share one source and
 * all enemies share another, so each new request moves that holder away from its previous spot.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelAudio : MonoBehaviour
{
    /// <summary>
    /// Set by the first LevelAudio to run Start; any later one destroys its own GameObject.
    /// </summary>
    public static LevelAudio Instance;


    [SerializeField]
    private GameObject explosionEffectPlace;

    [SerializeField]
    private GameObject buldingSoundEffictPlace;

    [SerializeField]
    private GameObject enemySound;

    [SerializeField]
    private GameObject cruseFlyby;

    AudioSource enemySoundSource;
    AudioSource explosinSound;
    AudioSource buldingFallSound;
    AudioSource cruseFlybyAudioSource;

    [HideInInspector]
    public bool isSoundAvalibl; 

    /// <summary>
    /// Enemies registered per sector. When a list holds more than one enemy, the sound attaches to
    /// its first entry.
    /// </summary>
    List<Enemy> enemyJetsNorth = new List<Enemy>();
    List<Enemy> enemyJetsSouth = new List<Enemy>();
    List<Enemy> enemyJetsEast = new List<Enemy>();
    List<Enemy> enemyJetsWest = new List<Enemy>();

    void Start()
    {
        // Each holder must carry an AudioSource. These lookups happen before the singleton check,
        // so a duplicate also performs them before being destroyed.
        buldingFallSound = buldingSoundEffictPlace.GetComponent<AudioSource>();
        explosinSound = explosionEffectPlace.GetComponent<AudioSource>();
        enemySoundSource = enemySound.GetComponent<AudioSource>();
        cruseFlybyAudioSource=cruseFlyby.GetComponent<AudioSource>();

        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }

        isSoundAvalibl =true;
    }


    /// <summary>
    /// Moves the shared explosion holder to soundPosition and plays clip once. PlayOneShot does not
    /// cut off a clip already playing on this source.
    /// </summary>
    public void PlayExplosionSoundEffict(AudioClip clip, float maxDestance, Transform soundPosition)
    {
        explosionEffectPlace.transform.position = soundPosition.position;
        explosinSound.maxDistance = maxDestance;
        explosinSound.PlayOneShot(clip);
    }




    public void PlayBuldingSoundEffict(AudioClip loopClip, AudioClip endClip, float loopTime, float maxDistance, Transform soundPosition)
    {
        buldingSoundEffictPlace.transform.position = soundPosition.position;
        buldingFallSound.maxDistance = maxDistance;
        StartCoroutine(BuldingSoundTimer(loopClip, endClip, loopTime));
    }

    /// <summary>
    /// Loops _loopClip on the building source for _loopTime seconds, then switches the same source
    /// off looping and plays _endClip once.
    /// </summary>
    System.Collections.IEnumerator BuldingSoundTimer(AudioClip _loopClip, AudioClip _endClip, float _loopTime)
    {
        buldingFallSound.loop = true;
        buldingFallSound.clip = _loopClip;
        buldingFallSound.Play();
        yield return new WaitForSeconds(_loopTime);
        buldingFallSound.clip = null;
        buldingFallSound.loop = false;
        buldingFallSound.PlayOneShot(_endClip);
    }

    /// <summary>
    /// Routes by the direction stamped at registration; any other value of enemyDirection matches
    /// no case, and nothing plays.
    /// </summary>
    public void PlayEnemySound (AudioClip sound, Enemy enemy)
    {

        switch (enemy.enemyDirection)
        {
            case "north":
                PlayEnemySound(enemyJetsNorth, enemy, sound);

                break;

            case "south":

                PlayEnemySound(enemyJetsSouth, enemy, sound);
                break;

            case "east":

                PlayEnemySound(enemyJetsEast, enemy, sound);
                break;

            case "west":

                PlayEnemySound(enemyJetsWest, enemy, sound);
                break;
           
        }
       
    }

    public void StopPlayingDestroyEnemySound(Enemy enemy)
    {
       
        switch (enemy.enemyDirection)
        {
            case "north":
                RemovEnemySound(enemyJetsNorth, enemy);
                break;

            case "south":

                RemovEnemySound(enemyJetsSouth, enemy);
                break;

            case "east":

                RemovEnemySound(enemyJetsEast, enemy);
                break;

            case "west":

                RemovEnemySound(enemyJetsWest, enemy);
                break;

        }
    }

    /// <summary>
    /// The vector runs from the enemy toward this object, so the sector is that vector's heading,
    /// not where the enemy sits. For example, an enemy at (0,0,10) with this object at the origin
    /// gives (0,0,-10), an angle of 180, and lands in south. Registering the same enemy twice adds
    /// it to a list twice.
    /// </summary>
    public void GetDirectionForSound(Vector3 enemyPos, Enemy enemey)
    {
        var direction = transform.position - enemyPos;
        Vector3 directionNrm = direction.normalized;

      var cardinalDirection =  GetCardinalDirection(directionNrm);

        switch (cardinalDirection)
        {
            case "north":
                enemyJetsNorth.Add(enemey);
                enemey.enemyDirection = "north";
                Debug.Log("Enemy Nourth");
                break;

            case "south":
                enemyJetsSouth.Add(enemey);
                enemey.enemyDirection = "south";
                Debug.Log("Enemy South");
                break;

            case "east":
                enemyJetsEast.Add(enemey);
                enemey.enemyDirection = "east";
                Debug.Log("Enemy East");
                break;

            case "west":
                enemyJetsWest.Add(enemey);
                enemey.enemyDirection = "west";
                Debug.Log("Enemy West");
                break;

            default:
                break;
        }

       
    }

  


    /// <summary>
    /// Signed angle from +Z to direction around +Y, where positive angles turn toward +X. The
    /// ranges are (-45,45] north, (45,135] east, (-135,-45] west, and everything else south; for
    /// example, a vector along +X gives 90, which is east.
    /// </summary>
    private string GetCardinalDirection(Vector3 direction)
    {
        float angle = Vector3.SignedAngle(Vector3.forward, direction, Vector3.up);

        if (angle > -45f && angle <= 45f)
        {
            return "north";
        }
        else if (angle > 45f && angle <= 135f)
        {
            return "east";
        }
        else if (angle > -135f && angle <= -45f)
        {
            return "west";
        }
        else
        {
            return "south";
        }
    }


    /// <summary>
    /// With exactly one entry, the holder is parented to the calling enemy. With more, it goes to
    /// the first entry instead of the caller. An empty list plays nothing. Either branch restarts
    /// the source with clip.
    /// </summary>
    void PlayEnemySound(List<Enemy> directionList,Enemy enemy,AudioClip clip)
    {      
        if(directionList.Count==1)
        {
            enemySound.transform.SetParent(enemy.transform);
            enemySound.transform.localPosition = Vector3.zero;
            enemySoundSource.clip = clip;
            enemySoundSource.Play();
            isSoundAvalibl = false;
        }

        if(directionList.Count>1)
        {
            var firstEnemy = directionList[0];

            enemySound.transform.SetParent(firstEnemy.transform);
            enemySound.transform.localPosition = Vector3.zero;
            enemySoundSource.clip = clip;
            enemySoundSource.Play();
            isSoundAvalibl = false;
        }
    }

    /// <summary>
    /// Stops the shared sound and returns the holder to this object, whichever enemy it was on and
    /// even if others remain in the list. Reparenting keeps the holder from being destroyed along
    /// with its former parent.
    /// </summary>
    void RemovEnemySound(List<Enemy> directionList,Enemy enemy)
    {
        directionList.Remove(enemy);
        isSoundAvalibl = true;
        enemySoundSource.Stop();
        enemySound.transform.SetParent(transform);
        enemySound.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// The holder follows parent as a child at its origin; StopCruseFlyby returns it to this
    /// object.
    /// </summary>
    public void PlayCruseFlyby(Transform parent)
    {
        cruseFlyby.transform.SetParent(parent);
        cruseFlyby.transform.localPosition = Vector3.zero;
        cruseFlybyAudioSource.Play();
    }

    public void StopCruseFlyby()
    {
        cruseFlybyAudioSource.Stop();
        cruseFlyby.transform.SetParent(transform);
        cruseFlyby.transform.localPosition = Vector3.zero;
    }

}
