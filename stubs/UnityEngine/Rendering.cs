// Stand-in for Unity's rendering, audio and animation components (UnityEngine): Renderer, MeshRenderer,
// MeshFilter, Mesh, Material, textures, Sprite, Light, ReflectionProbe, ParticleSystem, LineRenderer,
// Camera, GUI, RenderSettings, AudioSource, AudioClip, Animator, RuntimeAnimatorController.
// Nothing is drawn or heard: they keep the values the code sets. The Animator plays the animation events
// its controller asset (a `.controller` JSON file) lists for a trigger:
//   { "events": [ { "trigger": "ShootTrigger", "functionName": "ShootPeak", "time": 0.5 } ] }
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Mesh : Object { }
    public class Texture : Object { public int width { get; set; } public int height { get; set; } }
    public class Texture2D : Texture { }
    public class Sprite : Object { }
    public class RenderTexture : Texture
    {
        public int depth { get; set; }
        bool m_Created;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
        public bool Create() { return m_Created = true; }
        public bool IsCreated() { return m_Created; }
    }

    public class Material : Object
    {
        Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        internal Material() { }
        public Material(Material source) { name = source.name; color = source.color; m_Textures = new Dictionary<string, Texture>(source.m_Textures); }
        public Color color { get; set; } = Color.white;
        public void SetTexture(string name, Texture value) { m_Textures[name] = value; }
        public Texture GetTexture(string name) { return m_Textures.TryGetValue(name, out Texture t) ? t : null; }
    }

    public class Renderer : Component
    {
        [NonSerialized] Material m_Instance;  // the copy this renderer made of its material, if any
        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get; set; }
        // Reading `material` gives this renderer its own copy of the shared material, as Unity does.
        public Material material
        {
            get
            {
                if (sharedMaterial != null && ReferenceEquals(sharedMaterial, m_Instance)) return sharedMaterial;
                // A renderer without a material set draws with the default one.
                return sharedMaterial = m_Instance = sharedMaterial == null ? new Material { name = "Default-Material (Instance)" }
                    : new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" };
            }
            set { sharedMaterial = value; }
        }
    }
    public class MeshRenderer : Renderer { }

    public class MeshFilter : Component
    {
        [NonSerialized] Mesh m_Instance;
        public Mesh sharedMesh { get; set; }
        // Like Renderer.material: reading `mesh` gives this filter its own copy (or a new mesh).
        public Mesh mesh
        {
            get
            {
                if (sharedMesh != null && ReferenceEquals(sharedMesh, m_Instance)) return sharedMesh;
                return sharedMesh = m_Instance = new Mesh { name = sharedMesh == null ? "" : sharedMesh.name + " Instance" };
            }
            set { sharedMesh = value; }
        }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] m_Positions = { Vector3.zero, new Vector3(0, 0, 1) };
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length) Debug.LogError("SetPosition index out of bounds!");
            else m_Positions[index] = position;
        }
        public Vector3 GetPosition(int index) { return index >= 0 && index < m_Positions.Length ? m_Positions[index] : Vector3.zero; }
    }

    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }
    public class ReflectionProbe : Behaviour { }

    public class ParticleSystem : Component
    {
        public bool enableEmission { get; set; } = true;
        public float emissionRate { get; set; } = 10f;
        public Color startColor { get; set; } = Color.white;
    }

    public class Camera : Behaviour
    {
        public RenderTexture targetTexture { get; set; }
    }

    public static class GUI
    {
        public static void FocusControl(string name) { }
        public static void DrawTexture(Rect position, Texture image) { }
    }

    public static class RenderSettings
    {
        public static Color fogColor { get; set; }
        static RenderSettings() { Reset(); }
        internal static void Reset() { fogColor = Color.gray; }
    }

    public class AudioClip : Object { }
    public class AudioSource : Behaviour
    {
        [NonSerialized] internal readonly List<AudioClip> m_OneShots = new List<AudioClip>();
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) Debug.LogError("PlayOneShot was called with a null AudioClip.");
            else m_OneShots.Add(clip);
        }
    }

    [Serializable]
    public class AnimationEvent { public string trigger, functionName; public float time; }
    public class RuntimeAnimatorController : Object { public List<AnimationEvent> events = new List<AnimationEvent>(); }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> m_Params = new Dictionary<string, object>();
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        T Get<T>(string name) { return m_Params.TryGetValue(name, out object v) && v is T t ? t : default(T); }
        public bool GetBool(string name) { return Get<bool>(name); }
        public void SetBool(string name, bool value) { m_Params[name] = value; }
        // A trigger the controller lists events for is taken at once (the animation starts) and each event
        // is sent to this object at its time; any other trigger stays set (GetBool reads it).
        public void SetTrigger(string name)
        {
            m_Params[name] = true;
            List<AnimationEvent> events = runtimeAnimatorController?.events.Where(e => e.trigger == name).ToList();
            if (events == null || events.Count == 0 || !isActiveAndEnabled) return;
            m_Params[name] = false;
            foreach (AnimationEvent e in events)
            {
                string method = e.functionName;
                Engine.After(e.time, this, () => { if (enabled) SendMessage(method, SendMessageOptions.DontRequireReceiver); });
            }
        }
    }

    // NOT Unity API: host-only reads of what was played.
    public static partial class Host
    {
        public static IReadOnlyList<AudioClip> OneShots(AudioSource source) { return source.m_OneShots; }
    }
}
