// Stand-in for Unity's UnityEngine.GameObject, Component and Transform (the engine is not rebuilt here): a hierarchy of named objects with components; no positions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        /// <summary>False for a loaded prefab (a template): not in the scene, never awake.</summary>
        internal readonly bool live;
        bool active = true;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool live)
        {
            this.name = name;
            this.live = live;
            transform = (Transform)Attach(typeof(Transform));
            if (live)
            {
                Engine.objects.Add(this);
            }
        }

        public Transform transform { get; }

        public bool activeSelf => active;

        public bool activeInHierarchy => live && !destroyed && active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy)
            {
                Engine.ActiveChanged(this, !was);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>Adds the [RequireComponent] types first; on an active object Awake and OnEnable run before it returns.</summary>
        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent need in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                // Only the first type named by each RequireComponent is checked and added here,
                // whereas Unity also adds the second and third types that such an attribute can
                // name.
                if (GetComponent(need.m_Type0) is null)
                {
                    AddComponent(need.m_Type0);
                }
            }
            Component c = Attach(componentType);
            Engine.Wake(c);
            return c;
        }

        internal Component Attach(Type componentType)
        {
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.gameObject = this;
            components.Add(c);
            if (live && c is Behaviour b)
            {
                Engine.behaviours.Add(b);
            }
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);

        /// <summary>Depth first, this object included; only active objects count.</summary>
        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy)
            {
                return default(T);
            }
            object found = GetComponent(typeof(T));
            foreach (Transform child in transform.children)
            {
                found = found ?? child.gameObject.GetComponentInChildren<T>();
            }
            return (T)found;
        }

        /// <summary>The first active object with that name.</summary>
        public static GameObject Find(string name) => Engine.objects.Find(go => go.name == name && go.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public Component GetComponent(Type type) => gameObject.GetComponent(type);

        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        internal Transform()
        {
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public int childCount => children.Count;

        public void SetParent(Transform newParent)
        {
            if (ReferenceEquals(newParent, parentTransform))
            {
                return;
            }
            bool was = gameObject.activeInHierarchy;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (was != gameObject.activeInHierarchy)
            {
                Engine.ActiveChanged(gameObject, !was);
            }
        }

        /// <summary>A child by name, or a path of names separated by '/'.</summary>
        public Transform Find(string childName)
        {
            Transform t = this;
            foreach (string part in childName.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t is null)
                {
                    return null;
                }
            }
            return t;
        }

        public Transform GetChild(int index) => children[index];

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }
}
