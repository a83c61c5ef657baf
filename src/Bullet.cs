using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public int speed;
    public float time;

    Rigidbody rb;

    void Awake()
    {
        rb = GetComponent<Rigidbody>();
    }
    private void OnEnable()
    {
        // In the default Force mode one step adds force × 0.02 / mass, so a 1 kg body gains speed
        // units per second. This holds while the fixed timestep is 0.02. A reused bullet starts
        // from rest, so it flies along its new aim only.
        rb.velocity = Vector3.zero;
        rb.AddForce(this.transform.forward * (speed / 0.02f));
        // The bullet is disabled rather than destroyed, so it can be enabled and fired again.
        StartCoroutine(DesablAfterScec());
    }
    void Start()
    {

    }

    IEnumerator DesablAfterScec()
    {
        yield return new WaitForSeconds(time);
        gameObject.SetActive(false);
    }

    private void OnCollisionEnter(Collision other)
    {
        // Any hit deactivates the bullet.
        gameObject.SetActive(false);
        Debug.Log("hit");

    }

    private void OnDisable()
    {
    }
}
