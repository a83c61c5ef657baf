using UnityEngine;


/// <summary>
/// Empty component; adding it to a scene has no effect.
/// </summary>
public class SentryTest : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }
}
