// Part of the plain stand-in of the Unity engine (not Unity's code): cameras, 2D renderers, particles,
// 2D physics data (no simulation), audio data (no sound) and a state-less Animator.
namespace UnityEngine {
    /// <summary>Orthographic projection over the whole screen (Screen.width x Screen.height).</summary>
    public sealed class Camera : Behaviour {
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000;
        public Color backgroundColor { get; set; }
        public int cullingMask { get; set; } = -1;

        Vector2 Half { get { return new Vector2(orthographicSize * Screen.width / Screen.height, orthographicSize); } }

        /// <summary>
        /// The orthographic flag is never read: both conversions always use the orthographic
        /// mapping over the whole screen, whereas Unity projects in perspective when orthographic
        /// is false.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) {
            Vector2 h = Half;
            return transform.position + transform.rotation * new Vector3((position.x / Screen.width * 2 - 1) * h.x, (position.y / Screen.height * 2 - 1) * h.y, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position) {
            Vector2 h = Half;
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3((v.x / h.x + 1) / 2 * Screen.width, (v.y / h.y + 1) / 2 * Screen.height, v.z);
        }
    }

    public class Renderer : Component {
        public bool enabled { get; set; } = true;
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public sealed class SpriteRenderer : Renderer {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public Vector2 size { get; set; } = Vector2.one;

        /// <summary>Centred on the position, size times the world scale.</summary>
        public override Bounds bounds { get { return new Bounds(transform.position, Vector3.Scale(size, transform.lossyScale)); } }
    }

    public sealed class TrailRenderer : Renderer {
        public Color startColor { get; set; } = Color.white;
    }

    public sealed class ParticleSystem : Component {
        Color color = Color.white;

        public MainModule main { get { return new MainModule(this); } }

        public struct MainModule {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public Color startColor { get { return ps.color; } set { ps.color = value; } }
        }
    }

    public enum CollisionDetectionMode2D { Discrete, Continuous }

    public sealed class Rigidbody2D : Component {
        public Vector2 velocity { get; set; }
        public float mass { get; set; } = 1;
        public float gravityScale { get; set; } = 1;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool simulated { get; set; } = true;
        public CollisionDetectionMode2D collisionDetectionMode { get; set; }

        /// <summary>The velocity change one physics step would give (no simulation moves the body).</summary>
        public void AddForce(Vector2 force) { velocity += force * (Time.fixedDeltaTime / mass); }
    }

    public class Collider2D : Behaviour {
        public bool isTrigger { get; set; }
    }

    public sealed class CircleCollider2D : Collider2D {
        public float radius { get; set; } = 0.5f;
    }

    public sealed class BoxCollider2D : Collider2D {
        public Vector2 size { get; set; } = Vector2.one;
    }

    public struct ContactPoint2D {
        public Vector2 point { get; internal set; }
    }

    /// <summary>Made by Player.Collide: the other object, its collider and one contact.</summary>
    public sealed class Collision2D {
        internal Collision2D(GameObject other, Collider2D collider, Vector2 contact) {
            gameObject = other;
            this.collider = collider;
            contacts = new[] { new ContactPoint2D { point = contact } };
        }

        public GameObject gameObject { get; }
        public Collider2D collider { get; }
        public Transform transform { get { return gameObject.transform; } }
        public ContactPoint2D[] contacts { get; }
    }

    public static class Physics2D {
        /// <summary>
        /// Does nothing in this stub; in Unity it makes the physics engine skip contacts between
        /// the two layers.
        /// </summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore) { }
    }

    public sealed class AudioClip : Object {
        public float length { get; internal set; }
    }

    /// <summary>Keeps its clip, volume, loop and play state; no sound is made.</summary>
    public sealed class AudioSource : Behaviour {
        bool paused;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; paused = false; }
        public void Stop() { isPlaying = paused = false; }
        public void Pause() { paused = isPlaying; isPlaying = false; }
        public void UnPause() { isPlaying |= paused; paused = false; }
    }

    public class RuntimeAnimatorController : Object { }

    public struct AnimatorStateInfo {
        public float normalizedTime { get { return 0; } }
        public bool IsName(string name) { return false; }
    }

    /// <summary>No state machine: it has no states and is never in a transition.</summary>
    public sealed class Animator : Behaviour {
        public bool logWarnings { get; set; }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public bool isInitialized { get { return runtimeAnimatorController != null; } }
        public float speed { get; set; } = 1;

        public static int StringToHash(string name) {
            int h = 0;
            foreach (char c in name) h = h * 31 + c;
            return h;
        }

        public bool HasState(int layerIndex, int stateID) { return false; }
        /// <summary>
        /// An empty body in this stub; Unity sets the named trigger parameter of the controller.
        /// </summary>
        public void SetTrigger(string name) { }
        public bool IsInTransition(int layerIndex) { return false; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return default(AnimatorStateInfo); }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return default(AnimatorStateInfo); }
    }
}
