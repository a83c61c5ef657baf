/*
 * Each physics step, the colliders on the "enemy" layer within radarRadios of this object are
 * gathered into a static array that Pcontrols scans for missile targets.
 */
using UnityEngine;

public class Radar : MonoBehaviour
{
    public static Collider[] enemyInsidZoon;
    [SerializeField] float radarRadios;
    int enemyLayr;
    private void Start()
    {
    }

    private void FixedUpdate()
    {
        // Shifting 1 by the layer index turns it into the single-bit mask that OverlapSphere
        // expects.
        enemyLayr = 1 << LayerMask.NameToLayer("enemy");
        enemyInsidZoon = Physics.OverlapSphere(transform.position, radarRadios, enemyLayr);

    }
    private void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(transform.position, radarRadios);
    }
}
