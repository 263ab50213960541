// Stand-in for the game engine (UnityEngine), not the engine: rendering, audio, animation, camera
// and physics state with plain geometry (an orthographic camera looking along +z, one world unit a
// screen point, each enabled collider a box at its object's position and scale), so that a touch
// on a shown model hits it. Nothing is drawn.
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public void Set(float newX, float newY) { x = newX; y = newY; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 up { get { return new Vector3(0, 1, 0); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public override string ToString() { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", x, y, z); }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public class Texture : Object { }

    public class Texture2D : Texture { }

    public class Material
    {
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureScale { get; set; } = new Vector2(1, 1);
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; } = new Material();
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        /// <summary>
        /// playOnAwake is only stored here: nothing starts the clip when the component wakes,
        /// unlike Unity, which plays it on awake.
        /// </summary>
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = clip != null; }
        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; }
    }

    public class Animation : Behaviour
    {
        // The stand-in's record of the clip last played.
        public string playing { get; private set; }
        /// <summary>
        /// Any name is accepted and true returned here, whereas Unity returns false for a clip the
        /// Animation does not have.
        /// </summary>
        public bool Play(string animation) { playing = animation; return true; }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Transform transform { get; internal set; }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Any enabled camera is taken here, whatever its tag, whereas Unity returns the first
        /// enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get { return Host.objects.SelectMany(g => g.components.OfType<Camera>()).FirstOrDefault(c => c.enabled); }
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(new Vector3(position.x, position.y, transform.position.z), new Vector3(0, 0, 1));
        }
    }

    public static class Physics
    {
        // The nearest enabled collider whose box the ray passes through.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            Collider hit = Host.objects.SelectMany(g => g.components.OfType<Collider>())
                .Where(c => c.enabled && Contains(c.transform, ray.origin))
                .OrderBy(c => c.transform.position.z).FirstOrDefault();
            hitInfo = new RaycastHit { transform = hit?.transform };
            return hit != null;
        }

        static bool Contains(Transform box, Vector3 point)
        {
            Vector3 center = box.position, size = box.lossyScale;
            return System.Math.Abs(point.x - center.x) <= size.x / 2 && System.Math.Abs(point.y - center.y) <= size.y / 2 && center.z >= point.z;
        }
    }
}
