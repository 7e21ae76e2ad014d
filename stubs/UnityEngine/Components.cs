// Stand-in for UnityEngine's scene components and assets that only hold state: Renderer, Material, Animator, AudioSource, AudioClip, Camera, Texture, RenderTexture, Sprite.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;

        public Material() { }

        /// <summary>A copy of source's values.</summary>
        public Material(Material source)
        {
            if (source == null) return;
            color = source.color;
            name = source.name;
        }
    }

    /// <summary>Draws nothing; its bounds are a unit cube scaled and placed by its transform.</summary>
    public class Renderer : Component
    {
        Material shared;
        [NonSerialized] Material instance;

        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);

        public Material sharedMaterial
        {
            get => shared;
            set => shared = value;
        }

        /// <summary>The renderer's own copy of the shared material, made on the first read.</summary>
        public Material material
        {
            get
            {
                if (instance == null || shared != instance)
                {
                    instance = new Material(shared);
                    instance.name = (shared == null ? "Default-Material" : shared.name) + " (Instance)";
                    shared = instance;
                }
                return instance;
            }
            set
            {
                shared = value;
                instance = value;
            }
        }
    }

    public enum AnimatorUpdateMode
    {
        UnscaledTime
    }

    /// <summary>Plays nothing; a store of parameters.</summary>
    public class Animator : Behaviour
    {
        [NonSerialized] readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        [NonSerialized] readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        [NonSerialized] readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public AnimatorUpdateMode updateMode;

        public void SetTrigger(string name)
        {
            bools[name] = true;
        }

        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0f;
        public void SetInteger(string name, int value) { ints[name] = value; }
        public int GetInteger(string name) => ints.TryGetValue(name, out var v) ? v : 0;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
    }

    /// <summary>Plays nothing; keeps the play state.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        [NonSerialized] bool playing;

        public bool isPlaying => playing;

        public void Pause()
        {
            playing = false;
        }

        /// <summary>Plays the clip from its start.</summary>
        public void Play()
        {
            playing = clip != null;
        }

        public void PlayOneShot(AudioClip clip) { }
    }

    public class AudioClip : Object { }

    public class Texture : Object { }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
        }
    }

    public class Sprite : Object { }

    /// <summary>Renders nothing; targetTexture is only kept.</summary>
    public class Camera : Behaviour
    {
        public RenderTexture targetTexture;
    }
}
