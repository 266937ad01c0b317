// Stand-in for Unity's media and asset types: Animation, Animator, ParticleSystem, AudioSource/AudioClip, Sprite, Texture, Material, Renderer, ScriptableObject and SpriteAtlas; they record what was played, nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
        [SerializeField] int m_Width, m_Height;
        public virtual int width { get => m_Width; set => m_Width = value; }
        public virtual int height { get => m_Height; set => m_Height = value; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { rect = rect, name = texture.name };
    }

    public class Material : Object
    {
        [SerializeField] Color m_Color = Color.white;
        public Color color { get => m_Color; set => m_Color = value; }
        /// <summary>
        /// Only the colour and name are copied here, whereas Unity's copy constructor takes every
        /// property of the source material.
        /// </summary>
        public Material(Material source) { m_Color = source.m_Color; name = source.name; }
        internal Material() { }
    }

    public class Renderer : Component
    {
        [SerializeField] Material m_Material;
        [SerializeField] bool m_Enabled = true;
        bool instanced;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        /// <summary>As in Unity, the first read gives this renderer its own copy of the shared material.</summary>
        public Material material
        {
            get
            {
                if (!instanced) { m_Material = m_Material == null ? new Material() : new Material(m_Material); instanced = true; }
                return m_Material;
            }
            set { m_Material = value; instanced = true; }
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }

    public sealed class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    /// <summary>Plays for the clip's length in unscaled time (forever when looping).</summary>
    public sealed class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1;
        [SerializeField] bool m_Loop;
        float startedAt = float.NaN;
        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public bool isPlaying => !float.IsNaN(startedAt) && m_Clip != null && (m_Loop || Time.unscaledTime < startedAt + m_Clip.length);
        public void Play() => startedAt = Time.unscaledTime;
        public void Stop() => startedAt = float.NaN;
    }

    public sealed class AnimationState
    {
        public string name { get; internal set; }
        /// <summary>Clips are not written: one second unless the host sets it.</summary>
        public float length { get; set; } = 1;
        public float time { get; set; }
        public float speed { get; set; } = 1;
    }

    /// <summary>Records the clips played; a clip plays for its state's length.</summary>
    public sealed class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        string current;
        float startedAt;
        public List<string> played { get; } = new List<string>();
        /// <summary>
        /// An unknown name creates a new one-second state here; Unity returns null when the
        /// component has no clip of that name.
        /// </summary>
        public AnimationState this[string name] => states.TryGetValue(name, out var s) ? s : states[name] = new AnimationState { name = name };
        public bool IsPlaying(string name) => current == name && Time.time < startedAt + this[name].length;
        /// <summary>
        /// This always returns true and records the name, even for a clip that does not exist;
        /// Unity returns false when it has no such clip.
        /// </summary>
        public bool Play(string animation) { current = animation; startedAt = Time.time; played.Add(animation); return true; }
        /// <summary>
        /// The fade length is ignored and the switch is immediate, unlike Unity, which blends over
        /// that many seconds.
        /// </summary>
        public void CrossFade(string animation, float fadeLength = 0.3f) => Play(animation);
    }

    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

    public struct AnimatorStateInfo
    {
        internal string name;
        public bool IsName(string name) => this.name == name;
    }

    /// <summary>Records the states played and the parameters set.</summary>
    public sealed class Animator : Behaviour
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public List<string> played { get; } = new List<string>();
        public AnimatorUpdateMode updateMode { get; set; }
        public void Play(string stateName) => played.Add(stateName);
        /// <summary>
        /// The layer index is ignored: the current state is the last name passed to Play, or null
        /// before any Play.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { name = played.LastOrDefault() };
        /// <summary>
        /// Any name is stored here; Unity sets only parameters that the controller defines.
        /// </summary>
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0;
    }

    public sealed class ParticleSystem : Component
    {
        [Serializable]
        public struct MinMaxGradient
        {
            public Color colorMin, colorMax;
            public Color color { get => colorMax; set => colorMin = colorMax = value; }
            public MinMaxGradient(Color color) { colorMin = colorMax = color; }
            public MinMaxGradient(Color min, Color max) { colorMin = min; colorMax = max; }
        }
        public struct MainModule
        {
            internal ParticleSystem ps;
            public MinMaxGradient startColor { get => ps.m_StartColor; set => ps.m_StartColor = value; }
            public float simulationSpeed { get => ps.m_SimulationSpeed; set => ps.m_SimulationSpeed = value; }
        }

        [SerializeField] MinMaxGradient m_StartColor = new MinMaxGradient(Color.white);
        [SerializeField] float m_SimulationSpeed = 1;
        public MainModule main => new MainModule { ps = this };
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        /// <summary>
        /// Clear does nothing in this stub, whereas Unity removes the system's live particles.
        /// </summary>
        public void Clear() { }
    }
}

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        [SerializeField] Sprite[] m_Sprites = new Sprite[0];
        public SpriteAtlas() { }
        /// <summary>Stand-in: an atlas holding the given sprites (the host packs them).</summary>
        public SpriteAtlas(string name, params Sprite[] sprites) { this.name = name; m_Sprites = sprites; }
        public Sprite GetSprite(string name) => m_Sprites.FirstOrDefault(s => s.name == name);
    }

    public static class SpriteAtlasManager
    {
        public static event Action<string, Action<SpriteAtlas>> atlasRequested;
        public static event Action<SpriteAtlas> atlasRegistered;
        /// <summary>Stand-in for a late-binding atlas being needed: asks the listeners for it, then reports it registered.</summary>
        public static void Request(string tag) => atlasRequested?.Invoke(tag, a => { if (a != null) atlasRegistered?.Invoke(a); });
    }
}
