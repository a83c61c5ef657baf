// Stand-in for Unity's rendering module: Camera, Renderer, Material, Shader, RenderTexture, Sprite, Graphics.
// Nothing is drawn; cameras project points and pass a frame through OnRenderImage, materials keep their state.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float orthographicSize = 5f;
        public RenderTexture activeTexture { get; private set; }

        public static Camera main
        {
            get
            {
                foreach (var c in StandIn.Engine.Components<Camera>())
                    if (c.enabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            // Always projects in perspective from fieldOfView and never reads orthographicSize,
            // whereas Unity's WorldToScreenPoint uses an orthographic projection for an
            // orthographic camera.
            float f = Screen.height / 2f / MathF.Tan(fieldOfView * MathF.PI / 360f);
            return new Vector3(Screen.width / 2f + l.x / l.z * f, Screen.height / 2f + l.y / l.z * f, l.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);

        internal static void Render()
        {
            foreach (var cam in StandIn.Engine.Components<Camera>())
            {
                if (!cam.enabled) continue;
                var frame = new RenderTexture { name = cam.name };
                foreach (var c in cam.gameObject.GetComponents<Component>())
                {
                    if (c == null || !c.IsEnabled) continue;
                    MethodInfo m = null;
                    for (var t = c.GetType(); m == null && t != null && t != typeof(Component); t = t.BaseType)
                        m = t.GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                            null, new[] { typeof(RenderTexture), typeof(RenderTexture) }, null);
                    if (m == null) continue;
                    var dest = new RenderTexture { name = cam.name };
                    try { m.Invoke(c, new object[] { frame, dest }); }
                    catch (TargetInvocationException e) { StandIn.Engine.LogException(e.InnerException); }
                    frame = dest;
                }
                cam.activeTexture = frame;
            }
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        [SerializeField] Material shared;
        Material instance;
        internal override bool IsEnabled => enabled;

        public Material sharedMaterial { get => instance ?? shared; set { shared = value; instance = null; } }
        public Material material
        {
            get
            {
                if (instance == null) instance = shared == null ? new Material((Shader)null) : new Material(shared) { name = shared.name + " (Instance)" };
                return instance;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        readonly HashSet<string> keywords = new HashSet<string>();

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { name = source.name; shader = source.shader; color = source.color; keywords.UnionWith(source.keywords); }
        public void EnableKeyword(string k) => keywords.Add(k);
        public void DisableKeyword(string k) => keywords.Remove(k);
        public bool IsKeywordEnabled(string k) => keywords.Contains(k);
    }

    public class Shader : Object { }
    public class Sprite : Object { }

    public class RenderTexture : Object
    {
        public RenderTexture drawnFrom { get; internal set; }
        public Material drawnWith { get; internal set; }
    }

    public static class Graphics
    {
        /// <summary>
        /// Only records source and material on dest and draws nothing, whereas Unity renders source
        /// into dest through the material; a null dest, which Unity draws to the screen, does
        /// nothing here.
        /// </summary>
        public static void Blit(RenderTexture source, RenderTexture dest, Material mat) { if (dest != null) { dest.drawnFrom = source; dest.drawnWith = mat; } }
    }
}
