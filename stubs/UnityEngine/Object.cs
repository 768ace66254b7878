// Stand-in for Unity's UnityEngine.Object (the engine is not rebuilt here): names, the null-or-destroyed rule, Instantiate, Destroy and FindObjectsOfType.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName = "";

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        /// <summary>False for null and for a destroyed object, as in Unity.</summary>
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

        /// <summary>Unity's rule: a destroyed object equals null; two live references compare by identity.</summary>
        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(b, null))
            {
                return !a;
            }
            if (ReferenceEquals(a, null))
            {
                return !b;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other) => other is Object o ? this == o : other == null && !this;

        public override int GetHashCode() => base.GetHashCode();

        public override string ToString() => this ? name + " (" + GetType().FullName + ")" : "null";

        public static Object Instantiate(Object original) => Clone(original, null);

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Clone(original, parent);
        }

        /// <summary>Destroys at once (Unity waits for the end of the frame): OnDisable, OnDestroy, children too.</summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
            {
                Engine.DestroyGameObject(go);
            }
            else if (obj is Component c)
            {
                Engine.DestroyComponent(c);
            }
            else if (!ReferenceEquals(obj, null))
            {
                obj.destroyed = true;
            }
        }

        /// <summary>Scenes are never unloaded by this stand-in, so every object already survives a scene load.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        /// <summary>Live objects (or their components) on active GameObjects.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (GameObject go in Engine.objects)
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (go is T t)
                {
                    found.Add(t);
                }
                foreach (Component c in go.components)
                {
                    if (c is T tc)
                    {
                        found.Add(tc);
                    }
                }
            }
            return found.ToArray();
        }

        static Object Clone(Object original, Transform parent)
        {
            GameObject root = original is Component comp ? comp.gameObject : original as GameObject;
            if (root is null)
            {
                // A plain Object is copied shallowly, so reference fields such as a texture's
                // pixel array stay shared with the original, whereas Unity's copy gets its own
                // data.
                var copy = (Object)original.MemberwiseClone();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            // As Unity does: the whole hierarchy and every component exist, with their field values,
            // before any Awake runs; references inside the copied hierarchy point at the copies.
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<GameObject, GameObject>>();
            GameObject clone = CopyTree(root, parent, map, pairs);
            clone.name = root.name + "(Clone)";
            var made = new List<KeyValuePair<Component, Component>>();
            foreach (var pair in pairs)
            {
                foreach (Component c in pair.Key.components)
                {
                    if (!(c is Transform))
                    {
                        Component added = pair.Value.Attach(c.GetType());
                        map[c] = added;
                        made.Add(new KeyValuePair<Component, Component>(c, added));
                    }
                }
            }
            foreach (var pair in made)
            {
                CopyFields(pair.Key, pair.Value, map);
            }
            foreach (var pair in made)
            {
                Engine.Wake(pair.Value);
            }
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map,
            List<KeyValuePair<GameObject, GameObject>> pairs)
        {
            var go = new GameObject(source.name);
            go.SetActive(source.activeSelf);
            go.transform.SetParent(parent);
            map[source] = go;
            map[source.transform] = go.transform;
            pairs.Add(new KeyValuePair<GameObject, GameObject>(source, go));
            foreach (Transform child in source.transform.children)
            {
                CopyTree(child.gameObject, go.transform, map, pairs);
            }
            return go;
        }

        /// <summary>Public and [SerializeField] fields, as Unity serializes them.</summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b)
            {
                ((Behaviour)to).enabledSelf = b.enabledSelf;
            }
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || !(f.IsPublic || f.IsDefined(typeof(SerializeField))))
                    {
                        continue;
                    }
                    object value = f.GetValue(from);
                    if (value is Object o && map.TryGetValue(o, out Object mapped))
                    {
                        value = mapped;
                    }
                    // Values are copied as they are, so a list, an array or an object of a
                    // serializable class ends up shared by original and copy, and fields of types
                    // Unity does not serialize, such as a Dictionary, are copied too; Unity
                    // instead gives the copy its own deep copy and leaves fields it does not
                    // serialize at their initial values.
                    f.SetValue(to, value);
                }
            }
        }
    }
}
