/*
 * Samples a curved bomb path from its position when enabled to its bomb's target, as t runs from 0
 * to 1.
 */
using UnityEngine;

public class BombGuidance : MonoBehaviour
{
    public Bomb bomb;
    private Vector3 starPos;
    private Vector3 tarPos;

    private void Start()
    {
        starPos = transform.position;
        tarPos = bomb.target;
    }

    private void OnEnable()
    {
        starPos = transform.position;
        tarPos = bomb.target;
    }

    public Vector3 evalu(float t)
    {
        // The control point keeps the start height, so the path leaves level and then curves
        // toward the target.
        Vector3 m1 = (starPos + tarPos) / 2;
        m1.y = starPos.y;
        Vector3 a1 = Vector3.Lerp(starPos, m1, t);
        Vector3 a2 = Vector3.Lerp(m1, tarPos, t);
        return Vector3.Lerp(a1, a2, t);
    }
}
