using UnityEngine;

public class Deer : MonoBehaviour
{
    public ParticleSystem _particleSystem;
    private float groundEffectsLeft = 1f;
    private void OnCollisionEnter(Collision collision)
    {
        // groundEffectsLeft starts at 1 and drops to 0, so the effect spawns only on the first hit with layer 3.
        if (collision.gameObject.layer == 3 && groundEffectsLeft == 1)
        {
            Instantiate(_particleSystem, transform.position, _particleSystem.transform.rotation);
            groundEffectsLeft--;
        }
    }
}
