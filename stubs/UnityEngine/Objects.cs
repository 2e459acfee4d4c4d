// A stand-in for the Unity engine: game objects, components, the frame step, time, input and layers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class GameObject
    {
        public string name;
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        /// <summary>
        /// Only this object's flag is set, so its children keep running; in Unity an inactive
        /// parent also deactivates its children.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            // Unity calls Awake and OnEnable of a new script at once; here nothing runs until the
            // next Engine.Step calls Start.
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>() =>
            components.OfType<T>().Concat(transform.children.SelectMany(child => child.gameObject.GetComponentsInChildren<T>())).ToArray();

        public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(o => o.activeSelf && o.tag == tag);

        /// <summary>Calls the named message on every started script of this object while it is active.</summary>
        internal void Send(string message, params object[] args)
        {
            foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().ToArray())
            {
                // The enabled flag is not checked, so a disabled script still gets every message,
                // unlike in Unity.
                if (activeSelf && script.started)
                {
                    Engine.Call(script, message, args);
                }
            }
        }
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
    }

    public class Transform : Component
    {
        /// <summary>A world position: the parent only groups and orders its children.</summary>
        public Vector3 position;
        public Vector3 eulerAngles;
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public int GetSiblingIndex() =>
            (parent?.children ?? Engine.objects.Select(o => o.transform).Where(t => t.parent == null).ToList()).IndexOf(this);

        public void Translate(Vector3 translation) => position += translation;

        public void Rotate(float xAngle, float yAngle, float zAngle) => eulerAngles += new Vector3(xAngle, yAngle, zAngle);
    }

    /// <summary>The host's side: the scene's objects and one frame step over them.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();

        /// <summary>Empties the scene and the input.</summary>
        public static void Clear()
        {
            objects.Clear();
            Input.axes.Clear();
            Physics2D.contacts.Clear();
        }

        public static void Step()
        {
            foreach (GameObject o in Active())
            {
                foreach (MonoBehaviour script in o.components.OfType<MonoBehaviour>().Where(s => !s.started).ToArray())
                {
                    script.started = true;
                    Call(script, "Start");
                }
            }
            SendAll("FixedUpdate");
            Physics2D.Simulate();
            foreach (ParticleSystem system in Active().SelectMany(o => o.components.OfType<ParticleSystem>()))
            {
                system.Simulate(Time.deltaTime);
            }
            SendAll("Update");
            SendAll("LateUpdate");
        }

        internal static GameObject[] Active() => objects.Where(o => o.activeSelf).ToArray();

        internal static void Call(MonoBehaviour script, string message, params object[] args) =>
            script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(script, args);

        private static void SendAll(string message)
        {
            foreach (GameObject o in Active())
            {
                o.Send(message);
            }
        }
    }

    public static class Time
    {
        /// <summary>The time of one step, set by the host.</summary>
        public static float deltaTime = 0.02f;
        public static float fixedDeltaTime => deltaTime;
    }

    public static class Input
    {
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static void SetAxisRaw(string axisName, float value) => axes[axisName] = value;
        /// <summary>
        /// An axis that was never set reads 0, instead of throwing as Unity does for an undefined
        /// axis.
        /// </summary>
        public static float GetAxisRaw(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0;
    }

    public struct LayerMask
    {
        private static readonly Dictionary<string, int> layers = new Dictionary<string, int> { ["Default"] = 0 };
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        public static int NameToLayer(string layerName)
        {
            // An unknown name gets the next free number, instead of -1 as in Unity.
            if (!layers.ContainsKey(layerName))
            {
                layers[layerName] = layers.Count;
            }
            return layers[layerName];
        }

        public static int GetMask(params string[] layerNames) => layerNames.Aggregate(0, (mask, layerName) => mask | 1 << NameToLayer(layerName));
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }
}
