// Stand-in for Unity's camera, rendering, audio, animation and particle components: state is kept, and what a screen or speaker would show prints one tagged line.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                {
                    if (c.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        /// <summary>Perspective projection from the camera's pose: pixels from the bottom left, z the depth.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = Mathf.Sin(fieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(fieldOfView * 0.5f * Mathf.Deg2Rad) * local.z;
            float halfWidth = halfHeight * Screen.width / Screen.height;
            return new Vector3(
                (local.x / halfWidth + 1) * Screen.width / 2f,
                (local.y / halfHeight + 1) * Screen.height / 2f,
                local.z);
        }
    }

    public class Texture : Object
    {
        /// <summary>Not Unity API: a blank placeholder texture.</summary>
        public Texture(string name)
        {
            this.name = name;
        }
    }

    public sealed class Sprite : Object
    {
        /// <summary>Not Unity API: a blank placeholder sprite.</summary>
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Vector2 mainTextureOffset;

        /// <summary>Not Unity API: a blank placeholder material.</summary>
        public Material(string name)
        {
            this.name = name;
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTexture = source.mainTexture;
            mainTextureOffset = source.mainTextureOffset;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        [SerializeField] Material m_SharedMaterial;
        Material instance;

        public Material sharedMaterial
        {
            get => instance ?? m_SharedMaterial;
            set
            {
                m_SharedMaterial = value;
                instance = null;
            }
        }

        /// <summary>The first read gives this renderer its own copy of the shared material.</summary>
        public Material material
        {
            get
            {
                if (instance == null && m_SharedMaterial != null)
                {
                    instance = new Material(m_SharedMaterial) { name = m_SharedMaterial.name + " (Instance)" };
                }
                return instance;
            }
            set => instance = value;
        }
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    public sealed class Light : Behaviour
    {
        public float intensity = 1f;
    }

    public static class RenderSettings
    {
        public static Color fogColor { get; set; } = Color.gray;
    }

    public sealed class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }

        public bool Play()
        {
            isPlaying = true;
            Console.WriteLine("[anim] play " + name);
            // Always returns true and prints, with no clip to check. Unity's Play returns false
            // when the component has no default clip to play.
            return true;
        }

        public void Stop()
        {
            isPlaying = false;
            Console.WriteLine("[anim] stop " + name);
        }
    }

    public enum ParticleSystemStopAction
    {
        None,
        Disable,
        Destroy,
        Callback
    }

    /// <summary>Plays for its duration; a non-looping system then stops and runs its stop action.</summary>
    public sealed class ParticleSystem : Component, IEngineTick
    {
        public struct MinMaxGradient
        {
            public Color color;
            public MinMaxGradient(Color color) { this.color = color; }
        }

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }

            public MinMaxGradient startColor
            {
                get => system.startColor;
                set => system.startColor = value;
            }

            public bool loop
            {
                get => system.loop;
                set => system.loop = value;
            }

            public float duration
            {
                get => system.duration;
                set => system.duration = value;
            }

            public ParticleSystemStopAction stopAction
            {
                get => system.stopAction;
                set => system.stopAction = value;
            }
        }

        MinMaxGradient startColor = new MinMaxGradient(Color.white);
        bool loop = true;
        float duration = 1f;
        ParticleSystemStopAction stopAction;
        float elapsed;

        public MainModule main => new MainModule(this);
        public bool isPlaying { get; private set; }

        /// <summary>Plays the child systems too.</summary>
        public void Play()
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
            {
                ps.isPlaying = true;
                ps.elapsed = 0;
            }
        }

        /// <summary>
        /// Stops only this system. Unity's Stop stops the child systems as well by default, as Play
        /// does here.
        /// </summary>
        public void Stop() => isPlaying = false;

        void IEngineTick.Tick(float dt)
        {
            if (!isPlaying || loop)
            {
                return;
            }
            elapsed += dt;
            if (elapsed < duration)
            {
                return;
            }
            // Playback ends exactly when duration has elapsed, and only non-looping systems that
            // are playing reach this point. In Unity the stop action waits until the last live
            // particles have died, and it also runs after a manual Stop.
            isPlaying = false;
            switch (stopAction)
            {
                case ParticleSystemStopAction.Callback:
                    SendMessage("OnParticleSystemStopped", null, SendMessageOptions.DontRequireReceiver);
                    break;
                case ParticleSystemStopAction.Disable:
                    gameObject.SetActive(false);
                    break;
                case ParticleSystemStopAction.Destroy:
                    Destroy(gameObject);
                    break;
            }
        }
    }

    public sealed class AudioClip : Object
    {
        internal AudioClip(string name)
        {
            this.name = name;
        }
    }

    public static class Resources
    {
        /// <summary>No sound or art ships: a blank placeholder clip named after the path's last part.</summary>
        public static Object Load(string path) => new AudioClip(Path.GetFileName(path));
    }

    /// <summary>Prints what it would play: `[audio] ...` with the clip's name and volume.</summary>
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        float m_Volume = 1f;

        public float volume
        {
            get => m_Volume;
            set => m_Volume = Mathf.Clamp01(value);
        }

        public bool isPlaying { get; private set; }

        static string Describe(AudioClip clip, float volume) =>
            (clip != null ? clip.name : "(no clip)") + " volume " + volume.ToString("0.##", CultureInfo.InvariantCulture);

        public void Play()
        {
            isPlaying = true;
            Console.WriteLine("[audio] play " + Describe(clip, volume) + (loop ? " loop" : ""));
        }

        public void PlayOneShot(AudioClip oneShot) => Console.WriteLine("[audio] " + Describe(oneShot, volume));

        public void Pause()
        {
            isPlaying = false;
            Console.WriteLine("[audio] pause " + Describe(clip, volume));
        }

        public void UnPause()
        {
            isPlaying = true;
            Console.WriteLine("[audio] unpause " + Describe(clip, volume));
        }

        public void Stop()
        {
            isPlaying = false;
            Console.WriteLine("[audio] stop " + Describe(clip, volume));
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) =>
            Console.WriteLine("[audio] " + Describe(clip, 1f) + " at " + position);
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }
}
