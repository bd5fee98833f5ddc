// Stand-in for the Unity engine (not Unity's code): the player loop that the host drives: object
// lifecycle messages, coroutines, cloning, destroying, scenes and the frame step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> routines = new Stack<IEnumerator>();
        internal object waitingFor;
        internal int yieldFrame;
        internal double resumeAt;
        internal bool done;
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float time)
        {
            seconds = time;
        }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public sealed class WaitUntil : YieldInstruction
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }
    }

    /// <summary>
    /// This stub has only allowSceneActivation, unlike Unity's AsyncOperation, which also reports
    /// isDone and progress and raises a completed event.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        internal int sceneIndex;

        public bool allowSceneActivation { get; set; } = true;
    }

    /// <summary>
    /// What the host calls to play the engine's part: reset, scenes, the frame step, input and the
    /// layer table.
    /// </summary>
    public static class EngineHost
    {
        public const float FrameTime = 1f / 60f;

        /// <summary>
        /// Forgets every object, scene, contact, input, preference and clock reading, and seeds
        /// Random, so each start is repeatable.
        /// </summary>
        public static void Reset(int seed = 1)
        {
            Engine.Reset();
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reset();
            Physics2D.Reset();
            Random.Reset(seed);
            LayerMask.Reset();
            Application.persistentDataPath = Environment.CurrentDirectory;
        }

        public static void RegisterScene(int buildIndex, Action build)
        {
            Engine.sceneBuilders[buildIndex] = build;
        }

        public static void LoadScene(int buildIndex)
        {
            Engine.LoadScene(buildIndex);
        }

        public static void Step()
        {
            Engine.Step();
        }

        public static void Run(float seconds)
        {
            int frames = Mathf.RoundToInt(seconds / FrameTime);
            for (int i = 0; i < frames; i++) Engine.Step();
        }

        public static void SetLayerName(int layer, string name)
        {
            LayerMask.names[layer] = name;
        }

        public static void UsePrefsFile(string path)
        {
            PlayerPrefs.Load(path);
        }

        public static void SetPersistentDataPath(string path)
        {
            Application.persistentDataPath = path;
        }

        public static IEnumerable<GameObject> Roots()
        {
            return Engine.Roots();
        }

        public static void Touch(Vector2 position)
        {
            Input.Queue(TouchPhase.Began, position);
        }

        public static void Move(Vector2 position)
        {
            Input.Queue(TouchPhase.Moved, position);
        }

        public static void Release()
        {
            Input.Queue(TouchPhase.Ended, Vector2.zero);
        }

        public static void PressKey(KeyCode key)
        {
            Input.QueueKey(key);
        }
    }

    internal static class Engine
    {
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static List<GameObject> objects = new List<GameObject>();
        private static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        private static List<Coroutine> coroutines = new List<Coroutine>();
        private static List<Object> toDestroy = new List<Object>();
        internal static Dictionary<int, Action> sceneBuilders = new Dictionary<int, Action>();
        private static AsyncOperation pendingLoad;
        private static bool loading;
        private static int suppressLifecycle;
        internal static int frame;

        internal static void Reset()
        {
            objects = new List<GameObject>();
            behaviours = new List<MonoBehaviour>();
            pendingStart = new List<MonoBehaviour>();
            coroutines = new List<Coroutine>();
            toDestroy = new List<Object>();
            sceneBuilders = new Dictionary<int, Action>();
            pendingLoad = null;
            loading = false;
            suppressLifecycle = 0;
            frame = 0;
            SceneManager.Reset();
        }

        internal static IEnumerable<GameObject> Roots()
        {
            return objects.Where(o => !o.destroyed && o.transform.parent == null).ToList();
        }

        internal static IEnumerable<Collider2D> ActiveColliders()
        {
            List<Collider2D> result = new List<Collider2D>();
            foreach (GameObject root in Roots())
                result.AddRange(root.GetComponentsInChildren<Collider2D>().Where(c => c.enabled));
            return result;
        }

        internal static void Register(GameObject go)
        {
            go.createdWhileLoading = loading;
            objects.Add(go);
        }

        // Messages

        private static MethodInfo FindMessage(Type type, string message, int parameters)
        {
            if (methods.TryGetValue((type, message), out MethodInfo cached)) return cached;
            MethodInfo found = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == parameters);
            }
            methods[(type, message)] = found;
            return found;
        }

        internal static void Send(MonoBehaviour target, string message, params object[] args)
        {
            MethodInfo method = FindMessage(target.GetType(), message, args.Length);
            if (method == null) return;
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException, target.GetType().Name + "." + message);
            }
        }

        internal static void LogException(Exception e, string where)
        {
            string frame = e.StackTrace == null ? "" : e.StackTrace.Split('\n')[0].Trim();
            // An exception thrown from a message or a coroutine is logged here as an error giving
            // only its type, its message, where it was caught and the first line of its stack
            // trace, unlike Unity, which logs it as an exception with the whole stack trace.
            Debug.LogError(e.GetType().Name + ": " + e.Message + " (in " + where + ") " + frame);
        }

        private static bool IsLive(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;
        }

        // Lifecycle

        internal static void ComponentAdded(Component component)
        {
            MonoBehaviour mb = component as MonoBehaviour;
            if (mb == null) return;
            behaviours.Add(mb);
            if (!loading && suppressLifecycle == 0 && component.gameObject.activeInHierarchy)
                Activate(mb);
        }

        private static void Activate(MonoBehaviour mb)
        {
            if (mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabled && !mb.onEnableCalled && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.onEnableCalled = true;
                Send(mb, "OnEnable");
                if (!mb.started && !pendingStart.Contains(mb)) pendingStart.Add(mb);
            }
        }

        private static void Deactivate(MonoBehaviour mb)
        {
            if (mb.onEnableCalled)
            {
                mb.onEnableCalled = false;
                Send(mb, "OnDisable");
            }
        }

        /// <summary>
        /// Runs Awake and OnEnable, object by object in hierarchy order, where the subtree became
        /// active.
        /// </summary>
        private static void ActivateTree(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                Activate(mb);
            foreach (Transform child in go.transform.children.ToList())
                ActivateTree(child.gameObject);
        }

        /// <summary>
        /// Runs OnDisable and stops the coroutines where the subtree was active; the root may
        /// already be switched off.
        /// </summary>
        private static void DeactivateTree(GameObject go, bool root = false)
        {
            if (!root && !go.activeSelf) return;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                Deactivate(mb);
                StopAllCoroutines(mb);
            }
            foreach (Transform child in go.transform.children.ToList())
                DeactivateTree(child.gameObject);
        }

        internal static void HierarchyActivityChanged(GameObject go, bool wasActive)
        {
            bool isActive = go.activeInHierarchy;
            if (wasActive == isActive || loading || suppressLifecycle > 0) return;
            if (isActive)
                ActivateTree(go);
            else
                DeactivateTree(go, true);
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            MonoBehaviour mb = behaviour as MonoBehaviour;
            if (mb == null || loading || suppressLifecycle > 0 || !mb.awoken || !mb.gameObject.activeInHierarchy) return;
            if (mb.enabled) Activate(mb);
            else Deactivate(mb);
        }

        // Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine { owner = owner };
            coroutine.routines.Push(routine);
            coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        internal static void StopCoroutine(Coroutine coroutine)
        {
            if (coroutine == null) return;
            coroutine.done = true;
            coroutines.Remove(coroutine);
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == (object)owner).ToList())
                StopCoroutine(c);
        }

        private static void Advance(Coroutine coroutine)
        {
            while (!coroutine.done)
            {
                IEnumerator top = coroutine.routines.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    LogException(e, "coroutine of " + coroutine.owner.GetType().Name);
                    StopCoroutine(coroutine);
                    return;
                }
                if (coroutine.done) return;
                if (!moved)
                {
                    coroutine.routines.Pop();
                    if (coroutine.routines.Count == 0) StopCoroutine(coroutine);
                    continue;
                }

                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    coroutine.routines.Push(nested);
                    continue;
                }
                if (current is Coroutine other && other.done) continue;

                coroutine.waitingFor = current;
                coroutine.yieldFrame = frame;
                if (current is WaitForSeconds seconds) coroutine.resumeAt = Time.timeValue + seconds.seconds;
                if (current is WaitForSecondsRealtime realtime) coroutine.resumeAt = Time.realtimeValue + realtime.seconds;
                return;
            }
        }

        private static bool CanResume(Coroutine c, bool fixedPhase)
        {
            object wait = c.waitingFor;
            if (wait is WaitForFixedUpdate) return fixedPhase;
            if (fixedPhase || c.yieldFrame >= frame) return false;
            switch (wait)
            {
                case WaitForSeconds _: return Time.timeValue >= c.resumeAt;
                case WaitForSecondsRealtime _: return Time.realtimeValue >= c.resumeAt;
                case WaitUntil until: return until.predicate();
                case Coroutine other: return other.done;
                // A yielded AsyncOperation falls to this case and resumes on the next frame
                // whether or not its scene has loaded, unlike Unity, which resumes the coroutine
                // only once the operation is done, so never while allowSceneActivation is false.
                default: return true;
            }
        }

        private static void ResumeCoroutines(bool fixedPhase)
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.done) continue;
                bool resume;
                try
                {
                    resume = CanResume(c, fixedPhase);
                }
                catch (Exception e)
                {
                    LogException(e, "coroutine of " + c.owner.GetType().Name);
                    StopCoroutine(c);
                    continue;
                }
                if (resume) Advance(c);
            }
        }

        // Cloning

        internal static T Clone<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            suppressLifecycle++;
            GameObject copy;
            try
            {
                copy = CloneTree(source, null, map);
                copy.name = source.name + "(Clone)";
                foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component).ToList())
                    FieldCopier.CopyFields(pair.Key, pair.Value, map);
            }
            finally
            {
                suppressLifecycle--;
            }
            if (!loading) ActivateTree(copy);
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = source.transform is RectTransform
                ? new GameObject(source.name, typeof(RectTransform))
                : new GameObject(source.name);
            copy.layer = source.layer;
            copy.activeSelfValue = source.activeSelfValue;
            map[source] = copy;
            map[source.transform] = copy.transform;
            if (parent != null)
            {
                copy.transform.parentTransform = parent;
                parent.children.Add(copy.transform);
            }
            foreach (Component c in source.components.Skip(1))
                map[c] = copy.AddComponent(c.GetType());
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, copy.transform, map);
            return copy;
        }

        // Destroying

        internal static void MarkForDestroy(Object obj)
        {
            if (obj != null && !toDestroy.Contains(obj)) toDestroy.Add(obj);
        }

        private static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) DeactivateTree(go);
                DestroyTree(go);
                if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
            }
            else if (obj is Component component)
            {
                if (component is MonoBehaviour mb)
                {
                    Deactivate(mb);
                    StopAllCoroutines(mb);
                    if (mb.awoken) Send(mb, "OnDestroy");
                    behaviours.Remove(mb);
                }
                // A Transform is taken off its object here like any other component, unlike Unity,
                // which refuses to destroy a Transform and logs an error instead.
                component.gameObject.components.Remove(component);
                component.destroyed = true;
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                StopAllCoroutines(mb);
                if (mb.awoken) Send(mb, "OnDestroy");
                behaviours.Remove(mb);
                pendingStart.Remove(mb);
            }
            foreach (Transform child in go.transform.children.ToList())
                DestroyTree(child.gameObject);
            foreach (Component c in go.components) c.destroyed = true;
            go.destroyed = true;
            objects.Remove(go);
        }

        private static void ProcessDestroys()
        {
            while (toDestroy.Count > 0)
            {
                Object obj = toDestroy[0];
                toDestroy.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        // Scenes

        internal static AsyncOperation RequestLoad(int buildIndex)
        {
            pendingLoad = new AsyncOperation { sceneIndex = buildIndex };
            return pendingLoad;
        }

        internal static void LoadScene(int buildIndex)
        {
            foreach (GameObject root in Roots().Where(r => !r.dontDestroyOnLoad).ToList())
                DestroyNow(root);
            loading = true;
            try
            {
                sceneBuilders[buildIndex]();
            }
            finally
            {
                loading = false;
            }
            foreach (GameObject root in Roots().Where(r => r.createdWhileLoading).ToList())
                ActivateTree(root);
            foreach (GameObject go in objects) go.createdWhileLoading = false;
            SceneManager.RaiseSceneLoaded(buildIndex);
        }

        // The frame

        private static void RunPendingStarts()
        {
            while (pendingStart.Count > 0)
            {
                MonoBehaviour mb = pendingStart[0];
                pendingStart.RemoveAt(0);
                if (mb.started || !IsLive(mb)) continue;
                mb.started = true;
                Send(mb, "Start");
            }
        }

        private static void SendToLive(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToList())
            {
                if (mb.started && IsLive(mb)) Send(mb, message);
            }
        }

        internal static void Step()
        {
            frame++;
            Time.BeginFrame();
            Input.BeginFrame();

            RunPendingStarts();
            while (Time.NextFixedStep())
            {
                SendToLive("FixedUpdate");
                Physics2D.Simulate();
                ResumeCoroutines(true);
                Time.EndFixedStep();
            }

            RunPendingStarts();
            SendToLive("Update");
            ResumeCoroutines(false);
            // No LateUpdate is sent between the resumed coroutines and these destroys, unlike
            // Unity, which sends LateUpdate to every live, started behaviour at this point of each
            // frame.
            ProcessDestroys();

            if (pendingLoad != null && pendingLoad.allowSceneActivation)
            {
                int sceneIndex = pendingLoad.sceneIndex;
                pendingLoad = null;
                LoadScene(sceneIndex);
            }
        }
    }

    /// <summary>
    /// What Instantiate copies from a component: public and [SerializeField] fields, references into
    /// the copied hierarchy pointing at their copies, new lists and arrays, [Serializable] classes
    /// copied deeply.
    /// </summary>
    internal static class FieldCopier
    {
        private static bool IsSerialized(FieldInfo field)
        {
            if (field.IsStatic || field.IsInitOnly || field.IsLiteral || field.IsNotSerialized) return false;
            return field.IsPublic || field.IsDefined(typeof(SerializeField), false);
        }

        internal static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(field)) continue;
                    if (TryCopy(field.GetValue(source), field.FieldType, map, out object value))
                        field.SetValue(target, value);
                }
            }
        }

        private static bool TryCopy(object value, Type type, Dictionary<Object, Object> map, out object copy)
        {
            copy = value;
            // A null field of a [Serializable] class type stays null in the copy here, unlike
            // Unity, whose serializer gives such a field a new instance with default values.
            if (value == null || value is string || type.IsPrimitive || type.IsEnum) return true;
            if (value is Object obj)
            {
                if (map.TryGetValue(obj, out Object mapped)) copy = mapped;
                return true;
            }
            if (type.IsValueType) return true;
            if (value is Array array)
            {
                Type elementType = type.GetElementType();
                Array result = Array.CreateInstance(elementType, array.Length);
                for (int i = 0; i < array.Length; i++)
                    if (TryCopy(array.GetValue(i), elementType, map, out object element)) result.SetValue(element, i);
                copy = result;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type elementType = type.GetGenericArguments()[0];
                IList result = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                    result.Add(TryCopy(item, elementType, map, out object element) ? element : null);
                copy = result;
                return true;
            }
            // Any [Serializable] type is copied here, Dictionary among them; a Dictionary's
            // private fields are not copied, so the clone's field becomes a new empty Dictionary,
            // unlike Unity, which does not serialize dictionaries and leaves the clone's field as
            // its own initializer set it.
            if (value.GetType().IsSerializable && !(value is Delegate))
            {
                object result = Activator.CreateInstance(value.GetType(), true);
                CopyFields(value, result, map);
                copy = result;
                return true;
            }
            return false;
        }
    }
}
