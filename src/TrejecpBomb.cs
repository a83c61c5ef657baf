using UnityEngine;

public class TrejecpBomb : MonoBehaviour
{
    public Trejecp curv;
    public float speed;
    public Transform target;
    public float samblTime;

    float distance;
    float flightTime;



    void Start()
    {
        samblTime = 0;
        distance = Vector3.Distance(transform.position, target.position);
        // flightTime: distance 200 at speed 50 gives 4 s to cover t from 0 to 1.
        // It uses straight-line distance, not the curve length.
        flightTime = distance / speed;

    }

    void Update()
    {
        if (samblTime < 1)
        {
           samblTime += Time.deltaTime / flightTime;
            Vector3 lastPos = transform.position;
            transform.position = curv.evalu(samblTime);
            // Faces along the step just moved, so the last step before t reaches 1 sets its heading.
            transform.forward = transform.position - lastPos;
        }
        else
        {
            // Once t reaches 1, the bomb keeps flying straight along its last heading.
            transform.position += transform.forward * speed * Time.deltaTime;
        }

    }
}
