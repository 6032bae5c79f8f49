// Stand-in for the Unity engine: only what the plugin, the example and the tests call.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum FindObjectsSortMode { None }

    public class Object
    {
        internal static readonly List<Object> Live = new List<Object>();

        /// <summary>
        /// Each object here keeps its own name, so a component's name stays null. In Unity, a
        /// component's name is its GameObject's name.
        /// </summary>
        public string name { get; set; }

        public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode) where T : Object => Live.OfType<T>().ToArray();
    }

    public class ScriptableObject : Object { }

    public class GameObject : Object
    {
        private readonly List<Component> components = new List<Component>();

        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            Live.Add(component);
            Call(component, "Awake");
            return component;
        }

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

        public void SendMessage(string methodName)
        {
            foreach (Component component in components.ToArray()) Call(component, methodName);
        }

        /// <summary>
        /// A component without the method is skipped silently. Unity's SendMessage logs an error by
        /// default when no component receives it.
        /// </summary>
        private static void Call(Component component, string methodName) =>
            component.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                ?.Invoke(component, null);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform  transform => gameObject.transform;

        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();

        public T GetComponentInParent<T>() where T : class
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (t.GetComponent<T>() is T found) return found;
            return null;
        }
    }

    public class Transform : Component
    {
        public Transform parent { get; private set; }

        public void SetParent(Transform newParent) => parent = newParent;
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour { }

    public struct Vector3
    {
        public float x, y, z;

        public static Vector3 zero => default;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }
}
