// Stand-in for the Unity engine: Shader, Material, Renderer, MeshRenderer, LineRenderer, ParticleSystem, Animator, AudioSource (values held, nothing drawn or heard).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object { }

    public class Material : Object
    {
        Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();

        /// <summary>
        /// The shader argument is dropped in this stub, while Unity's Material keeps it as its
        /// shader.
        /// </summary>
        public Material(Shader shader) { }

        internal Material(Material source)
        {
            name = source.name;
            m_Floats = new Dictionary<string, float>(source.m_Floats);
            m_Offsets = new Dictionary<string, Vector2>(source.m_Offsets);
        }

        public void SetFloat(string name, float value) { m_Floats[name] = value; }
        public float GetFloat(string name) { float v; return m_Floats.TryGetValue(name, out v) ? v : 0f; }
        public void SetTextureOffset(string name, Vector2 value) { m_Offsets[name] = value; }

        internal override Object CloneAsset() { return new Material(this); }
    }

    public class Renderer : Component
    {
        bool m_OwnMaterial;
        Material m_Material;

        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public Material sharedMaterial { get { return m_Material; } set { m_Material = value; m_OwnMaterial = false; } }

        // As in Unity, reading material gives this renderer its own copy.
        public Material material
        {
            get
            {
                if (m_Material != null && !m_OwnMaterial)
                {
                    // The copy keeps the source's name here, while Unity names the new instance
                    // after the source with " (Instance)" appended.
                    m_Material = new Material(m_Material);
                    m_OwnMaterial = true;
                }
                return m_Material;
            }
            set { sharedMaterial = value; }
        }
    }

    public sealed class MeshRenderer : Renderer { }

    public sealed class LineRenderer : Renderer
    {
        Vector3[] m_Positions = new Vector3[0];

        public float widthMultiplier { get; set; } = 1f;
        public bool useWorldSpace { get; set; } = true;

        public int positionCount
        {
            get { return m_Positions.Length; }
            set { System.Array.Resize(ref m_Positions, value); }
        }

        public void SetPositions(Vector3[] positions)
        {
            for (int i = 0; i < positions.Length && i < m_Positions.Length; i++) m_Positions[i] = positions[i];
        }
    }

    public sealed class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Stays at whatever value it was given, while Unity's time advances as the system plays.
        /// </summary>
        public float time { get; set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public struct AnimatorStateInfo
    {
        public float length { get { return 0f; } }
    }

    // No animation data exists here: a state plays instantly and its length is 0.
    public sealed class Animator : Behaviour
    {
        public void Play(string state) { }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo(); }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }
        // Blank clips have no length: a looping clip plays until stopped or paused, any other ends at once.
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = clip != null && loop; }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        /// <summary>
        /// Here a looping clip starts again even after Stop, while Unity's UnPause resumes only
        /// playback that was paused.
        /// </summary>
        public void UnPause() { isPlaying = clip != null && loop; }
        /// <summary>
        /// Does nothing in this stub, while Unity plays the given clip once through this source
        /// without changing clip.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
    }
}
