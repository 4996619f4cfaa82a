// Stand-in for Unity's engine, written for this project: input, time, screen, application, log,
// scenes, camera, audio, animator, particles, sprites and materials.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's input, time, log, scene, camera, audio and animator classes with fixed,
    /// predictable behaviour, so tests can step frames and read the state back.
    /// </summary>
    public enum KeyCode
    {
        None, Space, Escape, Return, Tab,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    // Keys and the mouse button Fire1 are held by name; ...Down and ...Up are true on the frame
    // after the change.
    public static class Input
    {
        internal static HashSet<string> held = new HashSet<string>();
        static HashSet<string> _before = new HashSet<string>();
        static HashSet<string> _down = new HashSet<string>();
        static HashSet<string> _up = new HashSet<string>();

        public static Vector3 mousePosition { get; set; }

        public static bool GetKey(KeyCode key) { return held.Contains(key.ToString()); }
        public static bool GetKeyDown(KeyCode key) { return _down.Contains(key.ToString()); }
        public static bool GetKeyUp(KeyCode key) { return _up.Contains(key.ToString()); }
        public static bool GetButton(string buttonName) { return held.Contains(buttonName); }
        public static bool GetButtonDown(string buttonName) { return _down.Contains(buttonName); }
        public static bool GetButtonUp(string buttonName) { return _up.Contains(buttonName); }

        public static float GetAxisRaw(string axisName)
        {
            // Only W, A, S and D feed these axes, while Unity's default axes also read the arrow
            // keys.
            if (axisName == "Horizontal") return (GetKey(KeyCode.D) ? 1 : 0) - (GetKey(KeyCode.A) ? 1 : 0);
            if (axisName == "Vertical") return (GetKey(KeyCode.W) ? 1 : 0) - (GetKey(KeyCode.S) ? 1 : 0);
            throw new ArgumentException("Input Axis " + axisName + " is not setup.");
        }

        /// <summary>
        /// Returns the raw -1, 0 or 1 in this stub, unlike Unity, which smooths GetAxis toward its
        /// target over time.
        /// </summary>
        public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }

        public static bool IsName(string name) { return name == "Fire1" || Enum.TryParse(name, out KeyCode _) && name != "None"; }

        internal static void BeginFrame()
        {
            _down = new HashSet<string>(held);
            _down.ExceptWith(_before);
            _up = new HashSet<string>(_before);
            _up.ExceptWith(held);
        }

        internal static void EndFrame() { _before = new HashSet<string>(held); }

        internal static void Reset()
        {
            held.Clear();
            _before.Clear();
            _down.Clear();
            _up.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public static class Time
    {
        public const float frameLength = 0.02f;

        public static float timeScale { get; set; } = 1f;
        /// <summary>
        /// A fixed 0.02 s step scaled by timeScale, unlike Unity, which measures the real length of
        /// each frame.
        /// </summary>
        public static float deltaTime { get { return frameLength * timeScale; } }
        public static float unscaledDeltaTime { get { return frameLength; } }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
    }

    public static class Screen
    {
        public static bool fullScreen { get; set; } = true;
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>
        /// Only raises a flag here, where Unity closes the running player.
        /// </summary>
        public static void Quit() { StandIn.quitRequested = true; }

        internal static void Report(string condition, string stackTrace, LogType type)
        {
            Console.Error.WriteLine(type == LogType.Exception ? condition + "\n" + stackTrace : condition);
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }

        internal static void ClearListeners() { logMessageReceived = null; }
    }

    public static class Debug
    {
        public static void Log(object message) { Application.Report(message == null ? "Null" : message.ToString(), "", LogType.Log); }
        /// <summary>
        /// Draws nothing in this stub, unlike Unity, which draws the ray or line in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
    }

    public class Camera : Behaviour
    {
        // The screen is a top-down view, one pixel a world unit: screen (x, y) looks straight
        // down at world (x, 0, y).
        public Ray ScreenPointToRay(Vector3 pos) { return new Ray(new Vector3(pos.x, 100f, pos.y), Vector3.down); }
    }

    public class AudioClip : Object
    {
        public float length { get; }

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class AudioSource : Behaviour
    {
        float _startedAt;
        bool _playing;

        public AudioClip clip { get; set; }
        public bool mute { get; set; }
        public bool isPlaying { get { return _playing && clip != null && Time.unscaledTime - _startedAt < clip.length; } }

        public void Play()
        {
            _playing = true;
            _startedAt = Time.unscaledTime;
        }

        public void Stop() { _playing = false; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class Material : Object
    {
        internal readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        internal Material() { name = "Default UI Material"; }

        public Material(Material source)
        {
            name = source.name;
            foreach (var pair in source.ints) ints[pair.Key] = pair.Value;
        }

        public void SetInt(string name, int value) { ints[name] = value; }
        public int GetInt(string name) { return ints.TryGetValue(name, out int value) ? value : 0; }
    }

    // A trigger may be given a clip: SetTrigger starts it unless it is playing, and as its time
    // passes a key, the key's value is written into the named public field of the MonoBehaviour
    // on this object that has it.
    public class Animator : Behaviour
    {
        class Clip
        {
            public float length;
            public (float time, string field, object value)[] keys;
        }

        Dictionary<string, int> _integers = new Dictionary<string, int>();
        HashSet<string> _triggers = new HashSet<string>();
        Dictionary<string, Clip> _clips = new Dictionary<string, Clip>();
        Clip _playing;
        float _time;

        public void AddClip(string trigger, float length, params (float time, string field, object value)[] keys)
        {
            _clips[trigger] = new Clip { length = length, keys = keys };
        }

        public void SetInteger(string name, int value) { _integers[name] = value; }
        public int GetInteger(string name) { return _integers.TryGetValue(name, out int value) ? value : 0; }
        public IEnumerable<KeyValuePair<string, int>> integers { get { return _integers; } }

        public void SetTrigger(string name)
        {
            _triggers.Add(name);
            if (_playing == null && _clips.TryGetValue(name, out Clip clip))
            {
                _playing = clip;
                _time = -1f;
            }
        }

        public void ResetTrigger(string name) { _triggers.Remove(name); }

        internal void Advance(float deltaTime)
        {
            if (_playing == null) return;
            float before = _time;
            _time = Math.Max(_time, 0f) + deltaTime;
            foreach (var key in _playing.keys)
                if (key.time > before && key.time <= _time) Write(key.field, key.value);
            if (_time >= _playing.length) _playing = null;
        }

        void Write(string field, object value)
        {
            foreach (Component c in gameObject.components)
            {
                FieldInfo info = c is MonoBehaviour ? c.GetType().GetField(field, BindingFlags.Public | BindingFlags.Instance) : null;
                if (info != null)
                {
                    info.SetValue(c, value);
                    return;
                }
            }
        }

        internal override void OnCloned()
        {
            _integers = new Dictionary<string, int>(_integers);
            _triggers = new HashSet<string>(_triggers);
            _playing = null;
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum CompareFunction { Disabled = 0, Never = 1, Less = 2, Equal = 3, LessEqual = 4, Greater = 5, NotEqual = 6, GreaterEqual = 7, Always = 8 }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { buildIndex = StandIn.activeScene }; }

        // Runs at the end of the frame, as in Unity.
        public static void LoadScene(int sceneBuildIndex) { StandIn.pendingScene = sceneBuildIndex; }
    }
}
