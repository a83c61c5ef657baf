/*
 * Plays a building's collapse. DeathAnim tweens the falling part to a world Y height, runs the
 * smoke for a set duration, asks LevelAudio for the fall sound and grows the gravel. The tweens
 * share fallTime, so they finish together.
 */
using DG.Tweening;
using UnityEngine;

public class BuldingDeathAnim : MonoBehaviour
{
    [SerializeField]
    private GameObject fallBulding;
    [SerializeField]
    private float fallDestance;
    public float fallTime;
    [SerializeField]
    private GameObject gravel;
    [SerializeField]
    private Vector3 gravelScale;
    [SerializeField]
    private ParticleSystem buldingSmoke;

    [SerializeField]
    private float buldingSmokeDuration;

    [SerializeField]
    private AudioClip buldingFallLoop;

    [SerializeField]
    private AudioClip buldingFallEnd;

    public void DeathAnim()
    {
        // DOMoveY tweens to a position, so fallDestance is the world Y the part ends at, not how
        // far it drops.
        fallBulding.transform.DOMoveY(fallDestance, fallTime);
        ParticleSystem.MainModule smokeMain = buldingSmoke.main;
        // The duration is set before Play, because Unity does not allow changing it while the
        // system is playing.
        smokeMain.duration = buldingSmokeDuration;
        buldingSmoke.Play();

        LevelAudio.Instance.PlayBuldingSoundEffict(buldingFallLoop, buldingFallEnd, fallTime, 250, transform); 
        gravel.SetActive(true);
        gravel.transform.DOScale(gravelScale, fallTime);
    }
}
