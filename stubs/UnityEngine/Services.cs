// Stand-in for the rest of the Unity engine's API the scripts call (UnityEngine): time, input set by
// the host, screen, application and scene loading, resources, saved preferences, logging, GUI
// labels, an offline WWW, the animator and legacy animation, and plain asset types.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public enum KeyCode { None = 0, Escape = 27 }

    // What is pressed is set by the host: a press lasts one frame, a hold until it is let go.
    public static class Input
    {
        private static readonly HashSet<string> buttonsDown = new HashSet<string>();
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static readonly HashSet<string> oneFrameAxes = new HashSet<string>();
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static readonly bool[] mouseHeld = new bool[3], mouseDown = new bool[3];
        private static Touch[] touches = new Touch[0];

        public static Vector3 mousePosition { get; set; }
        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static bool GetButtonDown(string buttonName) { return buttonsDown.Contains(buttonName); }
        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }
        /// <summary>
        /// This returns the same value as GetAxis; in Unity only GetAxis is smoothed.
        /// </summary>
        public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetMouseButton(int button) { return mouseHeld[button]; }
        public static bool GetMouseButtonDown(int button) { return mouseDown[button]; }

        public static void PressButton(string buttonName) { buttonsDown.Add(buttonName); }
        public static void PressKey(KeyCode key) { keysDown.Add(key); }
        public static void SetAxis(string axisName, float value, bool held)
        {
            axes[axisName] = value;
            if (held) oneFrameAxes.Remove(axisName);
            else oneFrameAxes.Add(axisName);
        }
        /// <summary>
        /// Only the left button (0) is ever set here, so buttons 1 and 2 always read as up.
        /// </summary>
        public static void SetMouse(Vector3 position, bool held)
        {
            mouseDown[0] = held && !mouseHeld[0];
            mouseHeld[0] = held;
            mousePosition = position;
        }
        public static void SetTouches(params Touch[] current) { touches = current; }

        internal static void EndFrame()
        {
            buttonsDown.Clear();
            keysDown.Clear();
            foreach (string a in oneFrameAxes) axes.Remove(a);
            oneFrameAxes.Clear();
            Array.Clear(mouseDown, 0, mouseDown.Length);
        }

        internal static void Clear()
        {
            EndFrame();
            axes.Clear();
            Array.Clear(mouseHeld, 0, mouseHeld.Length);
            touches = new Touch[0];
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    public enum RuntimePlatform { Android = 11 }

    public static class Application
    {
        /// <summary>
        /// This is always Android, whatever machine runs the code.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static void LoadLevel(string levelName) { Engine.RequestScene(levelName); }
        public static bool CanStreamedLevelBeLoaded(string levelName) { return Engine.HasScene(levelName); }
        public static void OpenURL(string url) { Engine.Log("url " + url); }
        /// <summary>
        /// This logs and raises a flag for the host instead of closing the application.
        /// </summary>
        public static void Quit()
        {
            Engine.Log("quit");
            Engine.QuitRequested = true;
        }
    }

    public static class Resources
    {
        public static Object Load(string path) { return Engine.resources.TryGetValue(path, out Object o) ? o : null; }
    }

    // Kept in one file whose path the host sets.
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;
        private static string path;

        public static string FilePath
        {
            get { return path; }
            set { path = value; values = null; }
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = path != null && File.Exists(path)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteAll() { Values.Clear(); }
        public static int GetInt(string key, int defaultValue) { return HasKey(key) ? int.Parse(Values[key], CultureInfo.InvariantCulture) : defaultValue; }
        public static float GetFloat(string key, float defaultValue) { return HasKey(key) ? float.Parse(Values[key], CultureInfo.InvariantCulture) : defaultValue; }
        public static string GetString(string key, string defaultValue) { return HasKey(key) ? Values[key] : defaultValue; }
        public static void SetInt(string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }
        public static void SetFloat(string key, float value) { Values[key] = value.ToString("R", CultureInfo.InvariantCulture); }
        public static void SetString(string key, string value) { Values[key] = value; }

        /// <summary>
        /// With no path set, values live only in memory and Save writes nothing. Setting FilePath
        /// drops unsaved values and reloads from the new file.
        /// </summary>
        public static void Save()
        {
            if (path != null) File.WriteAllText(path, JsonSerializer.Serialize(Values));
        }
    }

    public static class QualitySettings
    {
        private static int level = 2;
        public static string[] names { get { return new[] { "Low", "Medium", "High" }; } }
        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index) { level = index; }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Log("debug " + message); }
    }

    public enum TextAnchor { MiddleLeft }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
    }

    public class GUISkin
    {
        public GUIStyle label = new GUIStyle();
    }

    // Labels are kept as text for the screen.
    public static class GUI
    {
        public static Color color = Color.white;
        public static GUISkin skin = new GUISkin();
        /// <summary>
        /// Only the text is kept, and position, color and skin have no effect, unlike Unity, which
        /// draws the label.
        /// </summary>
        public static void Label(Rect position, string text) { Engine.guiLabels.Add(text); }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // These machines have no network: every request ends with an error.
    public class WWW
    {
        public readonly string url;
        public string error { get; private set; }
        public Dictionary<string, string> responseHeaders { get; private set; }

        public WWW(string url)
        {
            this.url = url;
            error = "no network";
            responseHeaders = new Dictionary<string, string>();
        }
    }

    public struct AnimatorStateInfo
    {
        public int nameHash;
    }

    // Keeps its parameters and the state each layer was told to play.
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        private readonly Dictionary<int, int> states = new Dictionary<int, int>();
        public float speed = 1f;

        public static int StringToHash(string name)
        {
            unchecked
            {
                int hash = (int)2166136261;
                foreach (char c in name) hash = (hash ^ c) * 16777619;
                return hash;
            }
        }

        /// <summary>
        /// A trigger stays set until it is overwritten, where Unity's animator resets it once a
        /// transition uses it. No state machine runs, so GetCurrentAnimatorStateInfo only reports
        /// what Play set, or 0.
        /// </summary>
        public void SetTrigger(string name) { parameters[name] = true; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void Play(int stateNameHash, int layer) { states[layer] = stateNameHash; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            return new AnimatorStateInfo { nameHash = states.TryGetValue(layer, out int s) ? s : 0 };
        }

        // A clip event the scene gives: while the float parameter is above zero the clip plays, and
        // its event's message goes to the object once each clip length, as a walk cycle's footsteps.
        private readonly List<(string parameter, float length, string function)> clipEvents = new List<(string, float, string)>();
        private readonly Dictionary<string, float> clipTimes = new Dictionary<string, float>();

        public void AddClipEvent(string floatParameter, float clipLength, string function)
        {
            clipEvents.Add((floatParameter, clipLength, function));
        }

        internal override void EngineUpdate()
        {
            foreach (var clip in clipEvents)
            {
                bool playing = parameters.TryGetValue(clip.parameter, out object value) && (float)value > 0f;
                float time = playing && clipTimes.TryGetValue(clip.function, out float t) ? t + Time.deltaTime * speed : 0f;
                // With clip length 0.5, speed 1 and frames of 0.2 s, time goes 0.2, 0.4, 0.6,
                // which sends the message and keeps 0.1. Dropping the parameter to zero resets
                // time to 0.
                if (time >= clip.length)
                {
                    time -= clip.length;
                    gameObject.SendMessage(clip.function);
                }
                clipTimes[clip.function] = time;
            }
        }
    }

    // Legacy animation: each clip the scene adds has a length and an end event, which is sent to
    // the object when the clip has played, as a clip's animation event is.
    public class Animation : Behaviour
    {
        private readonly Dictionary<string, (float length, string function, string parameter)> clips = new Dictionary<string, (float, string, string)>();
        private string playing;
        private float endTime;

        public void AddClip(string clipName, float length, string endFunction, string endParameter)
        {
            clips[clipName] = (length, endFunction, endParameter);
        }

        public void Play(string clipName)
        {
            if (!clips.ContainsKey(clipName)) return;
            playing = clipName;
            endTime = Time.time + clips[clipName].length;
        }

        public void Stop() { playing = null; }

        internal override void EngineUpdate()
        {
            if (playing == null || Time.time < endTime) return;
            var clip = clips[playing];
            playing = null;
            gameObject.SendMessage(clip.function, clip.parameter);
        }
    }

    public class AudioClip : Object { }

    public class Material : Object { }

    public class SkinnedMeshRenderer : Component
    {
        public Material material;
    }

    public class Light : Behaviour { }

    public class Terrain : Component
    {
        /// <summary>
        /// No terrain is ever found and heights are always 0, unlike Unity, which returns the
        /// active terrain and its sampled height.
        /// </summary>
        public static Terrain activeTerrain { get { return null; } }
        public float SampleHeight(Vector3 worldPosition) { return 0f; }
    }
}
