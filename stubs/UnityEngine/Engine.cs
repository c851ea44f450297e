// Stand-in for the UnityEngine engine (not the real engine): the host's frame loop, scenes,
// input, time and logging, doing plainly what the engine player does for the game's scripts.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The host loop the start drives: frames of 1/60 s, each running the fixed steps of 0.02 s
    /// that are due (scripts' FixedUpdate, then physics), then Update, then pending destroys and
    /// scene loads.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static List<MonoBehaviour> waking;
        static string pendingScene;
        static int frames, fixedSteps;

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        internal static void LoadLevel(string name)
        {
            if (!scenes.ContainsKey(name))
                Debug.LogError("Scene '" + name + "' couldn't be loaded: no scene of that name is registered");
            else
                pendingScene = name;
        }

        /// <summary>Runs one frame with these buttons held and these axis values.</summary>
        public static void Frame(ICollection<string> buttons, IDictionary<string, float> axes)
        {
            LoadPendingScene();
            Input.Feed(buttons, axes);
            for (int i = 0; i < behaviours.Count; i++)
                if (Alive(behaviours[i]))
                    Begin(behaviours[i]);
            // Fixed step k runs once k*0.02 ≤ frames/60, so frame 0 runs step 0, frame 1 none and
            // frame 2 step 1; Unity instead schedules fixed steps against the real frame time.
            while (6 * fixedSteps <= 5 * frames)
            {
                Time.fixedTime = fixedSteps * 0.02f;
                Send("FixedUpdate");
                Physics2D.Step(0.02f);
                fixedSteps++;
            }
            // Only Awake, Start, FixedUpdate, Update and OnCollisionEnter2D are ever sent here;
            // Unity also calls LateUpdate, OnEnable and its other messages.
            Send("Update");
            frames++;
            foreach (Object obj in doomed.ToList())
                Remove(obj);
            doomed.Clear();
            LoadPendingScene();
        }

        static void LoadPendingScene()
        {
            if (pendingScene == null)
                return;
            Action build = scenes[pendingScene];
            pendingScene = null;
            foreach (GameObject gameObject in objects.ToList())
                Remove(gameObject);
            Build(build);
        }

        /// <summary>Runs build with Awake held back until all it creates exists.</summary>
        internal static void Build(Action build)
        {
            List<MonoBehaviour> outer = waking;
            waking = new List<MonoBehaviour>();
            try
            {
                build();
            }
            finally
            {
                List<MonoBehaviour> built = waking;
                waking = outer;
                foreach (MonoBehaviour behaviour in built)
                    Call(behaviour, "Awake");
            }
        }

        internal static void Added(MonoBehaviour behaviour)
        {
            behaviours.Add(behaviour);
            if (waking != null)
                waking.Add(behaviour);
            else
                Call(behaviour, "Awake");
        }

        internal static void Destroy(Object obj)
        {
            if (!obj)
                return;
            obj.doomed = true;
            doomed.Add(obj);
        }

        static void Remove(Object obj)
        {
            if (obj.destroyed)
                return;
            obj.destroyed = true;
            if (obj is GameObject gameObject)
            {
                objects.Remove(gameObject);
                gameObject.transform.SetParent(null, false);
                foreach (Transform child in gameObject.transform.children.ToList())
                    Remove(child.gameObject);
                foreach (Component component in gameObject.components.ToList())
                    Remove(component);
            }
            else if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
                if (component is MonoBehaviour behaviour)
                    behaviours.Remove(behaviour);
            }
        }

        static bool Alive(Component component)
        {
            return component && !component.doomed && !component.gameObject.doomed;
        }

        static void Begin(MonoBehaviour behaviour)
        {
            if (behaviour.started)
                return;
            behaviour.started = true;
            Call(behaviour, "Start");
        }

        /// <summary>Objects created during the pass are reached by it too.</summary>
        static void Send(string message)
        {
            for (int i = 0; i < behaviours.Count; i++)
            {
                MonoBehaviour behaviour = behaviours[i];
                if (!Alive(behaviour))
                    continue;
                Begin(behaviour);
                if (Alive(behaviour))
                    Call(behaviour, message);
            }
        }

        internal static void SendTo(GameObject gameObject, string message, object argument)
        {
            foreach (Component component in gameObject.components.ToList())
                if (component is MonoBehaviour behaviour && Alive(behaviour))
                    Call(behaviour, message, argument);
        }

        /// <summary>Calls the method of that name declared nearest the behaviour's own type, private or not.</summary>
        static void Call(MonoBehaviour behaviour, string message, params object[] arguments)
        {
            Type type = behaviour.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == arguments.Length);
                messages[(type, message)] = method;
            }
            if (method == null)
                return;
            try
            {
                method.Invoke(behaviour, arguments);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(type.Name + "." + message + ": " + e.InnerException);
            }
        }
    }

    public static class Application
    {
        /// <summary>
        /// Ignored by this stub, where every frame counts as 1/60 s; in Unity it sets the target
        /// frame rate.
        /// </summary>
        public static int targetFrameRate;

        /// <summary>Loads the named scene at the end of the frame.</summary>
        public static void LoadLevel(string name) { Engine.LoadLevel(name); }
    }

    public static class Time
    {
        /// <summary>The time of the current fixed step, in seconds.</summary>
        public static float fixedTime { get; internal set; }
    }

    public static class Debug
    {
        public static void LogError(object message) { Console.Error.WriteLine(message); }
    }

    /// <summary>The device the start feeds once a frame.</summary>
    public static class Input
    {
        static HashSet<string> held = new HashSet<string>(), before = new HashSet<string>();
        static IDictionary<string, float> axes = new Dictionary<string, float>();

        internal static void Feed(ICollection<string> buttons, IDictionary<string, float> axisValues)
        {
            before = held;
            held = new HashSet<string>(buttons);
            axes = axisValues;
        }

        /// <summary>
        /// A button name that was never fed gives false here, while Unity throws an
        /// ArgumentException for a button not set up in its input settings.
        /// </summary>
        public static bool GetButton(string button) { return held.Contains(button); }
        public static bool GetButtonDown(string button) { return held.Contains(button) && !before.Contains(button); }
        /// <summary>
        /// The fed value comes back unchanged, while Unity's GetAxis smooths keyboard input toward
        /// it over several frames.
        /// </summary>
        public static float GetAxis(string axis) { return axes.TryGetValue(axis, out float value) ? value : 0; }
        public static bool anyKeyDown { get { return held.Any(button => !before.Contains(button)); } }
    }
}
