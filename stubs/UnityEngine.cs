// Stand-in for the Unity engine: objects that test false when missing, game objects that hold
// components and start them with Awake as the engine does, and the networking flags the host sets.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public static implicit operator bool(Object obj)
        {
            return obj != null;
        }
    }

    public class GameObject : Object
    {
        private readonly List<Component> components = new List<Component>();

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            // The engine calls Awake, private or not, as soon as the component is added.
            typeof(T).GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(component, null);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
    }
}

namespace UnityEngine.Networking
{
    public static class NetworkServer
    {
        // True where this process is the server.
        public static bool active;
    }

    public class NetworkIdentity : MonoBehaviour
    {
        public bool hasAuthority;
    }
}
