// Stands in for Unity (UnityEngine): the objects of the scene and their components, as far as the scripts use them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // Works only on a GameObject; any other Object fails the cast, where Unity also clones
            // a component together with its GameObject.
            GameObject copy = ((GameObject)(Object)original).copy();
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return (T)(Object)copy;
        }

        /// <summary>
        /// Removes the object at once, and only a GameObject, where Unity waits until the end of
        /// the frame and also destroys single components.
        /// </summary>
        public static void Destroy(Object obj)
        {
            ((GameObject)obj).destroy();
        }

        /// <summary>
        /// Does nothing here, where Unity marks the object to survive scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool destroyed;

        public Transform transform { get; }
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform(this);
            scene.Add(this);
        }

        internal bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
                if (component is T found)
                    return found;
            return default;
        }

        public T GetComponentInChildren<T>()
        {
            var found = new List<T>();
            collect(false, found);
            return found.Count > 0 ? found[0] : default;
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result)
        {
            result.Clear();
            collect(includeInactive, result);
        }

        void collect<T>(bool includeInactive, List<T> result)
        {
            if (!includeInactive && !activeInHierarchy)
                return;
            foreach (Component component in components)
                if (component is T found)
                    result.Add(found);
            foreach (Transform child in transform.children)
                child.gameObject.collect(includeInactive, result);
        }

        internal GameObject copy()
        {
            var copy = new GameObject(name) { layer = layer, active = active };
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            foreach (Component component in components)
                copy.components.Add(component.copyTo(copy));
            foreach (Transform child in transform.children)
                child.gameObject.copy().transform.attach(copy.transform);
            return copy;
        }

        internal void destroy()
        {
            transform.attach(null);
            removeFromScene();
        }

        void removeFromScene()
        {
            destroyed = true;
            scene.Remove(this);
            foreach (Transform child in transform.children)
                child.gameObject.removeFromScene();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        // A copy with the same field values, each list of its own.
        internal virtual Component copyTo(GameObject owner)
        {
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            for (Type type = GetType(); type != null; type = type.BaseType)
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (field.GetValue(copy) is IList list && !field.FieldType.IsArray)
                        field.SetValue(copy, Activator.CreateInstance(list.GetType(), list));
            return copy;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        internal override Component copyTo(GameObject owner)
        {
            var copy = (MonoBehaviour)base.copyTo(owner);
            copy.awoken = copy.started = false;
            return copy;
        }
    }
}
