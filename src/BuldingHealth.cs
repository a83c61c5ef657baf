/*
 * Tracks a building's health, which Bdameg only lowers. On the first collision after health
 * reaches zero or below, it removes the building from the TaScolecter target list and its matching
 * UI entry. It then plays the collapse, blinking the emission first if emission is on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BuldingHealth : MonoBehaviour
{
    [SerializeField]
    private float health;

    private TaScolecter taScolecter;

    public BuldingDeathAnim an;

    public int blinkCount = 1;
    public float blinkDuration = 0.2f;
    private Material emission;

    void Start()
    {
        emission = GetComponent<Renderer>().material;
        taScolecter = FindObjectOfType<TaScolecter>();
    }

    public void Bdameg(float damegAmunt)
    {
        health -= damegAmunt;
    }

    private void OnCollisionEnter(Collision collision)
    {
        // The Contains check also makes this run once, because after removal the transform is no
        // longer in the list.
        if (health <= 0 && taScolecter.targets.Contains(transform))
        {
       
            // targets and targetUI are parallel lists, so the UI entry is found by the transform's
            // index. It is removed before the transform itself, because removing the transform
            // first would lose the index.
            Destroy(taScolecter.targetUI[taScolecter.targets.IndexOf(transform)]);
            taScolecter.targetUI.RemoveAt(taScolecter.targets.IndexOf(transform));
            taScolecter.targets.Remove(transform);

            if (emission.IsKeywordEnabled("_EMISSION"))
            {
                // The return skips the direct collapse, because Blink runs the collapse itself
                // once blinking ends.
                StartCoroutine(Blink());
                return;
            }
            an.DeathAnim();
            // Destruction waits one second past the fall, so the tween finishes first.
            Destroy(this.gameObject, an.fallTime + 1);
        }
    }

    IEnumerator Blink()
    {
        for (int i = 0; i < blinkCount; i++)
        {
            emission.DisableKeyword("_EMISSION");
            yield return new WaitForSeconds(blinkDuration);
            emission.EnableKeyword("_EMISSION");
            yield return new WaitForSeconds(blinkDuration - 0.1f);//0.1 for fix problem from thd last scens ( blink -> fall)
        }
        emission.DisableKeyword("_EMISSION");
        
        an.DeathAnim();
        Destroy(this.gameObject, an.fallTime+1);
    }
    public float BuldingHelthNumber()
    {
        return health;
    }
}
