using UnityEngine;
public class Santa : MonoBehaviour
{
    /// <summary>
    /// True while flying toward targeto; it turns false once the sleigh is downed.
    /// </summary>
    private bool isFlying = true;
    /// <summary>
    /// Each starts at 1 and drops to 0, so the ground effect, the fall and the half-health break-up
    /// each run once.
    /// </summary>
    private float groundEffectsLeft = 1f;
    float fallsLeft = 1f;
    float breakUpsLeft = 1f;

    public Transform targeto;
    public float speed;
    public float health;        

    public ParticleSystem grodHitPartcl;

    public GameObject[] deersWithAnimation;
    public GameObject[] deersWithPhysics;

    Rigidbody rb;
    Collider cl;

    /// <summary>
    /// Set when health runs out or on contact with layer 8; it starts the fall.
    /// </summary>
    private bool isDowned;
    private float strtHealth;
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        cl = GetComponent<Collider>();
        strtHealth = health;
    }
   
    void Update()
    {
        if (isFlying)
        {
            transform.LookAt(targeto.position);
            // Velocity is overwritten every frame, so outside forces have no lasting effect while
            // flying.
            rb.velocity = transform.forward * speed;
            Debug.Log("sssss");
        }

        // Runs for one frame: a push toward -X, animated reindeer swapped for physics ones, then
        // gravity.
        if (isDowned && fallsLeft == 1)
        {
            rb.AddForce(-1f, 0, 0, ForceMode.Impulse);

            foreach (var item in deersWithAnimation)
            {
                item.SetActive(false);
            }
            foreach (var item in deersWithPhysics)
            {
                // Only physics reindeer not already released at half health get a push.
                if (!item.activeSelf)
                {
                item.SetActive(true);
                item.GetComponent<Rigidbody>().AddForce(Random.Range(-4,-2),
                    Random.Range(-1f, 1f),
                    Random.Range(-1f, 1f), ForceMode.Impulse);
                }
            }
            rb.useGravity = true;
            fallsLeft--;
            Debug.Log("11111");
            speed = 0;
        }
    }
    private void Health()
    {
        // Runs once health is down to half the start value: with strtHealth 20 at health 10, with 21
        // at health 10.
        if (breakUpsLeft == 1 && health <= strtHealth / 2)
        {
            // Releases the first four reindeer, so both arrays need at least four entries.
            for (int i = 0; i <= 3; i++)
            {
            deersWithAnimation[i].SetActive(false);
                deersWithPhysics[i].SetActive(true);
                deersWithPhysics[i].GetComponent<Rigidbody>().AddForce(Random.Range(-4f, -2f),
                Random.Range(-1f, 1f),
                Random.Range(-1f, 1f), ForceMode.Impulse);
            }
            breakUpsLeft--;
            speed /= 2;
        }

        // !isDowned keeps later hits from setting the flags again.
        if (health <= 0 && !isDowned)
        {
            isDowned = true;
            isFlying = false;
        }        
    }


    private void OnParticleCollision(GameObject other)
    {
        // Each particle collision, from any particle system, costs one health.
        health--;
        Health();
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.layer == 3 && groundEffectsLeft == 1)
        {
            Instantiate(grodHitPartcl, transform.position, grodHitPartcl.transform.rotation);
            groundEffectsLeft--;
        }
        // Contact with layer 8 downs the sleigh at once, whatever its health.
        if (collision.gameObject.layer == 8)
        {
            isDowned = true;
            isFlying = false;
        }
    }
}
