// Stand-in for the Unity engine's objects (Object, GameObject, Component, Behaviour, MonoBehaviour),
// which cannot run here. It keeps Unity's behaviour for the members the scripts call.
namespace UnityEngine
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    public class Object
    {
        public string name { get; set; }

        /// <summary>
        /// Clones a game object, or a component's game object, with its children and components,
        /// their public fields copied; the clone is in the scene, awake and enabled at once.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            var source = original as GameObject ?? (original as Component).gameObject;
            var copy = GameObject.Clone(source);
            if (Engine.Started && copy.activeSelf)
            {
                Engine.Activate(copy, true);
            }
            return original is GameObject ? copy as T : copy.Components[source.Components.IndexOf(original as Component)] as T;
        }

        /// <summary>
        /// Destroys a game object at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            Engine.Destroyed.Add((GameObject)obj);
        }

        public static Object[] FindObjectsOfType(Type type, bool includeInactive)
        {
            return Engine.Objects.Where(x => includeInactive || x.activeInHierarchy).SelectMany(x => x.Components).Where(type.IsInstanceOfType).ToArray();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        internal bool IsDestroyed;

        public GameObject(string name)
        {
            this.name = name;
            this.Attach(new Transform());
            Engine.Objects.Add(this);
        }

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy => this.activeSelf && (this.transform.Parent == null || this.transform.Parent.gameObject.activeInHierarchy);

        public Transform transform { get; private set; }

        /// <summary>
        /// A Transform subclass (RectTransform) takes the place of the object's Transform.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = this.Attach(new T());
            if (Engine.Started && this.activeInHierarchy)
            {
                Engine.Wake(component);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return this.Components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Setting the state the object already has does nothing.
        /// </summary>
        public void SetActive(bool value)
        {
            if (this.activeSelf != value)
            {
                var was = this.activeInHierarchy;
                this.activeSelf = value;
                if (Engine.Started && was != this.activeInHierarchy)
                {
                    Engine.Activate(this, value);
                }
            }
        }

        internal static GameObject Clone(GameObject source)
        {
            var copy = new GameObject(source.name) { activeSelf = source.activeSelf };
            foreach (var component in source.Components)
            {
                var clone = copy.Attach((Component)Activator.CreateInstance(component.GetType()));
                foreach (var field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    field.SetValue(clone, field.GetValue(component));
                }
            }
            copy.transform.LocalPosition = source.transform.LocalPosition;
            copy.transform.rotation = source.transform.rotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (var child in source.transform.Children)
            {
                Clone(child.gameObject).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        private T Attach<T>(T component) where T : Component
        {
            component.gameObject = this;
            if (component is Transform transform)
            {
                this.Components.Remove(this.transform);
                this.transform = transform;
            }
            this.Components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        /// <summary>
        /// As in Unity, a destroyed object's transform can no longer be reached.
        /// </summary>
        public Transform transform => this.gameObject.IsDestroyed ? throw new InvalidOperationException($"The object of type '{this.GetType().Name}' has been destroyed but you are still trying to access it.") : this.gameObject.transform;

        public T GetComponent<T>()
        {
            return this.gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        internal bool Awoken;
        internal bool Started;

        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
    }
}
