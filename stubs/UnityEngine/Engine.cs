// Stand-in for the Unity engine's player loop, which cannot run here. Not a Unity API: the host (the
// example, or a test) loads a scene, starts it and steps its frames, as Unity does for a built game.
namespace UnityEngine
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    /// <summary>
    /// Holds the scene's objects and calls the scripts' messages (Awake, OnEnable, Start, Update,
    /// OnDisable) by name, public or not, as Unity does.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<GameObject> Destroyed = new List<GameObject>();
        internal static readonly HashSet<string> Down = new HashSet<string>();
        private static readonly HashSet<string> Pressed = new HashSet<string>();
        private static readonly Dictionary<(Type, string), MethodInfo> Messages = new Dictionary<(Type, string), MethodInfo>();
        private static List<Action> Answers = new List<Action>();

        internal static bool Started { get; private set; }

        /// <summary>
        /// A new, empty scene, as when the game is launched: time scale 1 and the screen upright.
        /// The objects of the scene before are destroyed.
        /// </summary>
        public static void Load()
        {
            Objects.Where(x => x.transform.Parent == null).ToList().ForEach(Forget);
            Objects.Clear();
            Destroyed.Clear();
            Answers.Clear();
            Pressed.Clear();
            Started = false;
            Time.timeScale = 1f;
            Screen.orientation = ScreenOrientation.Portrait;
        }

        /// <summary>
        /// Takes an object and its children out of the scene: an asset that Instantiate copies.
        /// </summary>
        public static void Prefab(GameObject asset)
        {
            Objects.Remove(asset);
            foreach (Transform child in asset.transform)
            {
                Prefab(child.gameObject);
            }
        }

        /// <summary>
        /// Starts the scene once its references are set: Awake and OnEnable on every active object.
        /// </summary>
        public static void Start()
        {
            Started = true;
            foreach (var root in Objects.Where(x => x.transform.Parent == null && x.activeSelf).ToList())
            {
                Activate(root, true);
            }
        }

        /// <summary>
        /// Holds an input button down in the next frame only.
        /// </summary>
        public static void Press(string button)
        {
            Pressed.Add(button);
        }

        /// <summary>
        /// One frame: Start where it is due, Update on the enabled behaviours of active objects,
        /// the service's answers, then the objects destroyed during the frame.
        /// </summary>
        public static void Frame(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            Down.UnionWith(Pressed);
            Pressed.Clear();

            var behaviours = Objects.Where(x => x.activeInHierarchy).SelectMany(x => x.Components).OfType<Behaviour>().Where(x => x.enabled).ToList();
            foreach (var behaviour in behaviours.Where(x => !x.Started))
            {
                behaviour.Started = true;
                Send(behaviour, "Start");
            }
            foreach (var behaviour in behaviours.Where(x => x.enabled && x.gameObject.activeInHierarchy))
            {
                Send(behaviour, "Update");
            }

            var answers = Answers;
            Answers = new List<Action>();
            answers.ForEach(Guard);

            foreach (var destroyed in Destroyed.Distinct().ToList())
            {
                if (destroyed.activeInHierarchy)
                {
                    Activate(destroyed, false);
                }
                destroyed.transform.SetParent(null, true);
                Forget(destroyed);
            }
            Destroyed.Clear();
            Down.Clear();
        }

        /// <summary>
        /// Runs a service's answer at the end of the next frame.
        /// </summary>
        internal static void Later(Action answer)
        {
            Answers.Add(answer);
        }

        /// <summary>
        /// An object became active (Awake once, then OnEnable) or inactive (OnDisable), with its
        /// active children.
        /// </summary>
        internal static void Activate(GameObject target, bool active)
        {
            foreach (var behaviour in target.Components.OfType<Behaviour>().ToList())
            {
                if (active)
                {
                    Wake(behaviour);
                }
                else if (behaviour.enabled)
                {
                    Send(behaviour, "OnDisable");
                }
            }
            foreach (var child in target.transform.Children.Where(x => x.gameObject.activeSelf).ToList())
            {
                Activate(child.gameObject, active);
            }
        }

        internal static void Wake(Component component)
        {
            if (component is Behaviour behaviour)
            {
                if (!behaviour.Awoken)
                {
                    behaviour.Awoken = true;
                    Send(behaviour, "Awake");
                }
                if (behaviour.enabled)
                {
                    Send(behaviour, "OnEnable");
                }
            }
        }

        /// <summary>
        /// A destroyed object leaves the scene: OnDestroy on its awoken behaviours, then its
        /// transform can no longer be reached from them.
        /// </summary>
        private static void Forget(GameObject target)
        {
            Objects.Remove(target);
            target.Components.OfType<Behaviour>().Where(x => x.Awoken).ToList().ForEach(x => Send(x, "OnDestroy"));
            target.transform.Children.ForEach(x => Forget(x.gameObject));
            target.IsDestroyed = true;
        }

        private static void Send(Behaviour behaviour, string message)
        {
            var key = (behaviour.GetType(), message);
            if (!Messages.TryGetValue(key, out var method))
            {
                for (var type = key.Item1; method == null && type != typeof(Behaviour); type = type.BaseType)
                {
                    method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                Messages[key] = method;
            }
            if (method != null)
            {
                Guard(() => method.Invoke(behaviour, null));
            }
        }

        /// <summary>
        /// As in Unity, an exception in a script is logged and the frame goes on.
        /// </summary>
        private static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception exception)
            {
                Console.Error.WriteLine((exception as TargetInvocationException)?.InnerException ?? exception);
            }
        }
    }
}
