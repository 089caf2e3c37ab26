// Stand-in for Unity's renderers, materials, lights, audio, particles, text meshes, textures and
// Debug (UnityEngine): only what the game's scripts call. Nothing is drawn or played: these only
// keep their values. Debug sends every line to the log callback of Application (and the host's
// Engine.LogListener); nothing is printed by default.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public enum LogType { Error = 0, Log = 3 }

    public static class Debug
    {
        public static void Log(object message) { Emit(Text(message), Trace(), LogType.Log); }
        public static void LogError(object message) { Emit(Text(message), Trace(), LogType.Error); }

        internal static void Emit(string message, string stackTrace, LogType type) { Application.Log(message, stackTrace, type); }

        private static string Text(object message) { return message == null ? "Null" : message.ToString(); }

        // The caller's stack, without Debug's own frames.
        private static string Trace() { return new System.Diagnostics.StackTrace(2, true).ToString(); }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Vector2 mainTextureScale = new Vector2(1f, 1f);
        private Dictionary<string, Vector2> _offsets = new Dictionary<string, Vector2>();

        public Material() { }

        public Material(Material source)
        {
            _name = source._name;
            color = source.color;
            mainTextureScale = source.mainTextureScale;
            _offsets = new Dictionary<string, Vector2>(source._offsets);
        }

        public void SetTextureOffset(string propertyName, Vector2 offset) { _offsets[propertyName] = offset; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        private Material _material;
        private bool _own;   // _material is this renderer's own instance

        // The first read makes this renderer its own copy, so changing it changes only this one.
        public Material material
        {
            get
            {
                if (!_own)
                {
                    _material = (object)_material != null ? new Material(_material) : new Material();
                    _own = true;
                }
                return _material;
            }
        }

        public Material[] materials { get { return new Material[] { material }; } }

        internal override void AfterClone() { _own = false; }
    }

    public class LineRenderer : Renderer
    {
        public bool useWorldSpace = true;
        private Vector3[] _positions = new Vector3[0];

        public void SetVertexCount(int count) { Array.Resize(ref _positions, Math.Max(0, count)); }
        public void SetPosition(int index, Vector3 position) { _positions[index] = position; }
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        private bool _playing;

        public bool isPlaying { get { return _playing; } }
        public void Play() { _playing = true; }
        public void Stop() { _playing = false; }

        internal override void AfterClone() { _playing = false; }
    }

    public struct Particle
    {
        public Vector3 position;
        public Color color;
        public float energy;
    }

    public class ParticleEmitter : Component
    {
        private const int EmitCount = 50;   // what one Emit() adds
        public bool emit = true;
        public Vector3 localVelocity;
        public Vector3 worldVelocity;
        private Particle[] _particles = new Particle[0];
        private float _aged;    // the game time the energies were last run down to

        // A copy: write it back to change the particles.
        public Particle[] particles
        {
            get { Age(); return (Particle[])_particles.Clone(); }
            set { _particles = value == null ? new Particle[0] : (Particle[])value.Clone(); _aged = Time.time; }
        }

        // A particle's energy runs down with the game time; a spent particle is dropped.
        private void Age()
        {
            float spent = Time.time - _aged;
            _aged = Time.time;
            for (int i = 0; i < _particles.Length; i++) _particles[i].energy -= spent;
            _particles = Array.FindAll(_particles, p => p.energy > 0f);
        }

        public void Emit()
        {
            Age();
            int old = _particles.Length;
            Array.Resize(ref _particles, old + EmitCount);
            Vector3 at = transform.position;
            for (int i = old; i < _particles.Length; i++)
                _particles[i] = new Particle { position = at, color = Color.white, energy = 1f };
        }

        public void ClearParticles() { _particles = new Particle[0]; }

        internal override void AfterClone() { _particles = new Particle[0]; }
    }

    public class ParticleAnimator : Component
    {
        public bool autodestruct;
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
        }
    }
}
