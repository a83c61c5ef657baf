// Stand-in for the Cinemachine 2.x package: virtual cameras that keep priority, lens and noise settings;
// they do not drive the Unity camera.
using UnityEngine;

namespace Cinemachine
{
    public struct LensSettings { public float FieldOfView; }

    public class CinemachineVirtualCamera : Behaviour
    {
        public int Priority = 10;
        public LensSettings m_Lens = new LensSettings { FieldOfView = 60f };
        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase => GetComponentInChildren<T>();
    }

    public class CinemachineComponentBase : Behaviour { }

    public class CinemachineBasicMultiChannelPerlin : CinemachineComponentBase
    {
        public float m_AmplitudeGain = 1f, m_FrequencyGain = 1f;
    }

    public class CinemachineFreeLook : Behaviour { }
}
