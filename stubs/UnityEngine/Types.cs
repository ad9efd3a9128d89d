// Stand-in for the Unity engine's value types, components and services (input, application,
// player prefs, resources, log, time, random, camera and ray casts), as the game's scripts call them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public override string ToString() { return string.Format("({0:0.##}, {1:0.##}, {2:0.##})", x, y, z); }
    }

    // Only carried from one transform to another: nothing here turns.
    public struct Quaternion
    {
        public static Quaternion identity { get { return new Quaternion(); } }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; a = 1; }
        public static Color white { get { return new Color(1, 1, 1); } }
    }

    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }

        public bool Intersects(Bounds o)
        {
            // Edges that only touch do not intersect here, unlike Unity's Intersects, which counts
            // them.
            return Math.Abs(center.x - o.center.x) < (size.x + o.size.x) / 2
                && Math.Abs(center.y - o.center.y) < (size.y + o.size.y) / 2
                && Math.Abs(center.z - o.center.z) < (size.z + o.size.z) / 2;
        }
    }

    public struct Ray { public Vector3 origin; }
    public struct RaycastHit { public Transform transform; }
    public class Collision { public Transform transform; public Collision(Transform t) { transform = t; } }

    public class Material : Object { public Material(string name) { this.name = name; } }
    public class TextAsset : Object { public string text; }

    // Physics is not rebuilt: nothing moves a body by its velocity.
    public class Rigidbody : Component { public Vector3 velocity; }

    public class Collider : Component
    {
        public bool isTrigger;
        public Vector3 size = new Vector3(1, 1, 1);
        public Bounds bounds { get { return new Bounds(transform.position, size); } }
    }

    public class Renderer : Component { public Material material; public bool enabled = true; }
    public class TextMesh : Component { public string text = ""; public Color color = Color.white; }
    public class GUIText : Component { public string text = ""; }
    public class ParticleSystem : Component { }
    public class AudioSource : Component { public void Play() { Engine.Print("sound: " + name); } }

    // Looks straight down on the x-z plane: screen x and y are world x and z.
    public class Camera : Component
    {
        /// <summary>
        /// Gives the first active camera, with no check of the MainCamera tag that Unity uses.
        /// </summary>
        public static Camera main { get { return Engine.Active<Camera>().FirstOrDefault(); } }
        public Ray ScreenPointToRay(Vector3 p) { return new Ray { origin = ScreenToWorldPoint(p) }; }
        public Vector3 WorldToScreenPoint(Vector3 w) { return new Vector3(w.x, w.z, transform.position.y - w.y); }
        public Vector3 ScreenToWorldPoint(Vector3 s) { return new Vector3(s.x, transform.position.y - s.z, s.y); }
    }

    public static class Physics
    {
        // The active collider under the ray's point nearest the camera.
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            Collider best = null;
            foreach (Collider c in Engine.Active<Collider>())
            {
                Bounds b = c.bounds;
                if (Math.Abs(ray.origin.x - b.center.x) <= b.size.x / 2 && Math.Abs(ray.origin.z - b.center.z) <= b.size.z / 2
                    && (best == null || b.center.y + b.size.y / 2 > best.bounds.center.y + best.bounds.size.y / 2)) best = c;
            }
            hit = new RaycastHit { transform = best == null ? null : best.transform };
            return best != null;
        }
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public static float Cos(float f) { return (float)Math.Cos(f); }
        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
        public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
        public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
    }

    public static class Random
    {
        /// <summary>
        /// Seed 1 makes every run draw the same numbers, unlike Unity, which seeds afresh at start.
        /// </summary>
        private static System.Random random = new System.Random(1);
        internal static void Reset() { random = new System.Random(1); }
        public static int Range(int min, int max) { return random.Next(min, max); }
    }

    public static class Time
    {
        public static float time { get { return (float)(Engine.frame * (double)Engine.deltaTime); } }
        public static float deltaTime { get { return Engine.deltaTime; } }
    }

    public enum KeyCode { None, Escape }

    // Set by the start for the frame.
    public static class Input
    {
        public static int touchCount;
        public static Vector3 mousePosition;
        public static KeyCode keyDown, keyUp;
        public static bool mouseUp;
        public static bool GetKeyDown(KeyCode key) { return keyDown == key; }
        public static bool GetKeyUp(KeyCode key) { return keyUp == key; }
        /// <summary>
        /// The button argument is ignored and any touch counts, unlike Unity, which tells buttons
        /// apart.
        /// </summary>
        public static bool GetMouseButton(int button) { return touchCount > 0; }
        public static bool GetMouseButtonUp(int button) { return mouseUp; }
    }

    public enum RuntimePlatform { Android, WindowsEditor }
    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        // At the end of the frame every object not kept is destroyed and the scene is built.
        public static void LoadLevel(string name)
        {
            Engine.Print("scene: load " + name);
            Engine.sceneToLoad = name;
        }

        public static void LoadLevelAsync(string name) { LoadLevel(name); }
        public static void OpenURL(string url) { Engine.Print("url: open " + url); }

        public static void Quit()
        {
            Engine.Print("application: quit");
            Engine.quit = true;
        }
    }

    // Kept in memory for the run.
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static int GetInt(string key, int defaultValue = 0) { return ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { ints[key] = value; }
        public static void DeleteAll() { ints.Clear(); }
    }

    // Reads a file of that name from the Resources folder beside the program.
    public static class Resources
    {
        /// <summary>
        /// The type argument is ignored, so any file found comes back as a TextAsset.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
            string file = Directory.Exists(folder) ? Directory.GetFiles(folder, path + ".*").FirstOrDefault() : null;
            return file == null ? null : new TextAsset { name = path, text = File.ReadAllText(file) };
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Print("log: " + message); }
        public static void LogWarning(object message) { Engine.Print("warning: " + message); }
    }

    // The social platform until another is activated: its local user is never signed in.
    public class SocialPlatform { public LocalUser localUser = new LocalUser(); }

    public class LocalUser
    {
        public bool authenticated;
        public virtual void Authenticate(Action<bool> callback) { callback(authenticated); }
    }

    public static class Social
    {
        public static SocialPlatform Active = new SocialPlatform();
        public static LocalUser localUser { get { return Active.localUser; } }
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour { }
}
