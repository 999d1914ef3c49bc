// Stand-in for UnityEngine's rendering types (the real engine is not available here): renderers, materials with
// keywords, floats and colours, a plain perspective camera, particle systems that play and stop, placeholder assets,
// and screen and quality settings that are only stored.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// The Material(Shader) constructor below ignores its shader here, while Unity's material takes
    /// its properties and defaults from that shader, so a new material in this stub starts with no
    /// keywords, floats or colours.
    /// </summary>
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material[] m_Materials = new Material[0];
        readonly HashSet<Material> m_Instances = new HashSet<Material>();

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }

        public Material sharedMaterial
        {
            get => m_Materials != null && m_Materials.Length > 0 ? m_Materials[0] : null;
            set
            {
                if (m_Materials == null || m_Materials.Length == 0) m_Materials = new Material[1];
                m_Materials[0] = value;
            }
        }

        // As in Unity, reading material gives this renderer its own copy the first time and keeps using it.
        public Material material
        {
            get
            {
                if (sharedMaterial == null) return null;
                return m_Materials[0] = Instance(m_Materials[0]);
            }
            set => sharedMaterial = value;
        }

        public Material[] materials
        {
            get
            {
                if (m_Materials == null) return new Material[0];
                for (int i = 0; i < m_Materials.Length; i++)
                    if (m_Materials[i] != null) m_Materials[i] = Instance(m_Materials[i]);
                return (Material[])m_Materials.Clone();
            }
            set => m_Materials = value == null ? new Material[0] : (Material[])value.Clone();
        }

        Material Instance(Material source)
        {
            if (m_Instances.Contains(source)) return source;
            var copy = new Material(source) { name = source.name + " (Instance)" };
            m_Instances.Add(copy);
            return copy;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        [SerializeField] Mesh m_Mesh;
        readonly Dictionary<int, float> m_BlendShapeWeights = new Dictionary<int, float>();

        public Mesh sharedMesh { get => m_Mesh; set => m_Mesh = value; }
        public void SetBlendShapeWeight(int index, float value) => m_BlendShapeWeights[index] = value;
        public float GetBlendShapeWeight(int index) => m_BlendShapeWeights.TryGetValue(index, out float value) ? value : 0f;
    }

    public class ParticleSystemRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        readonly List<Vector3> m_Positions = new List<Vector3>();

        public void SetPositions(Vector3[] positions)
        {
            m_Positions.Clear();
            m_Positions.AddRange(positions);
        }
    }

    public class Material : Object
    {
        readonly HashSet<string> m_Keywords = new HashSet<string>();
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();

        public Material(Shader shader) { }

        public Material(Material source)
        {
            name = source.name;
            m_Keywords.UnionWith(source.m_Keywords);
            foreach (KeyValuePair<string, float> pair in source.m_Floats) m_Floats[pair.Key] = pair.Value;
            foreach (KeyValuePair<string, Color> pair in source.m_Colors) m_Colors[pair.Key] = pair.Value;
        }

        public void EnableKeyword(string keyword) => m_Keywords.Add(keyword);
        public void DisableKeyword(string keyword) => m_Keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => m_Keywords.Contains(keyword);
        // The placeholder has no shader, so a float property exists once it has been set.
        public bool HasFloat(string name) => m_Floats.ContainsKey(name);
        public void SetFloat(string name, float value) => m_Floats[name] = value;
        public float GetFloat(string name) => m_Floats.TryGetValue(name, out float value) ? value : 0f;
        // Likewise a colour property, all zero until set.
        public void SetColor(string name, Color value) => m_Colors[name] = value;
        public Color GetColor(string name) => m_Colors.TryGetValue(name, out Color value) ? value : default;
    }

    public class Mesh : Object
    {
        [SerializeField] int m_BlendShapeCount = 0;

        public int blendShapeCount => m_BlendShapeCount;
    }

    public class Shader : Object
    {
        static readonly HashSet<string> s_GlobalKeywords = new HashSet<string>();

        public static void EnableKeyword(string keyword) => s_GlobalKeywords.Add(keyword);
        public static void DisableKeyword(string keyword) => s_GlobalKeywords.Remove(keyword);
        public static bool IsKeywordEnabled(string keyword) => s_GlobalKeywords.Contains(keyword);
    }

    public class Texture : Object { }

    public class RenderTexture : Texture { }

    public class Sprite : Object { }

    public class TextAsset : Object
    {
        [SerializeField] string m_Text = "";

        public TextAsset() { }
        public TextAsset(string text) { m_Text = text; }

        public string text => m_Text;
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size starts at a fixed 1920 x 1080 and changes only through SetResolution,
        /// while Unity reports the real window or display size.
        /// </summary>
        static int s_Width = 1920, s_Height = 1080;

        public static int width => s_Width;
        public static int height => s_Height;

        // There is no window: the size is only stored.
        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode)
        {
            s_Width = width;
            s_Height = height;
        }
    }

    public static class QualitySettings
    {
        // Stored only: 0 = no vertical sync, 1 = every vertical blank.
        public static int vSyncCount { get; set; } = 1;
    }

    // A plain perspective camera looking down its forward axis, for a screen of Screen.width x Screen.height.
    public class Camera : Behaviour
    {
        [SerializeField] float m_FieldOfView = 60f;

        public float fieldOfView { get => m_FieldOfView; set => m_FieldOfView = value; }

        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>(false))
                    if (camera.isActiveAndEnabled && camera.CompareTag("MainCamera")) return camera;
                return null;
            }
        }

        float TanHalfFov => MathF.Tan(m_FieldOfView * 0.5f * MathF.PI / 180f);
        static float Aspect => (float)Screen.width / Screen.height;

        /// <summary>
        /// The ray here starts at the camera's own position, while Unity starts it on the near clip
        /// plane; pos.z is ignored in both.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float x = (pos.x / Screen.width * 2f - 1f) * TanHalfFov * Aspect;
            float y = (pos.y / Screen.height * 2f - 1f) * TanHalfFov;
            Transform t = transform;
            return new Ray(t.position, (t.right * x + t.up * y + t.forward).normalized);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = transform.InverseTransformDirection(position - transform.position);
            float x = local.x / (local.z * TanHalfFov * Aspect);
            float y = local.y / (local.z * TanHalfFov);
            return new Vector3((x + 1f) * 0.5f * Screen.width, (y + 1f) * 0.5f * Screen.height, local.z);
        }
    }

    public class Light : Behaviour { }

    public class Projector : Behaviour { }

    public class ParticleSystem : Component
    {
        [SerializeField] float m_Duration = 1f;
        [SerializeField] bool m_Looping = false;
        [SerializeField] Color m_StartColor = Color.white;
        [SerializeField] Vector3 m_ShapeRotation;
        bool m_Playing;
        float m_Time;

        public bool isPlaying => m_Playing;
        public bool isStopped => !m_Playing;
        public MainModule main => new MainModule(this);
        public ShapeModule shape => new ShapeModule(this);

        public void Play()
        {
            if (!m_Playing) m_Time = 0f;
            m_Playing = true;
        }

        public void Stop() => m_Playing = false;
        /// <summary>
        /// Emit does nothing in this stub, while Unity's ParticleSystem.Emit spawns that many
        /// particles at once.
        /// </summary>
        public void Emit(int count) { }

        internal override void EngineUpdate()
        {
            if (!m_Playing || m_Looping) return;
            m_Time += Time.deltaTime;
            if (m_Time >= m_Duration) m_Playing = false;
        }

        public struct MainModule
        {
            readonly ParticleSystem m_System;
            internal MainModule(ParticleSystem system) { m_System = system; }

            public MinMaxGradient startColor
            {
                get => m_System.m_StartColor;
                set => m_System.m_StartColor = value.color;
            }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem m_System;
            internal ShapeModule(ParticleSystem system) { m_System = system; }

            public Vector3 rotation
            {
                get => m_System.m_ShapeRotation;
                set => m_System.m_ShapeRotation = value;
            }
        }

        public struct MinMaxGradient
        {
            public Color color;
            public MinMaxGradient(Color color) { this.color = color; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }
    }

    public class RectTransform : Transform { }

    public static class RectTransformUtility
    {
        // With no camera (an overlay canvas) screen pixels are world units; with one, the ray meets the rectangle's plane.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
            if (cam != null)
            {
                Ray ray = cam.ScreenPointToRay(screenPoint);
                float facing = Vector3.Dot(ray.direction, rect.forward);
                if (MathF.Abs(facing) < 1e-6f) { localPoint = new Vector2(0f, 0f); return false; }
                world = ray.GetPoint(Vector3.Dot(rect.position - ray.origin, rect.forward) * (1f / facing));
            }
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }
    }
}
