// Stand-in for the Unity engine, which no registry serves: the scene's objects, their components and
// the frame loop that calls the scripts' messages. Nothing of rendering, audio or physics is rebuilt.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>The components of that type on active objects, in an array of that type.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = Host.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).Where(type.IsInstanceOfType).ToArray();
            var result = System.Array.CreateInstance(type, found.Length);
            found.CopyTo(result, 0);
            return (Object[])result;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public string tag { get; set; } = "Untagged";
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public bool active { get => activeInHierarchy; set => SetActive(value); }

        /// <summary>A RectTransform among the types becomes the object's transform.</summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            Host.objects.Add(this);
            foreach (var type in components.Where(t => t != typeof(RectTransform)))
                AddComponent(type);
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
            Host.Sync();
        }

        public void SetActiveRecursively(bool value)
        {
            foreach (var t in transform.SelfAndDescendants())
                t.gameObject.activeSelf = value;
            Host.Sync();
        }

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            Host.Sync();
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>Calls the method of that name on each script of this object, with the value when it takes one.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var script in components.OfType<MonoBehaviour>().ToList())
                Host.Call(script, methodName, value);
        }

        /// <summary>The first active object of that name.</summary>
        public static GameObject Find(string name) => Host.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public bool active { get => gameObject.active; set => gameObject.active = value; }
        public Rigidbody rigidbody => GetComponent<Rigidbody>();
        public Animation animation => GetComponent<Animation>();

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>This object's components of that type first, then its children's, depth-first in order.</summary>
        public Component[] GetComponentsInChildren(Type type) =>
            transform.SelfAndDescendants().SelectMany(t => t.gameObject.components).Where(type.IsInstanceOfType).ToArray();

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren(typeof(T)).Cast<T>().ToArray();
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled { get => isEnabled; set { isEnabled = value; Host.Sync(); } }
        public bool isActiveAndEnabled => isEnabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, wasRunning, started;

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Host.invokes.Add(new Host.Repeat { script = this, method = methodName, next = Host.now + time, rate = repeatRate });

        /// <summary>Runs the routine to its first yield now; the frame loop resumes it once its wait is over.</summary>
        public void StartCoroutine_Auto(IEnumerator routine) => Host.Resume(routine);
    }

    /// <summary>
    /// The frame loop that Unity runs. Step is the one member that the engine itself does not have:
    /// the host's part calls it to run one frame of the loaded scene.
    /// </summary>
    public static class Host
    {
        internal class Repeat { public MonoBehaviour script; public string method; public double next; public float rate; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Repeat> invokes = new List<Repeat>();
        static readonly List<KeyValuePair<double, IEnumerator>> coroutines = new List<KeyValuePair<double, IEnumerator>>();
        internal static double now;
        static bool loaded;

        /// <summary>Unloads the scene: its objects, invokes and coroutines are gone; the next Step loads the new one.</summary>
        public static void Clear()
        {
            objects.Clear();
            invokes.Clear();
            coroutines.Clear();
            Gizmos.drawn.Clear();
            loaded = false;
        }

        static List<MonoBehaviour> Scripts() => objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();

        /// <summary>Awake once and OnEnable each time a script starts running, once the scene is loaded.</summary>
        internal static void Sync()
        {
            if (!loaded)
                return;
            foreach (var script in Scripts())
            {
                bool running = script.isActiveAndEnabled;
                if (!script.awoken && script.gameObject.activeInHierarchy)
                {
                    script.awoken = true;
                    Call(script, "Awake");
                }
                if (running && !script.wasRunning)
                {
                    script.wasRunning = true;
                    Call(script, "OnEnable");
                }
                script.wasRunning = running;
            }
        }

        public static void Step(float seconds)
        {
            Time.deltaTime = seconds;
            now += seconds;
            Time.time = (float)now;
            loaded = true;
            Sync();
            // Scripts that a Start activates start in this frame too.
            List<MonoBehaviour> waiting;
            while ((waiting = Scripts().Where(s => !s.started && s.isActiveAndEnabled).ToList()).Count > 0)
                foreach (var script in waiting.Where(s => s.isActiveAndEnabled))
                {
                    script.started = true;
                    Call(script, "Start");
                }
            foreach (var script in Scripts())
                if (script.isActiveAndEnabled)
                    Call(script, "FixedUpdate");
            foreach (var body in objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<Rigidbody>())
                if (!body.isKinematic)
                    body.transform.position += body.velocity * seconds;
            foreach (var script in Scripts())
                if (script.isActiveAndEnabled)
                    Call(script, "Update");
            foreach (var repeat in invokes.ToList())
                for (; repeat.next <= now + 1e-6 && repeat.script.isActiveAndEnabled; repeat.next += repeat.rate)
                    Call(repeat.script, repeat.method);
            foreach (var due in coroutines.Where(c => c.Key <= now + 1e-6).ToList())
            {
                coroutines.Remove(due);
                Resume(due.Value);
            }
        }

        internal static void Resume(IEnumerator routine)
        {
            if (routine.MoveNext())
                coroutines.Add(new KeyValuePair<double, IEnumerator>(now + ((routine.Current as WaitForSeconds)?.seconds ?? 0), routine));
        }

        internal static void Call(MonoBehaviour script, string methodName, object value = null)
        {
            var method = script.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                method?.Invoke(script, method.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }
}
