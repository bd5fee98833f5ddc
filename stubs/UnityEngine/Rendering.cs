// Stand-in for the Unity engine (not Unity's code): renderers, particles, sound and the camera keep
// the state the game's scripts set and read; nothing is drawn or played.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TrailRenderer : Renderer
    {
        public float time = 1;
    }

    /// <summary>
    /// Counts as playing from Play for its duration, or until Stop when it loops.
    /// </summary>
    public class ParticleSystem : Component
    {
        [SerializeField] internal float duration = 1;
        [SerializeField] internal bool loop;
        [SerializeField] internal bool emissionEnabled = true;
        private bool playing;
        private float playedAt;

        public struct EmissionModule
        {
            internal ParticleSystem system;

            public bool enabled
            {
                get { return system.emissionEnabled; }
                set { system.emissionEnabled = value; }
            }
        }

        public struct MainModule
        {
            internal ParticleSystem system;

            public float duration
            {
                get { return system.duration; }
                set { system.duration = value; }
            }

            public bool loop
            {
                get { return system.loop; }
                set { system.loop = value; }
            }
        }

        public EmissionModule emission
        {
            get { return new EmissionModule { system = this }; }
        }

        public MainModule main
        {
            get { return new MainModule { system = this }; }
        }

        public bool isPlaying
        {
            get { return playing && (loop || Time.time - playedAt < duration); }
        }

        public void Play()
        {
            playing = true;
            playedAt = Time.time;
        }

        public void Stop()
        {
            playing = false;
        }

        public void Clear()
        {
        }

        public void Simulate(float t)
        {
        }
    }

    /// <summary>
    /// A played clip counts as playing for its length in real time, or until Stop when it loops.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        private bool playing;
        private float playedAt;

        public bool isPlaying
        {
            get { return playing && clip != null && (loop || Time.realtimeSinceStartup - playedAt < clip.length); }
        }

        public void Play()
        {
            playing = true;
            playedAt = Time.realtimeSinceStartup;
        }

        public void Stop()
        {
            playing = false;
        }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }

    /// <summary>
    /// An orthographic camera looking along +z at a 1080 x 1920 pixel screen.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main
        {
            get { return FindObjectOfType<Camera>(); }
        }

        public int pixelWidth
        {
            get { return 1080; }
        }

        public int pixelHeight
        {
            get { return 1920; }
        }

        private float PixelsPerUnit
        {
            get { return pixelHeight / (2 * orthographicSize); }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 local = new Vector3((position.x - pixelWidth / 2f) / PixelsPerUnit, (position.y - pixelHeight / 2f) / PixelsPerUnit, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(local.x * PixelsPerUnit + pixelWidth / 2f, local.y * PixelsPerUnit + pixelHeight / 2f, local.z);
        }
    }
}
