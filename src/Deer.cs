using UnityEngine;

public class Deer : MonoBehaviour
{
    public ParticleSystem _particleSystem;
    private float n = 1f;
    private void OnCollisionEnter(Collision collision)
    {
        // n starts at 1 and drops to 0, so the effect spawns only on the first hit with layer 3.
        if (collision.gameObject.layer == 3 && n == 1)
        {
            Instantiate(_particleSystem, transform.position, _particleSystem.transform.rotation);
            n--;
        }
    }
}
