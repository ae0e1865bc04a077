// Stand-in of the Unity engine, not the engine itself: rendering, animation and sound keep the
// values the scripts set and draw or play nothing; PlayOneShot prints the clip and its volume.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material(string name) { this.name = name; }

        public Vector2 mainTextureOffset { get; set; }

        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float value) ? value : 0f;
    }

    public class MeshRenderer : Component
    {
        private Material _material;
        /// <summary>
        /// A renderer with no material gets a new empty one named as the component; Unity's getter
        /// instead returns a copy of the shared material.
        /// </summary>
        public Material material { get => _material ??= new Material(name); set => _material = value; }
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
    }

    public class Camera : Behaviour { }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public float pitch = 1f;

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) =>
            Engine.Print(string.Format(CultureInfo.InvariantCulture, "sound {0} {1:0.##}", clip.name, volume * volumeScale));
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
    }
}
