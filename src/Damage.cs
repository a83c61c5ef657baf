/*
 * Holds a damage value that other code can set and read.
 */
using UnityEngine;

public class Damage : MonoBehaviour 
{
    [SerializeField]
    private float dameg;

    public void SetDameg(float _dameg)
    {
        dameg = _dameg;
    }
    public float DamegAmunt()
    {
        return dameg;
    }
}
