// Stand-in for the game engine's rendering, cameras, lights, immediate GUI and legacy animation (UnityEngine), written for this project's scripts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum LightType { Spot, Directional, Point, Area }
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

        // Returns the one Shader of that name (made on first use).
        public static Shader Find(string name)
        {
            if (name == null) return null;
            lock (s_shaders)
            {
                // Any name, even one with no shader behind it, gets a Shader here. Unity's
                // Shader.Find returns null when no shader of that name exists.
                if (!s_shaders.TryGetValue(name, out var shader)) s_shaders[name] = shader = new Shader { name = name };
                return shader;
            }
        }
    }

    // Keeps every property by name; a colour never set reads as white.
    public class Material : Object
    {
        Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
        Dictionary<string, float> m_floats = new Dictionary<string, float>();
        Dictionary<string, Vector4> m_vectors = new Dictionary<string, Vector4>();
        Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();
        Dictionary<string, Vector2> m_offsets = new Dictionary<string, Vector2>();

        Shader m_shader;
        public Shader shader { get { return m_shader ?? (m_shader = Shader.Find("Diffuse")); } set { m_shader = value; } }
        public int renderQueue = 2000;

        public Material(Shader shader) { this.shader = shader; name = shader == null ? "" : shader.name; }
        public Material(Material source)
        {
            if (source == null) return;
            name = source.name;
            CopyPropertiesFromMaterial(source);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

        /// <summary>
        /// Always true in this stub. Unity returns false when the material's shader has no property
        /// of that name.
        /// </summary>
        public bool HasProperty(string propertyName) { return true; }
        public Color GetColor(string propertyName) { return m_colors.TryGetValue(propertyName, out var c) ? c : Color.white; }
        public void SetColor(string propertyName, Color color) { m_colors[propertyName] = color; }
        public float GetFloat(string propertyName) { return m_floats.TryGetValue(propertyName, out var f) ? f : 0f; }
        public void SetFloat(string propertyName, float value) { m_floats[propertyName] = value; }
        public Vector4 GetVector(string propertyName) { return m_vectors.TryGetValue(propertyName, out var v) ? v : Vector4.zero; }
        public void SetVector(string propertyName, Vector4 vector) { m_vectors[propertyName] = vector; }
        public Texture GetTexture(string propertyName) { return m_textures.TryGetValue(propertyName, out var t) ? t : null; }
        public void SetTexture(string propertyName, Texture texture) { m_textures[propertyName] = texture; }
        public Vector2 GetTextureOffset(string propertyName) { return m_offsets.TryGetValue(propertyName, out var o) ? o : Vector2.zero; }
        public void SetTextureOffset(string propertyName, Vector2 offset) { m_offsets[propertyName] = offset; }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            m_shader = mat.m_shader;
            renderQueue = mat.renderQueue;
            m_colors = new Dictionary<string, Color>(mat.m_colors);
            m_floats = new Dictionary<string, float>(mat.m_floats);
            m_vectors = new Dictionary<string, Vector4>(mat.m_vectors);
            m_textures = new Dictionary<string, Texture>(mat.m_textures);
            m_offsets = new Dictionary<string, Vector2>(mat.m_offsets);
        }
    }

    // Draws nothing. isVisible is true while it is enabled, its object live, and its position inside some live camera's view.
    public class Renderer : Component
    {
        Material[] m_materials;
        [NonSerialized] List<Material> m_owned;

        public bool enabled { get; set; } = true;

        public bool isVisible
        {
            get
            {
                if (!enabled || gameObject == null || !gameObject.IsLive) return false;
                Vector3 p = bounds.center;
                foreach (var cam in Camera.allCameras)
                {
                    Vector3 v = cam.WorldToViewportPoint(p);
                    if (v.z >= cam.nearClipPlane && v.z <= cam.farClipPlane && v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f) return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Uses the transform's position as the centre and its lossyScale as the size. Unity's
        /// Renderer.bounds is the world-space box around the rendered mesh.
        /// </summary>
        public Bounds bounds { get { return transform == null ? new Bounds() : new Bounds(transform.position, transform.lossyScale); } }

        // Like the engine: material/materials give this renderer its own copies (made once), the shared ones are left as they are.
        public Material material
        {
            get
            {
                if (m_materials == null || m_materials.Length == 0) m_materials = new Material[1];
                return Own(0);
            }
            set { SetFirst(value); Owned.Add(value); }
        }
        public Material sharedMaterial
        {
            get { return m_materials == null || m_materials.Length == 0 ? null : m_materials[0]; }
            set { SetFirst(value); }
        }
        public Material[] materials
        {
            get
            {
                if (m_materials == null || m_materials.Length == 0) m_materials = new Material[1];
                for (int i = 0; i < m_materials.Length; i++) Own(i);
                return (Material[])m_materials.Clone();
            }
            set { m_materials = value == null ? null : (Material[])value.Clone(); if (value != null) Owned.AddRange(value); }
        }
        public Material[] sharedMaterials
        {
            get { return m_materials == null ? new Material[0] : (Material[])m_materials.Clone(); }
            set { m_materials = value == null ? null : (Material[])value.Clone(); }
        }

        List<Material> Owned { get { return m_owned ?? (m_owned = new List<Material>()); } }

        Material Own(int i)
        {
            Material m = m_materials[i];
            if (m == null) m = new Material(Shader.Find("Diffuse"));
            else if (!Owned.Contains(m)) m = new Material(m) { name = m.name + " (Instance)" };
            else return m;
            Owned.Add(m);
            return m_materials[i] = m;
        }

        void SetFirst(Material m)
        {
            if (m_materials == null || m_materials.Length == 0) m_materials = new Material[1];
            m_materials[0] = m;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        Dictionary<int, float> m_blendShapeWeights = new Dictionary<int, float>();

        public float GetBlendShapeWeight(int index) { return m_blendShapeWeights.TryGetValue(index, out var w) ? w : 0f; }
        public void SetBlendShapeWeight(int index, float value) { m_blendShapeWeights[index] = value; }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] m_positions = new Vector3[2];
        public bool useWorldSpace { get; set; } = true;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;

        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
        public void SetVertexCount(int count) { Array.Resize(ref m_positions, Math.Max(0, count)); }
        public void SetPosition(int index, Vector3 position) { m_positions[index] = position; }
        public Vector3 GetPosition(int index) { return m_positions[index]; }
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
    }

    public class Projector : Behaviour
    {
        public float nearClipPlane = 0.1f;
        public float farClipPlane = 100f;
        public float fieldOfView = 60f;
        public float aspectRatio = 1f;
        public bool orthographic;
        public float orthographicSize = 10f;
        public int ignoreLayers;
        public Material material;
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static float fogDensity { get; set; } = 0.01f;
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
    }

    public static class GL
    {
        /// <summary>
        /// Clears nothing; Unity clears the active render target's colour and/or depth.
        /// </summary>
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth = 1f) { }
    }

    public static class Graphics
    {
        /// <summary>
        /// These overloads copy and draw nothing: dest keeps its contents and mat is never applied,
        /// unlike Unity's Blit.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, Material mat, int pass = -1) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
    }

    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;

        /// <summary>
        /// Always false, since this stub has no input. Unity returns true on the frame the button
        /// is clicked.
        /// </summary>
        public static bool Button(Rect position, string text) { return false; }
        public static void Label(Rect position, string text) { }
        public static void Box(Rect position, string text) { }
        public static void DrawTexture(Rect position, Texture image) { }
    }

    public class GUIText : Behaviour
    {
        public string text = "";
        public Material material;
        public Color color = Color.white;
        public int fontSize;
    }

    public class GUITexture : Behaviour
    {
        public Texture texture;
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
    }

    public class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public Color color = Color.white;
        public float intensity = 1f;
        public float range = 10f;
        public int cullingMask = -1;
    }

    // Draws nothing, but its projections are real: a pinhole (or orthographic) camera at transform.position
    // looking along rotation * forward, with the screen (or targetTexture) for pixels.
    public class Camera : Behaviour
    {
        static readonly List<Camera> s_cameras = new List<Camera>();

        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float depth;
        public int cullingMask = -1;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public RenderTexture targetTexture;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        float m_aspect = -1f;

        public Camera() { lock (s_cameras) s_cameras.Add(this); }

        static List<Camera> Live()
        {
            lock (s_cameras)
            {
                s_cameras.RemoveAll(c => c == null);
                return new List<Camera>(s_cameras);
            }
        }

        // Enabled cameras on live objects of the scene, in order of creation.
        public static Camera[] allCameras { get { return Live().FindAll(c => c.enabled && c.gameObject != null && c.gameObject.IsLive).ToArray(); } }
        public static int allCamerasCount { get { return allCameras.Length; } }

        // The first enabled camera of a live object tagged "MainCamera", else the first enabled live camera,
        // else the first camera found in the scene.
        public static Camera main
        {
            get
            {
                // If no camera is tagged MainCamera, this falls back to the first enabled camera,
                // then to any camera found. Unity's Camera.main returns null in that case.
                var all = allCameras;
                foreach (var c in all) if (c.gameObject.CompareTag("MainCamera")) return c;
                if (all.Length > 0) return all[0];
                var found = FindObjectsOfType<Camera>();
                return found.Length > 0 ? found[0] : null;
            }
        }
        /// <summary>
        /// Unity gives the camera that is rendering right now, which is null outside rendering
        /// callbacks. Here it is always main.
        /// </summary>
        public static Camera current { get { return main; } }

        public float aspect { get { return m_aspect > 0f ? m_aspect : (pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f); } set { m_aspect = value; } }
        public void ResetAspect() { m_aspect = -1f; }

        int TargetWidth { get { return targetTexture != null && targetTexture.width > 0 ? targetTexture.width : Screen.width; } }
        int TargetHeight { get { return targetTexture != null && targetTexture.height > 0 ? targetTexture.height : Screen.height; } }
        public Rect pixelRect
        {
            get { return new Rect(rect.x * TargetWidth, rect.y * TargetHeight, rect.width * TargetWidth, rect.height * TargetHeight); }
            set { rect = new Rect(value.x / TargetWidth, value.y / TargetHeight, value.width / TargetWidth, value.height / TargetHeight); }
        }
        public int pixelWidth { get { return (int)(rect.width * TargetWidth); } }
        public int pixelHeight { get { return (int)(rect.height * TargetHeight); } }

        Vector3 Position { get { return transform == null ? Vector3.zero : transform.position; } }
        Quaternion Rotation { get { return transform == null ? Quaternion.identity : transform.rotation; } }

        // Half the view's height at distance z along the view direction.
        float HalfHeight(float z) { return orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z; }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(Rotation) * (position - Position);
            float z = local.z;
            float halfH = HalfHeight(z);
            if (Mathf.Abs(halfH) < 1e-7f) halfH = halfH < 0f ? -1e-7f : 1e-7f;
            float halfW = halfH * aspect;
            return new Vector3(0.5f + local.x / (2f * halfW), 0.5f + local.y / (2f * halfH), z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float z = position.z;
            float halfH = HalfHeight(z);
            float halfW = halfH * aspect;
            Vector3 local = new Vector3((position.x - 0.5f) * 2f * halfW, (position.y - 0.5f) * 2f * halfH, z);
            return Position + Rotation * local;
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.width != 0f ? (position.x - r.x) / r.width : 0f, r.height != 0f ? (position.y - r.y) / r.height : 0f, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 direction = orthographic ? Rotation * Vector3.forward : origin - Position;
            return new Ray(origin, direction);
        }
        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }

        /// <summary>
        /// Renders nothing, unlike Unity's Camera.Render.
        /// </summary>
        public void Render() { }
    }

    public class AnimationClip : Object
    {
        public float length = 1f;
        public float frameRate = 30f;
        public WrapMode wrapMode;
    }

    [Serializable]
    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public bool enabled;
        public float weight;
        public float time;
        public float speed = 1f;
        public float length = 1f;
        public int layer;
        public WrapMode wrapMode;
        public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
    }

    // Legacy animation: plays nothing, but remembers its states, which ones were played, and their settings.
    public class Animation : Behaviour
    {
        Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();
        public AnimationClip clip;
        public bool playAutomatically = true;
        public WrapMode wrapMode;

        public AnimationState this[string name]
        {
            get
            {
                if (name == null) return null;
                // An unknown name makes and keeps a new state here, with a length of 1 unless it
                // matches clip. Unity's indexer returns null for a name with no clip.
                if (!m_states.TryGetValue(name, out var state))
                {
                    AnimationClip c = clip != null && clip.name == name ? clip : null;
                    m_states[name] = state = new AnimationState { name = name, clip = c, length = c != null ? c.length : 1f, wrapMode = c != null ? c.wrapMode : wrapMode };
                }
                return state;
            }
        }

        public bool isPlaying { get { foreach (var s in m_states.Values) if (s.enabled) return true; return false; } }
        public bool IsPlaying(string name) { return m_states.TryGetValue(name, out var s) && s.enabled; }

        string DefaultName { get { return clip != null ? clip.name : null; } }

        public bool Play() { return Play(DefaultName); }
        public bool Play(string animation)
        {
            // Any non-null name plays and returns true, because the indexer makes a state for it.
            // Unity returns false when there is no clip to play.
            if (animation == null) return false;
            var state = this[animation];
            foreach (var s in m_states.Values) if (s != state && s.layer == state.layer) { s.enabled = false; s.time = 0f; }
            state.enabled = true;
            state.weight = 1f;
            state.time = 0f;
            return true;
        }
        /// <summary>
        /// Switches at once with no fade, and fadeLength is ignored. Unity blends the weights over
        /// fadeLength seconds.
        /// </summary>
        public void CrossFade(string animation, float fadeLength = 0.3f) { Play(animation); }
        public void Stop() { foreach (var s in m_states.Values) { s.enabled = false; s.time = 0f; } }
        public void Stop(string name) { if (m_states.TryGetValue(name, out var s)) { s.enabled = false; s.time = 0f; } }
    }
}
