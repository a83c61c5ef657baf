// Stand-in for Unity's audio module: AudioClip, AudioSource, AudioListener and UnityEngine.Audio.AudioMixer.
// Nothing is heard; sources only keep track of whether they are playing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; }
        public AudioClip() { }
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public float maxDistance = 500f;
        bool playing;
        float delay, position, oneShot;

        public bool isPlaying => playing || oneShot > 0f;
        public void Play() => PlayDelayed(0f);
        public void PlayDelayed(float delay) { playing = clip != null && isActiveAndEnabled; this.delay = delay; position = 0f; }
        public void PlayOneShot(AudioClip clip) { if (clip != null && isActiveAndEnabled) oneShot = System.MathF.Max(oneShot, clip.length); }
        public void Stop() { playing = false; oneShot = 0f; }
        void OnDisable() => Stop();

        internal static void Step(float dt)
        {
            if (AudioListener.pause) return;
            foreach (var s in StandIn.Engine.Components<AudioSource>())
            {
                if (!s.enabled) continue;
                s.oneShot = System.MathF.Max(0f, s.oneShot - dt);
                if (!s.playing) continue;
                float run = dt;
                if (s.delay > 0f) { float d = System.MathF.Min(s.delay, run); s.delay -= d; run -= d; }
                s.position += run;
                if (s.clip == null) s.playing = false;
                else if (s.position >= s.clip.length) { if (s.loop) s.position = s.clip.length > 0f ? s.position % s.clip.length : 0f; else s.playing = false; }
            }
        }
    }

    public class AudioListener : Behaviour
    {
        public static bool pause;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> exposed = new Dictionary<string, float>();
        /// <summary>
        /// Any name is accepted and stored, and GetFloat fails for names never set, whereas Unity's
        /// SetFloat returns false for a name that is not an exposed parameter of the mixer.
        /// </summary>
        public bool SetFloat(string name, float value) { exposed[name] = value; return true; }
        public bool GetFloat(string name, out float value) => exposed.TryGetValue(name, out value);
    }
}
