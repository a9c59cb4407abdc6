// A stand-in for Unity's engine services, not Unity: only the members that src/ and the start call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public enum KeyCode { W, A, S, D, Q, R, Space, LeftShift, Alpha1, Alpha2, Alpha3, Mouse0 }

    public static class Input
    {
        private static HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }
        public static bool anyKeyDown { get { return down.Count > 0; } }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        /// <summary>
        /// Any button other than 0 gives false in this stub, unlike Unity, which reports the right
        /// and middle buttons as 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && down.Contains(KeyCode.Mouse0); }

        // Fed by the start: what the player holds from the next frame on, each key a new press.
        public static void Press(IEnumerable<KeyCode> keys, Vector3 cursor)
        {
            held = new HashSet<KeyCode>(keys);
            down = new HashSet<KeyCode>(held);
            mousePosition = cursor;
        }

        // A key is down only on the first frame it is held.
        internal static void EndFrame() { down.Clear(); }
    }

    public static class Application
    {
        public static bool quit { get; internal set; }
        public static void Quit() { quit = true; }
    }

    // Kept in memory for the run.
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) { return prefs.TryGetValue(key, out object v) ? (int)v : defaultValue; }
        public static void SetInt(string key, int value) { prefs[key] = value; }
        public static float GetFloat(string key, float defaultValue = 0) { return prefs.TryGetValue(key, out object v) ? (float)v : defaultValue; }
        public static void SetFloat(string key, float value) { prefs[key] = value; }
        public static void DeleteAll() { prefs.Clear(); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// This returns any Camera here, while Unity returns the first enabled camera tagged
        /// MainCamera.
        /// </summary>
        public static Camera main { get { return FindObjectOfType<Camera>(); } }

        // The camera's position is the screen's origin, and a pixel is a unit.
        public Vector3 ScreenToWorldPoint(Vector3 screen) { return transform.position + screen; }
    }

    public class RuntimeAnimatorController : Object { }

    public class AnimatorOverrideController : RuntimeAnimatorController { }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();
        public float speed = 1;
        public RuntimeAnimatorController runtimeAnimatorController;

        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out bool v) && v; }
        /// <summary>
        /// A trigger stays set here, while Unity clears a trigger once a transition consumes it.
        /// </summary>
        public void SetTrigger(string name) { parameters[name] = true; }
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// Every clip lasts one second here unless the field is changed; in Unity, length is
        /// read-only and comes from the audio data.
        /// </summary>
        public float length = 1;
    }

    public class AudioSource : Behaviour
    {
        private float sourceVolume = 1;
        private float endTime = -1;
        public AudioClip clip;

        public float volume { get { return sourceVolume; } set { sourceVolume = Math.Clamp(value, 0, 1); } }
        public bool isPlaying { get { return clip && Time.time < endTime; } }

        public void Play() { endTime = clip ? Time.time + clip.length : -1; }
        public void Stop() { endTime = -1; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
        public bool flipX;
        public Vector2 size = new Vector2(1, 1);
    }

    public class ParticleSystemRenderer : Renderer { }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        public Vector2 size = new Vector2(1, 1);

        private Vector2 center { get { return (Vector2)transform.position + offset; } }

        internal bool Overlaps(Collider2D other)
        {
            return Math.Abs(center.x - other.center.x) < (size.x + other.size.x) / 2
                && Math.Abs(center.y - other.center.y) < (size.y + other.size.y) / 2;
        }

        internal bool Overlaps(Vector2 point, float radius)
        {
            float dx = Math.Max(Math.Abs(point.x - center.x) - size.x / 2, 0);
            float dy = Math.Max(Math.Abs(point.y - center.y) - size.y / 2, 0);
            return dx * dx + dy * dy <= radius * radius;
        }
    }

    // Its size box stands in for the capsule.
    public class CapsuleCollider2D : Collider2D { }

    public static class Physics2D
    {
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            return Host.Live<Collider2D>().Where(c => c.enabled && c.Overlaps(point, radius)).ToArray();
        }
    }

    public class SerializeField : Attribute { }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class TextAreaAttribute : Attribute
    {
        public TextAreaAttribute(int minLines, int maxLines) { }
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName;
        public string menuName;
    }
}
