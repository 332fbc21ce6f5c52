// Stand-in for Unity's GameObject and Transform (hierarchy, activation, components, placeholders).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool m_Active = true;
        // placeholder: stands for scene/prefab content the stand-in does not have (lenient Find/GetComponent).
        // asset: a prefab loaded by Resources.Load; it is not in the scene and gets no lifecycle calls.
        internal bool placeholder, asset;
        internal HashSet<Type> removedTypes;
        readonly Transform m_Transform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false, false, null)
        {
        }

        internal GameObject(string name, bool placeholder, bool asset, Transform parent)
        {
            this.name = name;
            this.placeholder = placeholder;
            this.asset = asset;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            components.Add(m_Transform);
            if (parent != null)
            {
                m_Transform.m_Parent = parent;
                parent.children.Add(m_Transform);
            }
            else if (!asset)
                EngineHost.roots.Add(this);
        }

        public Transform transform { get { return m_Transform; } }

        /// <summary>
        /// layer always reads 0 here and cannot be set, while Unity returns the layer the
        /// GameObject was given.
        /// </summary>
        public int layer { get { return 0; } }

        public bool activeSelf { get { return m_Active; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_Active)
                        return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_Active == value)
                return;
            bool was = activeInHierarchy;
            m_Active = value;
            EngineHost.ActiveChanged(this, was);
        }

        public static GameObject Find(string name)
        {
            return EngineHost.FindActive(name);
        }

        public Component AddComponent(string className)
        {
            return EngineHost.AddComponent(this, EngineHost.FindType(className));
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)EngineHost.AddComponent(this, typeof(T));
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)GetComponent(typeof(T));
        }

        internal Component GetComponent(Type type)
        {
            Component c = FindComponent(type);
            if (c != null)
                return c;
            // On a placeholder that is not destroyed, a missing non-abstract type not listed in
            // removedTypes is added and returned here, whereas Unity's GetComponent returns null
            // when no such component is attached.
            return Lenient(type) ? EngineHost.AddComponent(this, type) : null;
        }

        internal Component FindComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c))
                    return c;
            return null;
        }

        bool Lenient(Type type)
        {
            return placeholder && !destroyed && !type.IsAbstract && (removedTypes == null || !removedTypes.Contains(type));
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            T[] all = GetComponentsInChildren<T>();
            if (all.Length > 0)
                return all[0];
            return Lenient(typeof(T)) ? AddComponent<T>() : null;
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            List<T> list = new List<T>();
            Collect(m_Transform, list);
            return list.ToArray();
        }

        static void Collect<T>(Transform t, List<T> list) where T : Component
        {
            if (!t.m_GameObject.m_Active)
                return;
            foreach (Component c in t.m_GameObject.components)
                if (c is T)
                    list.Add((T)c);
            foreach (Transform child in t.children)
                Collect(child, list);
        }

        /// <summary>Calls every method of that name on the object's MonoBehaviours (with the argument when it takes one).</summary>
        public void SendMessage(string methodName, object value = null)
        {
            EngineHost.SendMessage(this, methodName, value);
        }
    }

    public class Transform : Component
    {
        internal Transform m_Parent;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 eulerAngles;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        public Transform parent
        {
            get { return m_Parent; }
            set { EngineHost.SetParent(this, value); }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>
        /// Rotate only adds the angles to eulerAngles component by component here, whereas Unity
        /// composes the rotation in local space, so several rotations over more than one axis can
        /// end differently.
        /// </summary>
        public void Rotate(Vector3 euler)
        {
            eulerAngles = eulerAngles + euler;
        }

        /// <summary>Finds a child by name or by path ("a/b"); on a placeholder a missing child is made.</summary>
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children)
                    if (c.m_GameObject.name == part && !c.destroyed)
                    {
                        next = c;
                        break;
                    }
                if (next == null)
                {
                    GameObject go = t.m_GameObject;
                    if (!go.placeholder || go.destroyed)
                        return null;
                    next = new GameObject(part, true, go.asset, t).transform;
                }
                t = next;
            }
            return t;
        }

        public Transform FindChild(string name)
        {
            return Find(name);
        }
    }
}
