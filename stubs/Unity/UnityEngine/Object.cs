// Stand-in for Unity's UnityEngine.Object, Component, Behaviour, MonoBehaviour and coroutine types.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only == and != treat a destroyed object as null here; Equals is not overridden, so
    /// destroyedObject.Equals(null) is false, while Unity's Equals also treats a destroyed object
    /// as null.
    /// </summary>
    public class Object
    {
        string m_Name;
        internal bool destroyed;

        public virtual string name { get { return m_Name; } set { m_Name = value; } }

        public static void Destroy(Object obj)
        {
            if ((object)obj != null)
                EngineHost.QueueDestroy(obj);
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in EngineHost.ActiveObjects())
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c))
                        return c;
            return null;
        }

        public static Object Instantiate(Object original)
        {
            return EngineHost.Clone(original);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)EngineHost.Clone(original);
        }

        internal Object ShallowCopy()
        {
            return (Object)MemberwiseClone();
        }

        // Unity's "fake null": a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }

        public override string name
        {
            get { return m_GameObject.name; }
            set { m_GameObject.name = value; }
        }

        public T GetComponent<T>() where T : Component
        {
            return m_GameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            return m_GameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return m_GameObject.GetComponentsInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                    return;
                m_Enabled = value;
                EngineHost.EnabledChanged(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, onEnableCalled;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return EngineHost.StartRoutine(this, routine);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>A running coroutine: a stack of nested IEnumerators and what it waits for.</summary>
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        int resumeFrame;
        float resumeTime;
        WWW www;
        Coroutine inner;

        internal bool Ready
        {
            get
            {
                if (inner != null)
                    return inner.done;
                if (www != null)
                    return www.isDone;
                return EngineHost.FrameCount >= resumeFrame && Time.time >= resumeTime;
            }
        }

        internal void Step()
        {
            inner = null;
            www = null;
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    EngineHost.ReportError(e);
                    done = true;
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    done = stack.Count == 0;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator)
                {
                    stack.Push((IEnumerator)y);
                    continue;
                }
                resumeFrame = EngineHost.FrameCount + 1;
                resumeTime = 0;
                if (y is WaitForSeconds)
                    resumeTime = Time.time + ((WaitForSeconds)y).seconds;
                else if (y is WWW)
                    www = (WWW)y;
                else if (y is Coroutine)
                    inner = (Coroutine)y;
                return;
            }
        }
    }
}
