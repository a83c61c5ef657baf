/*
 * Moves a pooled bomb along its BombGuidance curve toward a target point at a set speed. It
 * damages any BuldingHealth it hits, asks the pool for an explosion, shakes the camera and
 * switches itself off. The pool must set pooling, dameg, speed and target before enabling it,
 * because OnEnable derives the flight time from them.
 */
using UnityEngine;

public class Bomb : MonoBehaviour
{
    [HideInInspector]
    public BombsAndMissileAndEffectPooling pooling;
    [HideInInspector]
    public float dameg;
    [HideInInspector]
    public float speed;
    [HideInInspector]
    public Vector3 target;

    private BombGuidance guidance;
    private float samblTime;
    private float distance;
    private float flightTime;

    private void Awake()
    {
        guidance = GetComponent<BombGuidance>();
    }

    private void OnEnable()
    {
        // The curve's time runs from 0 to 1 over the straight distance at speed, as in TrejecpBomb.
        samblTime = 0;
        distance = Vector3.Distance(transform.position, target);
        flightTime = distance / speed;
    }

    private void Update()
    {
        samblTime += Time.deltaTime / flightTime;
        transform.position = guidance.evalu(samblTime);
        // Facing the curve point a thousandth further along points the bomb along its path.
        transform.forward = guidance.evalu(samblTime + 0.001f) - transform.position;
    }

    private void OnCollisionEnter(Collision collision)
    {
        BuldingHealth bulding = collision.gameObject.GetComponent<BuldingHealth>();
        if (bulding != null)
        {
            bulding.Bdameg(dameg);
        }
        pooling.GetBombExplosionFromPool(transform.position, Quaternion.FromToRotation(Vector3.up, collision.contacts[0].normal), false, false);
        CameraShakeControler.Instance.CameraShake(0.5f);
        // Switched off, not destroyed, so the pool can drop it again.
        gameObject.SetActive(false);
    }
}
