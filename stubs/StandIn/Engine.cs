// The stand-in engine's world and frame loop (what Unity's player does around the scripts): the
// objects of the loaded scene, prefab assets, messages found by reflection, coroutines, destroys,
// the scene build list and loading, and one fixed 1/60 s frame per call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static class Engine
    {
        /// <summary>
        /// Every frame advances unscaled time by exactly this amount, unlike Unity, whose frame
        /// time is measured from the real clock.
        /// </summary>
        public const float FrameTime = 1f / 60f;
        public static bool LogToConsole = true;

        static readonly List<GameObject> world = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
        static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        static List<GameObject> built;
        static int pendingLoad = -1, nextOrder;
        static float fixedTime;

        public static Scene ActiveScene { get; private set; }
        public static bool Building { get { return built != null; } }

        // ---- set-up by the host ----
        public static void RegisterScene(int buildIndex, string name, Action build) { scenes[buildIndex] = (name, build); }
        public static void SetLayerName(int layer, string name) { LayerMask.names[layer] = name; }
        public static void SetDataPath(string path) { Application.persistentDataPath = path; }
        public static void MakePrefab(GameObject go) { go.asset = true; }

        public static void Reset()
        {
            DestroyRoots(false);
            SceneManager.RaiseUnloaded(ActiveScene);
            foreach (GameObject go in world.ToList()) MarkDestroyed(go);
            world.Clear(); coroutines.Clear(); destroys.Clear(); loads.Clear(); scenes.Clear();
            SceneManager.ClearListeners(); Application.ClearListeners();
            Array.Clear(LayerMask.names, 0, 32);
            SetLayerName(0, "Default"); SetLayerName(1, "TransparentFX"); SetLayerName(2, "Ignore Raycast"); SetLayerName(4, "Water"); SetLayerName(5, "UI");
            pendingLoad = -1; built = null; fixedTime = 0;
            Time.time = Time.unscaledTime = Time.deltaTime = Time.unscaledDeltaTime = 0; Time.frameCount = 0; Time.timeScale = 1;
            ActiveScene = new Scene { buildIndex = -1, name = "" };
            // The random generator gets the same seed on every reset, so a run repeats its draws,
            // whereas Unity seeds it differently at each start of the player.
            Input.Clear(); UnityEngine.Random.InitState(1234);
            DG.Tweening.Tweens.Clear(); EventSystem.Clear(); AudioListener.pause = false;
        }

        public static void LoadScene(int buildIndex)
        {
            if (!scenes.ContainsKey(buildIndex)) throw new ArgumentException("scene " + buildIndex + " is not in the build list");
            Scene old = ActiveScene;
            DestroyRoots(true);
            SceneManager.RaiseUnloaded(old);
            ActiveScene = new Scene { buildIndex = buildIndex, name = scenes[buildIndex].name };
            built = new List<GameObject>();
            try { scenes[buildIndex].build(); }
            finally
            {
                List<GameObject> made = built;
                built = null;
                foreach (GameObject go in made)
                    if (!go.destroyed && !go.IsAsset && go.activeInHierarchy) Wake(go, false);
            }
        }

        // a scene asked for in one frame is loaded at the start of the next, before that frame's Starts
        public static void Frame()
        {
            if (pendingLoad >= 0)
            {
                int index = pendingLoad;
                pendingLoad = -1;
                LoadScene(index);
                foreach (AsyncOperation op in loads.Where(o => o.sceneIndex == index && o.allowSceneActivation).ToList())
                {
                    op.progress = 1f; op.isDone = true; loads.Remove(op);
                }
            }
            Time.frameCount++;
            Time.unscaledDeltaTime = FrameTime;
            Time.unscaledTime += FrameTime;
            float dt = FrameTime * Time.timeScale, frameEnd = Time.time + dt;
            RunStarts();
            while (fixedTime + Time.fixedDeltaTime <= frameEnd + 1e-5f)
            {
                fixedTime += Time.fixedDeltaTime;
                Time.time = fixedTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Call("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                ParticleSystem.Step(Time.fixedDeltaTime);
            }
            Time.time = frameEnd;
            Time.deltaTime = dt;
            RunStarts();
            Call("Update");
            ResumeCoroutines(false);
            DG.Tweening.Tweens.Step(dt);
            RunStarts();
            Call("LateUpdate");
            Camera.Render();
            AudioSource.Step(Time.unscaledDeltaTime);
            ResumeCoroutines(true);
            foreach (AsyncOperation op in loads.ToList())
            {
                // Background loads rise by 0.3 per frame up to 0.9 whatever the scene holds,
                // unlike Unity, where progress follows the real loading work.
                op.progress = Math.Min(0.9f, op.progress + 0.3f);
                if (op.progress >= 0.9f && op.allowSceneActivation && pendingLoad < 0) pendingLoad = op.sceneIndex;
            }
            foreach (var d in destroys.Where(d => d.at <= Time.time).ToList()) { destroys.Remove(d); DestroyNow(d.obj); }
        }
        public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

        public static void Quit()
        {
            foreach (GameObject go in LiveObjects().ToList())
                foreach (Component c in go.components.ToList()) Invoke(c, "OnApplicationQuit", null);
            DestroyRoots(false);
        }

        // ---- queries ----
        public static IEnumerable<GameObject> LiveObjects()
        {
            return world.Where(g => !g.destroyed && !g.IsAsset && g.activeInHierarchy).ToList();
        }
        public static IEnumerable<GameObject> AllObjects() { return world.Where(g => !g.destroyed && !g.IsAsset).ToList(); }
        public static GameObject FindAny(string name)
        {
            return LiveObjects().FirstOrDefault(g => g.name == name) ?? AllObjects().FirstOrDefault(g => g.name == name);
        }
        public static IEnumerable<T> Components<T>()
        {
            return LiveObjects().SelectMany(g => g.components).Where(c => c is T && !c.destroyed).Cast<T>().ToList();
        }
        public static void Send(GameObject go, string method, object arg)
        {
            foreach (Component c in go.components.ToList()) Invoke(c, method, arg);
        }

        // ---- object life ----
        internal static void Register(GameObject go)
        {
            go.order = nextOrder++;
            world.Add(go);
            built?.Add(go);
        }

        internal static void ComponentAdded(Component c)
        {
            GameObject go = c.gameObject;
            if (Building || go.IsAsset || !go.activeInHierarchy) return;
            WakeComponent(c);
        }

        static void WakeComponent(Component c)
        {
            if (!c.awoken) { c.awoken = true; Invoke(c, "Awake", null); }
            if (!c.destroyed && c.IsEnabled && !c.onEnableCalled && c.gameObject.activeInHierarchy)
            {
                c.onEnableCalled = true;
                Invoke(c, "OnEnable", null);
            }
        }

        internal static void Wake(GameObject go, bool children)
        {
            foreach (Component c in go.components.ToList())
            {
                if (go.destroyed || !go.activeInHierarchy) return;
                WakeComponent(c);
            }
            if (children)
                foreach (Transform t in go.transform.children.ToList())
                    if (t.gameObject.activeSelf) Wake(t.gameObject, true);
        }

        static void Sleep(GameObject go)
        {
            foreach (Transform t in go.transform.children.ToList())
                if (t.gameObject.activeSelf) Sleep(t.gameObject);
            foreach (Component c in go.components.ToList())
            {
                if (c is MonoBehaviour mb) StopCoroutines(mb);
                if (c.onEnableCalled) { c.onEnableCalled = false; Invoke(c, "OnDisable", null); }
            }
        }

        internal static void ActivationChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now == wasActive || Building || go.IsAsset) return;
            if (now) Wake(go, true); else Sleep(go);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (Building || b.gameObject.IsAsset || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) WakeComponent(b);
            else if (b.onEnableCalled) { b.onEnableCalled = false; Invoke(b, "OnDisable", null); }
        }

        // Destroys every scene object (and those kept by DontDestroyOnLoad unless keepKept), with their messages.
        static void DestroyRoots(bool keepKept)
        {
            foreach (GameObject go in world.Where(g => g.transform.parent is null && !g.asset && !(keepKept && g.keptOnLoad)).ToList()) DestroyNow(go);
        }

        internal static void ScheduleDestroy(Object obj, float t) { destroys.Add((obj, Time.time + t)); }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy && !go.IsAsset) Sleep(go);
                CallDestroy(go);
                go.transform.parent?.children.Remove(go.transform);
                MarkDestroyed(go);
            }
            else if (obj is Component c)
            {
                if (c.onEnableCalled) { c.onEnableCalled = false; Invoke(c, "OnDisable", null); }
                if (c.awoken) Invoke(c, "OnDestroy", null);
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        static void CallDestroy(GameObject go)
        {
            foreach (Transform t in go.transform.children.ToList()) CallDestroy(t.gameObject);
            foreach (Component c in go.components.ToList()) if (c.awoken) Invoke(c, "OnDestroy", null);
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (Transform t in go.transform.children) MarkDestroyed(t.gameObject);
            foreach (Component c in go.components) c.destroyed = true;
            go.destroyed = true;
            world.Remove(go);
            coroutines.RemoveAll(co => co.owner.gameObject == go || co.owner.destroyed);
        }

        // ---- messages ----
        static MethodInfo Method(Type type, string name)
        {
            MethodInfo m;
            if (methods.TryGetValue((type, name), out m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(Object); t = t.BaseType)
                m = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return methods[(type, name)] = m;
        }

        static void Invoke(Component c, string name, object arg)
        {
            MethodInfo m = Method(c.GetType(), name);
            if (m == null) return;
            // The return value is dropped, so a Start written as an iterator only builds the
            // enumerator and its body never runs, whereas Unity runs such a Start as a coroutine.
            try { m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
        }

        internal static void LogException(Exception e)
        {
            Debug.Write(e.GetType().Name + ": " + e.Message, LogType.Exception, e.StackTrace ?? "");
        }

        static void Call(string name)
        {
            foreach (GameObject go in LiveObjects())
                foreach (Component c in go.components.ToList())
                    if (!c.destroyed && c.started && c.IsEnabled && go.activeInHierarchy) Invoke(c, name, null);
        }

        static void RunStarts()
        {
            foreach (GameObject go in LiveObjects())
                foreach (Component c in go.components.ToList())
                    if (!c.started && c.awoken && !c.destroyed && c.IsEnabled && go.activeInHierarchy)
                    {
                        c.started = true;
                        Invoke(c, "Start", null);
                    }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines.Where(c => c.owner == (object)owner)) co.done = true;
            coroutines.RemoveAll(c => c.owner == (object)owner);
        }

        static void Advance(Coroutine co)
        {
            co.endOfFrame = false; co.waitFor = null; co.resumeAt = 0;
            co.resumeFrame = Time.frameCount + 1;
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { LogException(e); more = false; }
            if (!more || co.done) { co.done = true; coroutines.Remove(co); return; }
            switch (co.routine.Current)
            {
                case WaitForSeconds w: co.resumeAt = Time.time + w.seconds; break;
                case WaitForEndOfFrame _: co.endOfFrame = true; co.resumeFrame = Time.frameCount; break;
                case Coroutine inner: co.waitFor = inner; break;
                case IEnumerator nested: co.waitFor = StartCoroutine(co.owner, nested); break;
            }
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.done || co.endOfFrame != endOfFrame || Time.frameCount < co.resumeFrame) continue;
                if (co.waitFor != null && !co.waitFor.done) continue;
                if (Time.time < co.resumeAt) continue;
                Advance(co);
            }
        }

        // ---- scenes ----
        internal static void RequestLoad(int index)
        {
            if (!scenes.ContainsKey(index)) { Debug.LogError("Scene with build index " + index + " couldn't be loaded: it is not in the build list"); return; }
            pendingLoad = index;
        }
        internal static AsyncOperation RequestLoadAsync(int index)
        {
            var op = new AsyncOperation { sceneIndex = index };
            if (scenes.ContainsKey(index)) loads.Add(op);
            else Debug.LogError("Scene with build index " + index + " couldn't be loaded: it is not in the build list");
            return op;
        }
    }
}
