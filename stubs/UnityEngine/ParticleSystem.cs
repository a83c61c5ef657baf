// Stand-in for UnityEngine.ParticleSystem (main and lights modules, MinMaxCurve, ParticleSystemStopAction):
// a non-looping play timer with play-on-awake and stop action, and emitted particles that fly as points under
// gravity and send OnParticleCollision to the first collider they meet outside the system's own object tree.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ParticleSystemStopAction { None, Disable, Destroy, Callback }

    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct MainModule
        {
            readonly ParticleSystem s;
            internal MainModule(ParticleSystem s) { this.s = s; }
            public float duration { get => s.duration; set => s.duration = value; }
            public MinMaxCurve startSpeed { get => s.startSpeed; set => s.startSpeed = value.constant; }
            public MinMaxCurve startLifetime { get => s.startLifetime; set => s.startLifetime = value.constant; }
            public MinMaxCurve startSize { get => s.startSize; set => s.startSize = value.constant; }
            public MinMaxCurve gravityModifier { get => s.gravityModifier; set => s.gravityModifier = value.constant; }
            public ParticleSystemStopAction stopAction { get => s.stopAction; set => s.stopAction = value; }
        }

        public struct LightsModule
        {
            readonly ParticleSystem s;
            internal LightsModule(ParticleSystem s) { this.s = s; }
            public bool enabled { get => s.lightsEnabled; set => s.lightsEnabled = value; }
        }

        struct Particle { public Vector3 pos, vel; public float age; }

        public bool playOnAwake = true;
        [SerializeField] float duration = 5, startSpeed = 5, startLifetime = 5, startSize = 1, gravityModifier;
        [SerializeField] ParticleSystemStopAction stopAction;
        [SerializeField] bool lightsEnabled;
        readonly List<Particle> particles = new List<Particle>();
        float played;
        bool stopping;

        public MainModule main => new MainModule(this);
        public LightsModule lights => new LightsModule(this);
        public bool isPlaying { get; private set; }
        public int particleCount => particles.Count;

        void OnEnable() { stopping = false; if (playOnAwake) Play(false); }
        void OnDisable() { isPlaying = stopping = false; particles.Clear(); }

        public void Play(bool withChildren = true)
        {
            foreach (var p in Tree(withChildren)) if (!p.isPlaying) { p.isPlaying = true; p.played = 0; p.stopping = false; }
        }

        public void Stop(bool withChildren = true)
        {
            foreach (var p in Tree(withChildren)) if (p.isPlaying) { p.isPlaying = false; p.stopping = true; }
        }

        public void Emit(int count)
        {
            // Every particle starts at the object's position moving straight along its forward
            // axis at startSpeed, with startSize unused; Unity spreads emitted particles by the
            // shape module instead.
            for (int i = 0; i < count; i++) particles.Add(new Particle { pos = transform.position, vel = transform.forward * startSpeed });
        }

        IEnumerable<ParticleSystem> Tree(bool deep) => deep ? Under(transform).Prepend(this) : new[] { this };

        static IEnumerable<ParticleSystem> Under(Transform t)
        {
            for (int i = 0; i < t.childCount; i++)
                foreach (var p in t.GetChild(i).GetComponents<ParticleSystem>().Concat(Under(t.GetChild(i)))) yield return p;
        }

        internal static void Step(float dt)
        {
            var cs = Physics.Live();
            var roots = cs.Select(c => c.transform.root).ToArray();
            var hits = new List<(GameObject, GameObject)>();
            foreach (var ps in StandIn.Engine.Components<ParticleSystem>())
                if (ps.gameObject.activeInHierarchy) ps.Tick(dt, cs, roots, hits);
            foreach (var (hit, by) in hits) StandIn.Engine.Send(hit, "OnParticleCollision", by);
        }

        void Tick(float dt, Collider[] cs, Transform[] roots, List<(GameObject, GameObject)> hits)
        {
            // Playback always ends once duration elapses, as if looping were off, and nothing is
            // emitted over time, whereas a default Unity system loops and emits continuously at
            // its emission rate.
            if (isPlaying && (played += dt) >= duration) { isPlaying = false; stopping = true; }
            Transform root = transform.root;
            Vector3 g = new Vector3(0, -9.81f * gravityModifier, 0);
            for (int i = particles.Count - 1; i >= 0; i--)
            {
                var p = particles[i];
                p.vel += g * dt;
                Vector3 to = p.pos + p.vel * dt;
                p.age += dt;
                GameObject hit = null;
                float best = 2;
                // Particles hit colliders here without any collision module, while Unity sends
                // OnParticleCollision only when collisions and collision messages are enabled.
                for (int k = 0; k < cs.Length; k++)
                    if (roots[k] != root && Physics.Sweep(p.pos, to, true, Vector3.zero, cs[k], out float t) && t < best) { best = t; hit = cs[k].gameObject; }
                p.pos = to;
                if (hit != null) hits.Add((hit, gameObject));
                if (hit != null || p.age >= startLifetime) particles.RemoveAt(i); else particles[i] = p;
            }
            if (!stopping || particles.Count > 0) return;
            stopping = false;
            if (stopAction == ParticleSystemStopAction.Callback) StandIn.Engine.Send(gameObject, "OnParticleSystemStopped", null);
            else if (stopAction == ParticleSystemStopAction.Disable) gameObject.SetActive(false);
            else if (stopAction == ParticleSystemStopAction.Destroy) Destroy(gameObject);
        }
    }
}
