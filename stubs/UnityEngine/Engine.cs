// Stand-in for the Unity engine, not the engine itself: the player loop that a host runs (frames of
// a fixed length, lifecycle messages, coroutines, invokes, 2D triggers, Instantiate and Destroy) and
// scene loading. No rendering, sound or real physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// The player loop. The host registers its scenes with SceneManager, loads one and calls Run.
    /// </summary>
    public static class Engine
    {
        /// <summary>
        /// Game time moves by exactly this each frame, so Time.deltaTime is always 0.02 here,
        /// unlike Unity, where it is the measured length of the last frame.
        /// </summary>
        public const float FrameLength = 0.02f;
        internal static List<GameObject> live = new List<GameObject>();
        internal static List<GameObject> toDestroy = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<(MonoBehaviour owner, string method, double at)> invokes = new List<(MonoBehaviour, string, double)>();
        internal static double now, levelStart;
        static int frame, pendingScene = -1;
        static bool building, inFrame;
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// The live objects of the scene, prefabs left out.
        /// </summary>
        public static IEnumerable<GameObject> Objects => live;

        /// <summary>
        /// Runs frames of FrameLength over the given span of game time.
        /// </summary>
        public static void Run(float seconds)
        {
            for (int n = (int)Math.Ceiling(seconds / FrameLength - 0.001); n > 0; n--)
            {
                Frame();
            }
        }

        /// <summary>
        /// Takes an object that the host built, with its children, out of the scene: it never runs
        /// itself, and its copies are live.
        /// </summary>
        public static void MakePrefab(GameObject gameObject)
        {
            gameObject.prefab = true;
            live.Remove(gameObject);
            foreach (Transform child in gameObject.transform.children)
            {
                MakePrefab(child.gameObject);
            }
        }

        static void Frame()
        {
            frame++;
            now = frame * 0.02;
            inFrame = true;
            Input.NextFrame();
            Each("Start");
            Triggers();
            Each("Update");
            Resume(c => !(c.routine.Current is WaitForEndOfFrame) && c.frame < frame && now >= c.until - 1e-6);
            foreach (var invoke in invokes.Where(i => now >= i.at - 1e-6).ToList())
            {
                if (invokes.Remove(invoke) && !invoke.owner.gameObject.gone)
                {
                    Call(invoke.owner, invoke.method);
                }
            }
            Each("LateUpdate");
            Resume(c => c.routine.Current is WaitForEndOfFrame);
            foreach (GameObject gameObject in toDestroy.ToList())
            {
                gameObject.transform.SetParent(null);
                Forget(gameObject);
            }
            toDestroy.Clear();
            inFrame = false;
            if (pendingScene >= 0)
            {
                LoadScene(pendingScene);
            }
        }

        internal static void Each(string method)
        {
            foreach (MonoBehaviour behaviour in live.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
            {
                // Start comes once, before the first of the other messages.
                if (!behaviour.gameObject.activeInHierarchy || behaviour.gameObject.gone || (method == "Start") == behaviour.started)
                {
                    continue;
                }
                behaviour.started |= method == "Start";
                Call(behaviour, method);
            }
        }

        /// <summary>
        /// OnTriggerEnter2D on both sides when two circles start to overlap in x and y.
        /// </summary>
        static void Triggers()
        {
            List<CircleCollider2D> colliders = live.Where(g => g.activeInHierarchy && !toDestroy.Contains(g)).SelectMany(g => g.components.OfType<CircleCollider2D>()).ToList();
            HashSet<(Collider2D, Collider2D)> touchingNow = new HashSet<(Collider2D, Collider2D)>();
            List<(Collider2D, Collider2D)> entering = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    CircleCollider2D a = colliders[i], b = colliders[j];
                    float dx = a.transform.position.x - b.transform.position.x, dy = a.transform.position.y - b.transform.position.y;
                    // Any two overlapping circles trigger here, with no Rigidbody2D or isTrigger
                    // needed as in Unity. The radius ignores scale, and no OnTriggerStay2D or
                    // OnTriggerExit2D is ever sent.
                    if (dx * dx + dy * dy < (a.radius + b.radius) * (a.radius + b.radius) && touchingNow.Add((a, b)) && !touching.Contains((a, b)))
                    {
                        entering.Add((a, b));
                        entering.Add((b, a));
                    }
                }
            }
            touching = touchingNow;
            foreach (var (self, other) in entering)
            {
                foreach (MonoBehaviour behaviour in self.gameObject.components.OfType<MonoBehaviour>().ToList())
                {
                    Call(behaviour, "OnTriggerEnter2D", other);
                }
            }
        }

        static void Resume(Func<Coroutine, bool> due)
        {
            foreach (Coroutine coroutine in coroutines.Where(due).ToList())
            {
                if (coroutines.Contains(coroutine))
                {
                    Step(coroutine);
                }
            }
        }

        internal static void Step(Coroutine coroutine)
        {
            bool running = false;
            try
            {
                running = !coroutine.owner.gameObject.gone && coroutine.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
            if (!running)
            {
                coroutines.Remove(coroutine);
                return;
            }
            coroutine.frame = frame;
            coroutine.until = now + ((coroutine.routine.Current as WaitForSeconds)?.seconds ?? 0);
        }

        internal static void Call(object target, string method, params object[] args)
        {
            if (!methods.TryGetValue((target.GetType(), method), out MethodInfo info))
            {
                info = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(m => m.Name == method && m.GetParameters().Length == args.Length);
                methods[(target.GetType(), method)] = info;
            }
            try
            {
                info?.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        /// <summary>
        /// Awake once, when the object is first active in the hierarchy; OnEnable at each activation.
        /// </summary>
        internal static void Wake(MonoBehaviour behaviour)
        {
            if (building || behaviour.gameObject.prefab || !behaviour.gameObject.activeInHierarchy)
            {
                return;
            }
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
            if (!behaviour.enabledNow && behaviour.gameObject.activeInHierarchy)
            {
                behaviour.enabledNow = true;
                Call(behaviour, "OnEnable");
            }
        }

        internal static void Activate(GameObject gameObject)
        {
            if (building || gameObject.prefab || gameObject.gone || !gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                Wake(behaviour);
            }
            foreach (Transform child in gameObject.transform.children.ToList())
            {
                Activate(child.gameObject);
            }
        }

        internal static void Deactivate(GameObject gameObject)
        {
            foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>())
            {
                // Deactivate only clears the flag so that the next activation sends OnEnable
                // again; it sends no OnDisable, unlike Unity, which calls it on each enabled
                // script whose object leaves the active hierarchy.
                behaviour.enabledNow = false;
            }
            foreach (Transform child in gameObject.transform.children)
            {
                Deactivate(child.gameObject);
            }
        }

        static void Forget(GameObject gameObject)
        {
            // Forget sends no OnDisable or OnDestroy, unlike Unity; destroyed objects just drop
            // out of the live list and stop running.
            gameObject.gone = true;
            live.Remove(gameObject);
            foreach (Transform child in gameObject.transform.children)
            {
                Forget(child.gameObject);
            }
        }

        /// <summary>
        /// Destroys the scene's objects, builds the scene, then wakes it; statics are kept. Inside a
        /// frame, the load waits for the frame's end.
        /// </summary>
        internal static void LoadScene(int index)
        {
            pendingScene = index;
            if (inFrame)
            {
                return;
            }
            pendingScene = -1;
            foreach (GameObject gameObject in live)
            {
                // Objects of the old scene also get no OnDestroy here, unlike Unity.
                gameObject.gone = true;
            }
            live.Clear();
            toDestroy.Clear();
            coroutines.Clear();
            invokes.Clear();
            touching.Clear();
            building = true;
            try
            {
                SceneManagement.SceneManager.builders[index]();
            }
            finally
            {
                building = false;
            }
            levelStart = now;
            foreach (GameObject gameObject in live.Where(g => g.transform.parent is null).ToList())
            {
                Activate(gameObject);
            }
        }

        /// <summary>
        /// Copies the whole hierarchy. Fields that point into it point at the copies, lists and
        /// arrays are copied, events start with no listeners; private fields of the game's scripts
        /// keep their initial values, as they are not serialized.
        /// </summary>
        internal static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion rotation) where T : Object
        {
            GameObject root = original as GameObject ?? (original as Component).gameObject;
            Dictionary<object, object> copies = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            MapCopies(root, copies);
            foreach (var pair in copies.ToList())
            {
                for (Type type = pair.Key.GetType(); type != typeof(object); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if ((field.IsPublic || type.Assembly == typeof(Engine).Assembly) && !field.IsDefined(typeof(NonSerializedAttribute)))
                        {
                            field.SetValue(pair.Value, Copy(field.GetValue(pair.Key), copies));
                        }
                    }
                }
            }
            GameObject copy = (GameObject)copies[root];
            copy.name = root.name + "(Clone)";
            copy.transform.parentTransform = null;
            copy.transform.SetParent(parent);
            if (position.HasValue)
            {
                copy.transform.position = position.Value;
                copy.transform.rotation = rotation;
            }
            live.AddRange(copies.Values.OfType<GameObject>());
            Activate(copy);
            return (T)copies[original];
        }

        static void MapCopies(GameObject gameObject, Dictionary<object, object> copies)
        {
            copies[gameObject] = RuntimeHelpers.GetUninitializedObject(typeof(GameObject));
            foreach (Component component in gameObject.components)
            {
                copies[component] = Activator.CreateInstance(component.GetType(), true);
            }
            foreach (Transform child in gameObject.transform.children)
            {
                MapCopies(child.gameObject, copies);
            }
        }

        static object Copy(object value, Dictionary<object, object> copies)
        {
            if (value is null)
            {
                return null;
            }
            if (copies.TryGetValue(value, out object copy))
            {
                return copy;
            }
            if (value is UnityEventBase)
            {
                return Activator.CreateInstance(value.GetType());
            }
            if (value is Array array)
            {
                Array result = (Array)array.Clone();
                for (int i = 0; i < array.Length; i++)
                {
                    result.SetValue(Copy(array.GetValue(i), copies), i);
                }
                return result;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList result = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    result.Add(Copy(item, copies));
                }
                return result;
            }
            return value;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
        internal double until;
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// Game time stands in for real time.
    /// </summary>
    public class WaitForSecondsRealtime : WaitForSeconds
    {
        public WaitForSecondsRealtime(float time) : base(time)
        {
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public static class Time
    {
        public static float time => (float)Engine.now;

        public static float deltaTime => Engine.FrameLength;

        public static float timeSinceLevelLoad => (float)(Engine.now - Engine.levelStart);
    }

    /// <summary>
    /// Only these two keys exist here, unlike Unity's full KeyCode, so the host's key command
    /// rejects any other name.
    /// </summary>
    public enum KeyCode { L, S }

    public static class Input
    {
        /// <summary>
        /// Set by the host; screen units are world units.
        /// </summary>
        public static Vector3 mousePosition;
        static HashSet<KeyCode> queued = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

        /// <summary>
        /// The host's key press: the key goes up in the next frame.
        /// </summary>
        public static void QueueKeyUp(KeyCode key) => queued.Add(key);

        internal static void NextFrame()
        {
            up = queued;
            queued = new HashSet<KeyCode>();
        }

        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// The host registers a builder for each scene index.
        /// </summary>
        public static Dictionary<int, Action> builders = new Dictionary<int, Action>();

        public static void LoadScene(int sceneBuildIndex) => Engine.LoadScene(sceneBuildIndex);
    }
}
