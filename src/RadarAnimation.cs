/*
 * In Tunguska mode, Start uses DOTween to tilt the radar base 90 degrees about its local x axis
 * over animationTime seconds. A coroutine keeps Radarp's radarAnimation false for that same time
 * and then sets it true, which starts the radar rotation and sweep.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class RadarAnimation : MonoBehaviour
{
    Radarp radarp;
    public AaType aaType;
    [Header("Tunguska Animation")]
    [SerializeField] Transform radar;
    [SerializeField] Transform radarBace;
    /// <summary>
    /// Used both as the tween length and as the wait before radarAnimation turns true, so the two
    /// stay in step.
    /// </summary>
    [SerializeField] int animationTime = 3;
    public enum AaType
    {
        Tunguska
    }
    // Start is called before the first frame update
    void Start()
    {

        radarp = GetComponent<Radarp>();
        if (aaType == AaType.Tunguska)
        {
            TunguskaAnimation();
        }
    }

  

    void TunguskaAnimation()
    {
        radarBace.DORotate(new Vector3(90, 0, 0), animationTime, RotateMode.LocalAxisAdd);
        StartCoroutine(ActivAfterTime(animationTime));
    }
    public IEnumerator ActivAfterTime(int sec)
    {
        if (radarp.radarAnimation == true) { radarp.radarAnimation = false; }

        yield return new WaitForSeconds(sec);
        radarp.radarAnimation = true;

    }
}
