// Stand-in for the Unity engine (not Unity's code): simulated time, input fed by the host,
// preferences kept in a file, logging, the application, scenes, events, analytics lines and the
// attributes the game's scripts carry.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// Simulated clock: each frame lasts 1/60 s of real time, scaled by timeScale for game time.
    /// </summary>
    public static class Time
    {
        internal static double timeValue;
        internal static double realtimeValue;
        private static float frameDelta;
        private static int fixedSteps;
        private static bool inFixedStep;

        public static float timeScale { get; set; } = 1;

        public static float deltaTime
        {
            get { return inFixedStep ? fixedDeltaTime : frameDelta; }
        }

        /// <summary>
        /// The frame's real length, whatever timeScale is.
        /// </summary>
        public static float unscaledDeltaTime
        {
            get { return EngineHost.FrameTime; }
        }

        public static float fixedDeltaTime
        {
            // Fixed at 0.02 with no setter, unlike Unity, where scripts may set fixedDeltaTime.
            get { return 0.02f; }
        }

        public static float time
        {
            get { return (float)timeValue; }
        }

        public static float fixedTime
        {
            get { return fixedSteps * fixedDeltaTime; }
        }

        public static float realtimeSinceStartup
        {
            get { return (float)realtimeValue; }
        }

        internal static void Reset()
        {
            timeValue = realtimeValue = 0;
            frameDelta = 0;
            fixedSteps = 0;
            inFixedStep = false;
            timeScale = 1;
        }

        internal static void BeginFrame()
        {
            frameDelta = EngineHost.FrameTime * timeScale;
            timeValue += frameDelta;
            realtimeValue += EngineHost.FrameTime;
        }

        internal static bool NextFixedStep()
        {
            if ((fixedSteps + 1) * (double)fixedDeltaTime > timeValue + 1e-9) return false;
            fixedSteps++;
            inFixedStep = true;
            return true;
        }

        internal static void EndFixedStep()
        {
            inFixedStep = false;
        }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    /// <summary>
    /// Holds only these three values, unlike Unity's Touch, which also gives fingerId, tapCount and
    /// deltaTime.
    /// </summary>
    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    /// <summary>
    /// Only these keys exist and their numbers run from 0 to 3, unlike Unity's KeyCode, where
    /// Escape is 27 and Alpha1 and Alpha2 are 49 and 50, so casting a key to int gives other values
    /// here.
    /// </summary>
    public enum KeyCode
    {
        None,
        Escape,
        Alpha1,
        Alpha2
    }

    /// <summary>
    /// One finger and the keys, as the host feeds them frame by frame; the finger also moves the
    /// mouse, as on a phone.
    /// </summary>
    public static class Input
    {
        private static readonly Queue<(TouchPhase phase, Vector2 position)> fingerEvents = new Queue<(TouchPhase, Vector2)>();
        private static readonly Queue<KeyCode> keyEvents = new Queue<KeyCode>();
        private static Touch[] currentTouches = new Touch[0];
        private static bool fingerDown;
        private static Vector2 fingerPosition;
        private static KeyCode keyDown;
        private static KeyCode keyUp;

        public static Touch[] touches
        {
            get { return currentTouches; }
        }

        public static Vector3 mousePosition
        {
            get { return fingerPosition; }
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && currentTouches.Length > 0 && currentTouches[0].phase == TouchPhase.Began;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && currentTouches.Length > 0 && currentTouches[0].phase == TouchPhase.Ended;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return key != KeyCode.None && keyDown == key;
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return key != KeyCode.None && keyUp == key;
        }

        internal static void Reset()
        {
            fingerEvents.Clear();
            keyEvents.Clear();
            currentTouches = new Touch[0];
            fingerDown = false;
            fingerPosition = Vector2.zero;
            keyDown = keyUp = KeyCode.None;
        }

        internal static void Queue(TouchPhase phase, Vector2 position)
        {
            fingerEvents.Enqueue((phase, position));
        }

        internal static void QueueKey(KeyCode key)
        {
            keyEvents.Enqueue(key);
        }

        /// <summary>
        /// Takes one queued finger event and one queued key a frame; a key pressed in one frame is
        /// released in the next.
        /// </summary>
        internal static void BeginFrame()
        {
            keyUp = keyDown;
            keyDown = keyUp == KeyCode.None && keyEvents.Count > 0 ? keyEvents.Dequeue() : KeyCode.None;

            if (currentTouches.Length > 0 && currentTouches[0].phase == TouchPhase.Ended) fingerDown = false;
            if (fingerEvents.Count > 0)
            {
                (TouchPhase phase, Vector2 position) = fingerEvents.Dequeue();
                if (phase == TouchPhase.Ended) position = fingerPosition;
                if (phase != TouchPhase.Began && !fingerDown)
                {
                    currentTouches = new Touch[0];
                    return;
                }
                Vector2 delta = phase == TouchPhase.Moved ? position - fingerPosition : Vector2.zero;
                fingerDown = true;
                fingerPosition = position;
                currentTouches = new[] { new Touch { position = position, deltaPosition = delta, phase = phase } };
            }
            else
            {
                currentTouches = fingerDown
                    ? new[] { new Touch { position = fingerPosition, phase = TouchPhase.Stationary } }
                    : new Touch[0];
            }
        }
    }

    /// <summary>
    /// Values kept in memory and written as JSON to the file the host names.
    /// </summary>
    public static class PlayerPrefs
    {
        /// <summary>
        /// Only ints and strings are kept; there is no GetFloat, SetFloat, DeleteKey or DeleteAll
        /// as in Unity.
        /// </summary>
        private static Dictionary<string, int> ints = new Dictionary<string, int>();
        private static Dictionary<string, string> strings = new Dictionary<string, string>();
        private static string filePath;

        private class Stored
        {
            public Dictionary<string, int> Ints { get; set; }
            public Dictionary<string, string> Strings { get; set; }
        }

        internal static void Reset()
        {
            ints = new Dictionary<string, int>();
            strings = new Dictionary<string, string>();
            filePath = null;
        }

        internal static void Load(string path)
        {
            filePath = path;
            if (!File.Exists(path)) return;
            Stored stored = JsonSerializer.Deserialize<Stored>(File.ReadAllText(path));
            ints = stored.Ints ?? new Dictionary<string, int>();
            strings = stored.Strings ?? new Dictionary<string, string>();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return ints.TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            strings.Remove(key);
            ints[key] = value;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return strings.TryGetValue(key, out string value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            ints.Remove(key);
            strings[key] = value;
        }

        public static bool HasKey(string key)
        {
            return ints.ContainsKey(key) || strings.ContainsKey(key);
        }

        public static void Save()
        {
            if (filePath == null) return;
            File.WriteAllText(filePath, JsonSerializer.Serialize(new Stored { Ints = ints, Strings = strings }));
        }
    }

    /// <summary>
    /// Lines go to standard output.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Out.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Out.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Out.WriteLine("Error: " + message);
        }
    }

    public enum SystemLanguage
    {
        Belarusian,
        English,
        Russian,
        Ukrainian
    }

    public static class Application
    {
        /// <summary>
        /// The working directory, unlike Unity, which gives a per-application folder chosen by the
        /// platform.
        /// </summary>
        public static string persistentDataPath { get; internal set; } = Environment.CurrentDirectory;

        /// <summary>
        /// Russian when the environment's language is Russian, else English.
        /// </summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                string language = new[] { "LANGUAGE", "LC_ALL", "LC_MESSAGES", "LANG" }
                    .Select(Environment.GetEnvironmentVariable)
                    .FirstOrDefault(value => !string.IsNullOrEmpty(value)) ?? "";
                return language.StartsWith("ru") ? SystemLanguage.Russian : SystemLanguage.English;
            }
        }

        public static void OpenURL(string url)
        {
            // Only logs the address, unlike Unity, which opens it in the default browser.
            Debug.Log("open URL " + url);
        }
    }

    /// <summary>
    /// Editor drawing; nothing is drawn.
    /// </summary>
    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawRay(Vector3 from, Vector3 direction)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    /// <summary>
    /// Takes one type, unlike Unity's RequireComponent, which also has constructors taking two or
    /// three types.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type requiredType;

        public RequireComponent(Type requiredComponent)
        {
            requiredType = requiredComponent;
        }
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName)
        {
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>
    /// A call wired in the editor: kept with the event and copied, target remapped, when the object
    /// is cloned.
    /// </summary>
    [Serializable]
    internal class PersistentCall
    {
        public Object target;
        public string methodName;
    }

    /// <summary>
    /// Listeners added at run time stay with this instance; a clone gets only the persistent calls.
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] internal List<PersistentCall> persistentCalls = new List<PersistentCall>();
        private readonly List<Delegate> calls = new List<Delegate>();

        protected void Add(Delegate call)
        {
            calls.Add(call);
        }

        protected void Remove(Delegate call)
        {
            calls.Remove(call);
        }

        /// <summary>
        /// Calls a snapshot, so a listener may remove itself while invoked.
        /// </summary>
        protected void InvokeAll(params object[] args)
        {
            // Persistent calls are found by name among public parameterless methods and called
            // with no argument, unlike Unity, where a persistent call may pass a fixed value or
            // the event's own argument.
            foreach (PersistentCall call in persistentCalls.ToList())
            {
                if (call.target != null)
                    call.target.GetType().GetMethod(call.methodName, Type.EmptyTypes).Invoke(call.target, null);
            }
            foreach (Delegate call in calls.ToList())
                call.DynamicInvoke(args);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        public void Invoke() { InvokeAll(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }
        public void Invoke(T0 arg0) { InvokeAll(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { Remove(call); }
        public void Invoke(T0 arg0, T1 arg1) { InvokeAll(arg0, arg1); }
    }
}

namespace UnityEditor.Events
{
    using UnityEngine.Events;

    /// <summary>
    /// What the editor does when a button is wired in a prefab: the call is stored with the event.
    /// </summary>
    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEventBase unityEvent, UnityAction call)
        {
            unityEvent.persistentCalls.Add(new PersistentCall { target = (UnityEngine.Object)call.Target, methodName = call.Method.Name });
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    /// <summary>
    /// A load destroys the current scene's objects but those kept with DontDestroyOnLoad, builds the
    /// scene the host registered for the index at the end of the frame, then raises sceneLoaded.
    /// </summary>
    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static void Reset()
        {
            sceneLoaded = null;
        }

        internal static void RaiseSceneLoaded(int buildIndex)
        {
            // Always reports Single, since this stub has no additive loading: LoadScene and
            // LoadSceneAsync take no mode, unlike Unity's overloads that take a LoadSceneMode.
            sceneLoaded?.Invoke(new Scene { buildIndex = buildIndex }, LoadSceneMode.Single);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.RequestLoad(sceneBuildIndex);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            return Engine.RequestLoad(sceneBuildIndex);
        }
    }
}

namespace UnityEngine.Analytics
{
    /// <summary>
    /// Each event is printed as a line: "Analytics: name key=value, ...".
    /// </summary>
    public static class Analytics
    {
        public static void SetUserId(string userId)
        {
            Debug.Log("Analytics: user " + userId);
        }

        /// <summary>
        /// Returns nothing, unlike Unity's CustomEvent, which returns an AnalyticsResult.
        /// </summary>
        public static void CustomEvent(string customEventName)
        {
            Debug.Log("Analytics: " + customEventName);
        }

        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Debug.Log("Analytics: " + customEventName + " " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)));
        }
    }
}
