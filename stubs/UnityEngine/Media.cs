// Stand-in for UnityEngine's assets, audio, particles, renderers, Camera, Canvas and Gizmos: holders that only record what was asked of them.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object { }
    public class Material : Object { }
    public class AudioClip : Object { }
    public class TextAsset : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        /// <summary>Host side: every clip started, by Play or PlayOneShot, in order.</summary>
        public readonly List<AudioClip> played = new List<AudioClip>();
        public void Play() => played.Add(clip);
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) => played.Add(clip);
        public void Stop() { }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public class ParticleSystem : Component
    {
        [SerializeField] float simulationSpeed = 1f;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public MainModule main => new MainModule(this);

        /// <summary>No particles are simulated here: none to get or set.</summary>
        public int GetParticles(Particle[] into) => 0;
        public void SetParticles(Particle[] from, int size) { }

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public float simulationSpeed { get => system.simulationSpeed; set => system.simulationSpeed = value; }
        }

        public struct Particle
        {
            public Vector3 position;
            public float remainingLifetime;
        }
    }

    public class Renderer : Component
    {
        public Material material;
    }
    public class MeshRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public static class Gizmos
    {
        public static Color color = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public class Camera : Behaviour
    {
        /// <summary>The first camera in the scene (Unity asks for the one tagged MainCamera).</summary>
        public static Camera main => Object.FindObjectOfType<Camera>();
        /// <summary>No projection here: world and screen coordinates are the same.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position) => position;
    }

    public enum RenderMode { ScreenSpaceOverlay }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public bool overrideSorting;
        public Camera worldCamera;
    }
}
