// Stand-in for UnityEngine's sound, animation and rendering pieces: AudioClip, AudioSource, Animator,
// Font, Material, Renderer, TextMesh; nothing is heard or drawn, state is kept for the host and the tests.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioBehaviour : Behaviour { }

    public class AudioSource : AudioBehaviour
    {
        private float startedAt = -1;

        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        public float volume { get; set; } = 1;

        public bool isPlaying => startedAt >= 0 && clip != null && (loop || Time.time < startedAt + clip.length);

        public void Play() => startedAt = Time.time;

        public void Stop() => startedAt = -1;
    }

    public class RuntimeAnimatorController : Object { }

    public class Animator : Behaviour
    {
        /// <summary>The triggers set so far, in order (there is no state machine: that is an asset).</summary>
        public readonly List<string> triggers = new List<string>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public void SetTrigger(string name) => triggers.Add(name);
    }

    public class Material : Object { }

    public class Font : Object
    {
        public Material material { get; } = new Material();
    }

    public class Renderer : Component
    {
        public Material sharedMaterial { get; set; }
    }

    public class MeshRenderer : Renderer { }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public TextAnchor anchor { get; set; }

        public Color color { get; set; }

        public Font font { get; set; }

        public int fontSize { get; set; }

        public string text { get; set; }
    }
}
