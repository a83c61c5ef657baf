/*
 * Defines a quadratic Bézier from the start position to goudnsTar. Its control point is the
 * midpoint, raised or lowered to the start height. It also draws 20 sample spheres as gizmos.
 */
using UnityEngine;
public class Trejecp : MonoBehaviour
{
    public Transform goudnsTar;
    private Vector3 starPos;
    private Vector3 tarPos;

    void Start()
    {
        starPos = transform.position;
        tarPos = goudnsTar.position;
    }

    public Vector3 evalu(float t)
    {
        Vector3 mipPos = (starPos + tarPos) / 2;
        mipPos.y = starPos.y;
        Vector3 p1 = Vector3.Lerp(starPos, mipPos, t);
        Vector3 p2 = Vector3.Lerp(mipPos,tarPos, t);
        // At t 0.5, with start y 100 and target y 0, the point is at y 75.
        return Vector3.Lerp(p1, p2, t);
    }

    private void OnDrawGizmos()
    {
        for (int i = 0; i < 20; i++)
        {
            Gizmos.DrawWireSphere(evalu(i / 20.0f),2);
        }
    }
}
