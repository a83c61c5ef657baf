/*
 * Shakes both Cinemachine cameras held by Playerui by raising their Perlin noise amplitude for a
 * time and then setting it to zero. Callers reach it through Instance, which finds the scene
 * instance or creates a bare one. The shake coroutines read playerui, so they need the instance in
 * the scene with playerui set.
 */
using System.Collections;
using System.Collections.Generic;
using Cinemachine;
using UnityEngine;

public class CameraShakeControler : MonoBehaviour
{
    public Playerui playerui;

    /// <summary>
    /// The instance is cached, so FindObjectOfType runs only on the first access or after the
    /// instance is destroyed.
    /// </summary>
    private static CameraShakeControler _instance;
    public static CameraShakeControler Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<CameraShakeControler>();
                if (_instance == null)
                {
                    GameObject gameObj = new GameObject();
                    gameObj.name = "CameraShakeControler";
                    _instance = gameObj.AddComponent<CameraShakeControler>();
                }
            }
            return _instance;
        }
    }
    public void CameraShake(float timee)
    {
        StartCoroutine(CameraShakTimer(timee));
    }
    IEnumerator CameraShakTimer(float time)
    {
        CinemachineBasicMultiChannelPerlin channelPerlin = playerui.cinemachine1Person
            .GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();

        CinemachineBasicMultiChannelPerlin channelPerlin3 = playerui.cinemachine3Person
            .GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
        // The first-person camera gets half the third-person amplitude, as in the other overload.
        channelPerlin.m_AmplitudeGain = 0.5f;
        channelPerlin3.m_AmplitudeGain = 1f;
        // Shakes are not tracked separately, so an earlier coroutine's reset to zero also ends any
        // later shake that overlaps it.
        yield return new WaitForSeconds(time);
        channelPerlin.m_AmplitudeGain = 0;
        channelPerlin3.m_AmplitudeGain = 0;

    }
    public void CameraShake(float shakeIntsty, float timee)
    {
        StartCoroutine(CameraShakTimer(shakeIntsty, timee));
    }
    IEnumerator CameraShakTimer(float shakeIntsty, float time)
    {
        CinemachineBasicMultiChannelPerlin channelPerlin = playerui.cinemachine1Person
            .GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();

        CinemachineBasicMultiChannelPerlin channelPerlin3 = playerui.cinemachine3Person
            .GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();

        // With shakeIntsty 2, the first-person gain is 1 and the third-person gain is 2.
        channelPerlin.m_AmplitudeGain = shakeIntsty/2;
        channelPerlin3.m_AmplitudeGain = shakeIntsty;

        yield return new WaitForSeconds(time);
        channelPerlin.m_AmplitudeGain = 0;
        channelPerlin3.m_AmplitudeGain = 0;

    }

}
