/*
 * Flies a missile toward target each frame. Beyond dropZoon horizontal distance it heads level
 * toward the target; inside that distance it turns smoothly to aim straight at the target. On any
 * collision it spawns an explosion, plays the sound through LevelAudio and destroys itself.
 */
using UnityEngine;
public class Msl : MonoBehaviour
{
    public Transform target;
    public float dameg;
    public float speed;
    public float rotSpeed = 10f;
    public ParticleSystem explosion;
    public AudioClip explosionSound;
    public float dropZoon;
    private float targetDestans; 

    void Start()
    {
    }

    void Update()
    {
        if (target != null)
        {
            Vector3 direction = target.position - transform.position;
            Vector3 directionNoy = new Vector3(direction.x, 0, direction.z);
            // The distance ignores height, so a target 30 units ahead and 100 below counts as 30.
            targetDestans = directionNoy.magnitude;
            if (targetDestans < dropZoon)
            {
                Quaternion targetRotation = Quaternion.LookRotation(direction);
                // Slerping by rotSpeed × deltaTime eases the turn: at 10 and 0.02 s it closes a
                // fifth of the remaining angle each frame.
                transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, rotSpeed * Time.deltaTime);
            }
            else
            {
                Vector3 directionYL = new Vector3(direction.x, 0, direction.z);
                transform.LookAt(transform.position + directionYL);
            }

            transform.position += transform.forward * speed * Time.deltaTime;
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        Instantiate(explosion, transform.position, transform.rotation);
        LevelAudio.Instance.PlayExplosionSoundEffict(explosionSound, 250f, transform);
        Destroy(this.gameObject);
    }
}
