// Stand-in for the Unity engine: its object model and player loop (Awake, Start, Update,
// coroutines), time, input and logs, with the host's part in Host. It leaves out rendering,
// physics, audio output, scene files and every member that the project does not call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

        // As in the engine, an object that is gone compares equal to null.
        public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => base.Equals(other);

        public override int GetHashCode() => base.GetHashCode();

        public static Object[] FindObjectsOfType(Type type) => Found(type, false);

        public static T[] FindObjectsOfType<T>() where T : Object => (T[])Found(typeof(T), false);

        // An array of the very element type asked for, so that callers may cast it.
        internal static Object[] Found(Type type, bool inactiveToo)
        {
            Component[] found = Host.objects.Where(g => inactiveToo || g.activeInHierarchy)
                .SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray();
            Object[] result = (Object[])Array.CreateInstance(type, found.Length);
            Array.Copy(found, result, found.Length);
            return result;
        }
    }

    public static class Resources
    {
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => (T[])Object.Found(typeof(T), true);
    }

    public class GameObject : Object
    {
        public string name;
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            Host.objects.Add(this);
            transform = new Transform { gameObject = this };
            components.Add(transform);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes<RequireComponent>())
            {
                if (!components.Any(required.type.IsInstanceOfType))
                    AddComponent(required.type);
            }
            Component component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            if (activeInHierarchy)
                Wake();
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value)
        {
            activeSelf = value;
            if (activeInHierarchy)
                Wake();
        }

        /// <summary>
        /// Calls the named parameterless method on every script of this object that has it.
        /// </summary>
        public void SendMessage(string methodName)
        {
            // A script without the method is skipped silently here; by default Unity logs an error
            // when no script receives the message.
            foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().ToArray())
                Host.Call(script, methodName);
        }

        /// <summary>
        /// A name containing '/' is matched as a whole name here, where Unity reads it as a path
        /// through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Host.objects.FirstOrDefault(g => g.activeInHierarchy && g.name == name);

        public static GameObject FindGameObjectWithTag(string tag) => Host.objects.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);

        internal IEnumerable<GameObject> Tree() => new[] { this }.Concat(transform.children.SelectMany(c => c.gameObject.Tree()));

        // Awake runs once, when a script first stands on an active object.
        void Wake()
        {
            foreach (GameObject go in Tree().Where(g => g.activeInHierarchy))
            {
                foreach (MonoBehaviour script in go.components.OfType<MonoBehaviour>().Where(s => !s.awoken).ToArray())
                {
                    script.awoken = true;
                    Host.Call(script, "Awake");
                }
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponentsInChildren<T>() => gameObject.Tree().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { routine = routine, owner = this };
            if (coroutine.Step())
                Host.coroutines.Add(coroutine);
            return coroutine;
        }

        public Coroutine StartCoroutine(string methodName) =>
            StartCoroutine((IEnumerator)GetType().GetMethod(methodName, Host.Flags).Invoke(this, null));

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type type;

        public RequireComponent(Type type)
        {
            this.type = type;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForEndOfFrame
    {
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal bool atEndOfFrame;
        internal int readyFrame;
        internal float readyTime;

        // Runs to the next yield and notes when to resume; false once the routine is done.
        internal bool Step()
        {
            if (!routine.MoveNext())
                return false;
            atEndOfFrame = routine.Current is WaitForEndOfFrame;
            readyFrame = Host.frameCount + (atEndOfFrame && !Host.endOfFrame ? 0 : 1);
            readyTime = routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
            return true;
        }
    }

    /// <summary>
    /// The host's part of the engine: runs frames and clears the scene.
    /// </summary>
    public static class Host
    {
        internal const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static int frameCount;
        internal static bool endOfFrame;

        /// <summary>
        /// One frame: Start for scripts not yet started, Update, coroutines, then those waiting
        /// for the end of the frame.
        /// </summary>
        public static void RunFrame(float deltaTime)
        {
            frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            MonoBehaviour[] scripts = Resources.FindObjectsOfTypeAll<MonoBehaviour>();
            foreach (MonoBehaviour script in scripts.Where(s => !s.started && s.isActiveAndEnabled))
            {
                script.started = true;
                Call(script, "Start");
            }
            // No LateUpdate or FixedUpdate is called here, unlike Unity's player loop.
            foreach (MonoBehaviour script in scripts.Where(s => s.isActiveAndEnabled))
                Call(script, "Update");
            Resume();
            endOfFrame = true;
            Resume();
            endOfFrame = false;
            Input.lastKeys = new HashSet<KeyCode>(Input.keys);
        }

        public static void Clear()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                go.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            coroutines.Clear();
            frameCount = 0;
            Time.time = 0;
            Input.touchCount = 0;
            Input.keys.Clear();
            Input.lastKeys.Clear();
            Input.mouseButtons.Clear();
            Input.axes.Clear();
            Debug.messages.Clear();
            Application.quitRequested = false;
        }

        internal static void Call(object target, string methodName)
        {
            target.GetType().GetMethod(methodName, Flags, null, Type.EmptyTypes, null)?.Invoke(target, null);
        }

        // Coroutines of inactive objects stop, as in the engine.
        static void Resume()
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (!coroutine.owner.gameObject.activeInHierarchy)
                    coroutines.Remove(coroutine);
                else if (coroutine.atEndOfFrame == endOfFrame && frameCount >= coroutine.readyFrame
                    && Time.time >= coroutine.readyTime && !coroutine.Step())
                    coroutines.Remove(coroutine);
            }
        }
    }

    public static class Time
    {
        public static float time;
        public static float deltaTime;
    }

    public enum KeyCode
    {
        /// <summary>
        /// These values run from 0 here; Unity numbers its key codes differently, with A at 97.
        /// </summary>
        A,
        C,
        D,
        S,
        W
    }

    /// <summary>
    /// Input as the host sets it: keys and mouse buttons held, touches and raw axes.
    /// </summary>
    public static class Input
    {
        public static int touchCount;
        public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static readonly HashSet<int> mouseButtons = new HashSet<int>();
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static HashSet<KeyCode> lastKeys = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => keys.Contains(key);

        public static bool GetKeyDown(KeyCode key) => keys.Contains(key) && !lastKeys.Contains(key);

        public static bool GetMouseButton(int button) => mouseButtons.Contains(button);

        public static float GetAxisRaw(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0;
    }

    public static class Debug
    {
        public static readonly List<string> messages = new List<string>();

        /// <summary>
        /// Messages are only collected here; Unity also writes them to its console and log.
        /// </summary>
        public static void Log(object message)
        {
            messages.Add(message.ToString());
        }

        public static void LogError(object message)
        {
            messages.Add("Error: " + message);
        }
    }

    public static class Application
    {
        public static bool quitRequested;

        /// <summary>
        /// Only sets the flag here; Unity ends the player.
        /// </summary>
        public static void Quit()
        {
            quitRequested = true;
        }
    }
}
