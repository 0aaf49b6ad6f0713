// Stand-in for Unity's player loop, driven by the host and the tests: one Frame() runs pending
// Starts, Updates, coroutines, InvokeRepeating, delayed Destroys, moves Time on, then a queued scene load.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const string PersistentScene = "DontDestroyOnLoad";
        /// <summary>
        /// Every frame lasts exactly this long, so Time.deltaTime is fixed, unlike Unity, where it
        /// follows the real length of each frame.
        /// </summary>
        public const float FrameTime = 0.1f;

        internal static readonly List<GameObject> Live = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly List<(MonoBehaviour owner, string method, float next, float rate)> invokes = new List<(MonoBehaviour, string, float, float)>();
        private static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static (string name, AsyncOperation operation)? pendingLoad;

        /// <summary>Exceptions thrown by the game's scripts; Unity logs them and goes on.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        public static string ActiveSceneName { get; private set; } = "";

        public static int FrameCount { get; private set; }

        public static void RegisterScene(string name, Action builder) => builders[name] = builder;

        /// <summary>Destroys everything and starts the clock again (the tests' fresh start).</summary>
        public static void Reset()
        {
            foreach (GameObject go in Live.ToList()) DestroyNow(go);
            Live.Clear();
            Behaviours.Clear();
            routines.Clear();
            invokes.Clear();
            destroys.Clear();
            Errors.Clear();
            pendingLoad = null;
            ActiveSceneName = "";
            Time.time = 0;
            FrameCount = 0;
            Input.Clear();
        }

        /// <summary>Builds a scene at once, as the first scene of a run.</summary>
        public static void LoadFirstScene(string name)
        {
            ActiveSceneName = name;
            builders[name]();
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++) Frame();
        }

        public static void Wait(float seconds) => Frames((int)Math.Ceiling(seconds / FrameTime));

        public static void Frame()
        {
            FrameCount++;
            Time.deltaTime = FrameTime;
            foreach (MonoBehaviour behaviour in Behaviours.ToList())
            {
                if (!behaviour.started && behaviour.awoken && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in Behaviours.ToList())
            {
                if (behaviour.started && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy) Call(behaviour, "Update");
            }
            Input.Clear();
            foreach (Routine routine in routines.ToList())
            {
                if (routine.owner.destroyed || !routine.owner.gameObject.activeInHierarchy) routines.Remove(routine);
                else if (routine.Ready()) routine.Step();
            }
            for (int i = 0; i < invokes.Count; i++)
            {
                var invoke = invokes[i];
                if (invoke.owner.destroyed) { invokes.RemoveAt(i--); continue; }
                if (Time.time < invoke.next) continue;
                invokes[i] = (invoke.owner, invoke.method, invoke.next + invoke.rate, invoke.rate);
                Guard(() => FindMethod(invoke.owner.GetType(), invoke.method).Invoke(invoke.owner, null));
            }
            foreach (var destroy in destroys.Where(d => d.at <= Time.time).ToList())
            {
                destroys.Remove(destroy);
                DestroyNow(destroy.obj);
            }
            Time.time += FrameTime;
            if (pendingLoad is { } load)
            {
                pendingLoad = null;
                foreach (GameObject go in Live.Where(g => g.scene != PersistentScene && g.transform.parent is null).ToList()) DestroyNow(go);
                ActiveSceneName = load.name;
                builders[load.name]();
                load.operation.isDone = true;
            }
        }

        internal static AsyncOperation QueueLoad(string name)
        {
            // An unknown scene throws in this stub, while Unity only logs an error and loads
            // nothing.
            if (!builders.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' is not in the build");
            AsyncOperation operation = new AsyncOperation();
            pendingLoad = (name, operation);
            return operation;
        }

        internal static void Register(GameObject go) => Live.Add(go);

        internal static void ScheduleDestroy(Object obj, float at) => destroys.Add((obj, at));

        /// <summary>
        /// This only sets flags and unlinks objects. No OnDisable or OnDestroy message is sent,
        /// while Unity calls OnDestroy on the scripts it destroys.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            obj.destroyed = true;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (Component component in go.components) component.destroyed = true;
                go.transform.parent?.children.Remove(go.transform);
                Live.Remove(go);
            }
            else if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
            }
            Behaviours.RemoveAll(b => b.destroyed);
        }

        internal static void Awake(MonoBehaviour behaviour)
        {
            if (behaviour.awoken) return;
            behaviour.awoken = true;
            Call(behaviour, "Awake");
        }

        internal static void AwakeTree(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (MonoBehaviour behaviour in go.components.OfType<MonoBehaviour>().ToList()) Awake(behaviour);
            foreach (Transform child in go.transform.children.ToList()) AwakeTree(child.gameObject);
        }

        /// <summary>Runs a script's message (Start, Update, OnApplicationQuit...) if it has one.</summary>
        public static void Call(MonoBehaviour behaviour, string message)
        {
            MethodInfo method = FindMethod(behaviour.GetType(), message);
            // Messages that take parameters are skipped, so OnApplicationPause(bool) and similar
            // messages never run, while Unity sends them with their argument.
            if (method != null && method.GetParameters().Length == 0) Guard(() => method.Invoke(behaviour, null));
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                MethodInfo method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == 0);
                if (method != null) return method;
            }
            return null;
        }

        private static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Exception error = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Errors.Add(error);
                Console.WriteLine("Exception: " + error.GetType().Name + ": " + error.Message + Environment.NewLine + error.StackTrace);
            }
        }

        /// <summary>Every live object in load order, for the host's show command.</summary>
        public static IEnumerable<GameObject> Objects => Live;

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Routine started = new Routine { owner = owner };
            started.stack.Push(routine);
            routines.Add(started);
            started.Step();
            return started.handle;
        }

        internal static void InvokeRepeating(MonoBehaviour owner, string method, float time, float rate) => invokes.Add((owner, method, Time.time + time, rate));

        internal static void CancelInvoke(MonoBehaviour owner, string method) => invokes.RemoveAll(i => i.owner == owner && i.method == method);

        internal static GameObject Clone(GameObject original, Transform parent)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(original, map);
            clone.name = original.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
                CopyFields(pair.Key, pair.Value, map);
            clone.transform.SetParent(parent);
            AwakeTree(clone);
            return clone;
        }

        private static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map)
        {
            GameObject clone = new GameObject(original.name) { tag = original.tag };
            clone.SetActive(original.activeSelf);
            map[original] = clone;
            map[original.transform] = clone.transform;
            // Only the local position and size are copied from the transform, while Unity's
            // Instantiate also keeps rotation and scale.
            clone.transform.localPosition = original.transform.localPosition;
            ((RectTransform)clone.transform).sizeDelta = ((RectTransform)original.transform).sizeDelta;
            foreach (Component component in original.components.Where(c => !(c is Transform)))
            {
                Component copy = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.Attach(clone);
                clone.components.Add(copy);
                if (copy is MonoBehaviour behaviour) Behaviours.Add(behaviour);
                map[component] = copy;
            }
            foreach (Transform child in original.transform.children)
                CloneTree(child.gameObject, map).transform.SetParent(clone.transform);
            return clone;
        }

        private static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(from);
                    // Lists, arrays and other plain objects are shared with the original, and
                    // private unserialized fields are copied too. Unity instead gives the clone
                    // its own copies of serialized values and leaves unserialized fields at their
                    // defaults.
                    if (value is Object o && map.TryGetValue(o, out Object mapped)) value = mapped;
                    field.SetValue(to, value);
                }
            }
        }

        private class Routine
        {
            public MonoBehaviour owner;
            public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public readonly Coroutine handle = new Coroutine();
            private object waitingOn;
            private int yieldedFrame;
            private float resumeAt;

            public bool Ready()
            {
                switch (waitingOn)
                {
                    case WaitForSeconds _: return Time.time >= resumeAt;
                    // A yielded Coroutine or AsyncOperation also resumes after one frame here,
                    // while Unity waits for that coroutine to end or that operation to finish.
                    default: return FrameCount > yieldedFrame;
                }
            }

            public void Step()
            {
                while (stack.Count > 0)
                {
                    bool moved = false;
                    IEnumerator top = stack.Peek();
                    Guard(() => moved = top.MoveNext());
                    if (!moved)
                    {
                        stack.Pop();
                        continue;
                    }
                    waitingOn = top.Current;
                    yieldedFrame = FrameCount;
                    if (waitingOn is WaitForSeconds wait) resumeAt = Time.time + wait.seconds;
                    if (waitingOn is IEnumerator nested)
                    {
                        stack.Push(nested);
                        continue;
                    }
                    return;
                }
                routines.Remove(this);
            }
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public void Reset() { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Engine.ActiveSceneName };

        public static void LoadScene(string sceneName) => Engine.QueueLoad(sceneName);

        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.QueueLoad(sceneName);
    }
}
