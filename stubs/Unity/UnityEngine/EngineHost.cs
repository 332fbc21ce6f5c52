// The Unity stand-in's own host API (not a Unity class): the player and the tests drive the engine through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>Folder holding the resources as &lt;path&gt;.txt (Resources.Load).</summary>
        public static string ResourcesRoot = "Resources";
        /// <summary>What Application.platform answers.</summary>
        public static RuntimePlatform Platform = RuntimePlatform.LinuxPlayer;
        /// <summary>Builds the root objects of a scene by its name (called by LoadScene).</summary>
        public static Action<string> SceneBuilder;
        /// <summary>Gives a prefab placeholder made by Resources.Load (path, object) the project's scripts it carries.</summary>
        public static Action<string, GameObject> PrefabBuilder;
        /// <summary>Exceptions thrown by scripts' callbacks and coroutines (Unity logs them and goes on).</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Action> mainThreadQueue = new List<Action>();
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        static string pendingLevel;
        static bool building;
        static int fillDepth;

        public static string SceneName { get; private set; }
        public static int FrameCount { get; private set; }
        /// <summary>Seconds of game time run so far (Time.time).</summary>
        public static float RunningTime { get { return Time.time; } }
        /// <summary>Set once Application.Quit has run.</summary>
        public static bool QuitRequested { get; private set; }

        /// <summary>File the PlayerPrefs are kept in (read on first use after it is set).</summary>
        public static string PlayerPrefsFile
        {
            get { return PlayerPrefs.file; }
            set { PlayerPrefs.Open(value); }
        }

        /// <summary>Makes a placeholder object at a path of names ("Camera/Anchor/PanelRoot"), reusing the parts that exist.</summary>
        public static GameObject CreatePlaceholder(string path)
        {
            string[] parts = path.Split('/');
            GameObject root = roots.FirstOrDefault(r => r.name == parts[0] && !r.destroyed);
            if (root == null)
                root = new GameObject(parts[0], true, false, null);
            return parts.Length == 1 ? root : root.transform.Find(string.Join("/", parts, 1, parts.Length - 1)).gameObject;
        }

        /// <summary>Destroys the objects of the loaded scene and builds the named one (Awake/OnEnable run once all its objects exist).</summary>
        public static void LoadScene(string name)
        {
            pendingLevel = null;
            foreach (GameObject go in roots.ToArray())
                DestroyNow(go);
            roots.Clear();
            routines.Clear();
            SceneName = name;
            building = true;
            try
            {
                if (SceneBuilder != null)
                    SceneBuilder(name);
            }
            finally
            {
                building = false;
            }
            foreach (GameObject go in roots.ToArray())
                Activate(go);
        }

        /// <summary>Runs one frame: Start, Update, coroutines, then the frame's end (Destroy, LoadLevel).</summary>
        public static void RunFrame(float deltaTime = 1f / 30)
        {
            FrameCount++;
            Time.deltaTime = deltaTime;
            // Game time advances only by the deltaTime passed in, never by the wall clock as in
            // Unity.
            Time.time += deltaTime;
            Action[] queued;
            lock (mainThreadQueue)
            {
                queued = mainThreadQueue.ToArray();
                mainThreadQueue.Clear();
            }
            foreach (Action a in queued)
                Guard(a);
            List<MonoBehaviour> live = LiveBehaviours();
            foreach (MonoBehaviour mb in live)
                if (!mb.started && IsLive(mb))
                {
                    mb.started = true;
                    Call(mb, "Start", null);
                }
            foreach (MonoBehaviour mb in live)
                if (mb.started && IsLive(mb))
                    Call(mb, "Update", null);
            foreach (Coroutine r in routines.ToArray())
            {
                if (r.done)
                    continue;
                if (!IsLive(r.owner, false))
                    r.done = true;
                else if (r.Ready)
                    r.Step();
            }
            routines.RemoveAll(r => r.done);
            EndOfFrame();
        }

        /// <summary>Runs frames until the given seconds of game time have passed (or the program quit).</summary>
        public static void RunFor(float seconds, float deltaTime = 1f / 30)
        {
            float end = Time.time + seconds;
            while (Time.time < end - 0.0001f && !QuitRequested)
                RunFrame(deltaTime);
        }

        /// <summary>Handles what Unity does at a frame's end: pending Destroy calls, then a pending LoadLevel.</summary>
        public static void EndOfFrame()
        {
            while (destroyQueue.Count > 0)
            {
                Object o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(o);
            }
            if (pendingLevel != null && !QuitRequested)
                LoadScene(pendingLevel);
        }

        /// <summary>The object at a path of names from a root ("Root/Child/Grand"); "name[i]" picks the i-th of same-named siblings. Never makes placeholders.</summary>
        public static GameObject Find(string path)
        {
            List<Transform> level = roots.Select(r => r.transform).ToList();
            Transform found = null;
            foreach (string part in path.Trim('/').Split('/'))
            {
                string name = part;
                int index = 0;
                int bracket = part.LastIndexOf('[');
                if (bracket > 0 && part.EndsWith("]") && int.TryParse(part.Substring(bracket + 1, part.Length - bracket - 2), out index))
                    name = part.Substring(0, bracket);
                found = level.Where(t => t.m_GameObject.name == name && !t.destroyed).Skip(index).FirstOrDefault();
                if (found == null)
                    return null;
                level = found.children;
            }
            return found == null ? null : found.m_GameObject;
        }

        /// <summary>The path Find takes for this object (with "[i]" for the 2nd and later of same-named siblings).</summary>
        public static string PathOf(GameObject go)
        {
            Transform t = go.transform;
            IList<Transform> siblings = t.m_Parent != null ? t.m_Parent.children : (IList<Transform>)roots.Select(r => r.transform).ToList();
            int index = siblings.Where(s => s.m_GameObject.name == go.name).ToList().IndexOf(t);
            string part = index > 0 ? go.name + "[" + index + "]" : go.name;
            return t.m_Parent == null ? part : PathOf(t.m_Parent.m_GameObject) + "/" + part;
        }

        /// <summary>The scene's active objects, parents before children.</summary>
        public static IEnumerable<GameObject> ActiveObjects(GameObject under = null)
        {
            List<GameObject> list = new List<GameObject>();
            if (under != null)
            {
                if (under.activeInHierarchy)
                    CollectActive(under.transform, list);
            }
            else
                foreach (GameObject r in roots.ToArray())
                    CollectActive(r.transform, list);
            return list;
        }

        static void CollectActive(Transform t, List<GameObject> list)
        {
            if (!t.m_GameObject.m_Active || t.destroyed)
                return;
            list.Add(t.m_GameObject);
            foreach (Transform c in t.children)
                CollectActive(c, list);
        }

        /// <summary>Calls the method by name on every MonoBehaviour of the object (public or not); returns how many had it.</summary>
        public static int SendMessage(GameObject go, string methodName, object value)
        {
            int count = 0;
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.destroyed && Call(mb, methodName, value))
                    count++;
            }
            return count;
        }

        /// <summary>The object's components (Transform first), without adding any.</summary>
        public static IList<Component> Components(GameObject go)
        {
            return go.components.AsReadOnly();
        }

        /// <summary>Runs an action on the frame thread at the start of the next frame (thread-safe).</summary>
        public static void QueueOnFrame(Action action)
        {
            lock (mainThreadQueue)
                mainThreadQueue.Add(action);
        }

        internal static void ReportError(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null)
                e = e.InnerException;
            Errors.Add(e);
            Debug.LogError(e);
        }

        static void Guard(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                ReportError(e);
            }
        }

        // ---- lifecycle ----

        static bool IsLive(MonoBehaviour mb, bool needEnabled = true)
        {
            return !mb.destroyed && !mb.m_GameObject.asset && (mb.m_Enabled || !needEnabled) && mb.m_GameObject.activeInHierarchy;
        }

        static List<MonoBehaviour> LiveBehaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in ActiveObjects())
                foreach (Component c in go.components)
                    if (c is MonoBehaviour && ((MonoBehaviour)c).m_Enabled)
                        list.Add((MonoBehaviour)c);
            return list;
        }

        static MethodInfo FindMethod(Type type, string name, object value)
        {
            string key = type.FullName + ":" + name + ":" + (value == null ? "" : value.GetType().FullName);
            MethodInfo found;
            lock (methods)
                if (methods.TryGetValue(key, out found))
                    return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition)
                        continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0 || ps.Length == 1 && (value == null || ps[0].ParameterType.IsInstanceOfType(value) || value is string))
                    {
                        if (found == null || ps.Length == 1 && value != null)
                            found = m;
                    }
                }
            lock (methods)
                methods[key] = found;
            return found;
        }

        /// <summary>Calls a message method if the behaviour has one; an IEnumerator result runs as a coroutine.</summary>
        internal static bool Call(MonoBehaviour mb, string name, object value)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, value);
            if (m == null)
                return false;
            object[] args = null;
            if (m.GetParameters().Length == 1)
            {
                Type pt = m.GetParameters()[0].ParameterType;
                object arg = value;
                // A string argument that does not fit the parameter is converted here ("3" to an
                // int, "x,y" to a Vector2), where Unity's SendMessage does no such conversion. A
                // failed conversion returns false, so SendMessage does not count this behaviour.
                if (arg is string && !pt.IsInstanceOfType(arg))
                {
                    try
                    {
                        if (pt == typeof(Vector2))
                        {
                            // a drag's delta, given as "x,y"
                            string[] xy = ((string)arg).Split(',');
                            arg = new Vector2(float.Parse(xy[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(xy[1], System.Globalization.CultureInfo.InvariantCulture));
                        }
                        else
                            arg = Convert.ChangeType(arg, pt);
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
                args = new object[] { arg };
            }
            try
            {
                IEnumerator e = m.Invoke(mb, args) as IEnumerator;
                if (e != null)
                    StartRoutine(mb, e);
            }
            catch (Exception e)
            {
                ReportError(e);
            }
            return true;
        }

        internal static Type FindType(string className)
        {
            Type found;
            lock (types)
                if (types.TryGetValue(className, out found))
                    return found;
            foreach (Assembly a in System.Runtime.Loader.AssemblyLoadContext.GetLoadContext(typeof(EngineHost).Assembly).Assemblies)
                foreach (Type t in GetTypes(a))
                    if (t.Name == className && typeof(Component).IsAssignableFrom(t))
                    {
                        lock (types)
                            types[className] = t;
                        return t;
                    }
            throw new ArgumentException("No component class named " + className);
        }

        static Type[] GetTypes(Assembly a)
        {
            try
            {
                return a.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null).ToArray();
            }
        }

        static Component Attach(GameObject go, Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = go;
            go.components.Add(c);
            return c;
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == typeof(Transform))
                return go.transform;
            Component c = Attach(go, type);
            if (go.placeholder)
                FillFields(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && !building && !go.asset && go.activeInHierarchy)
                Wake(mb);
            return c;
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake", null);
            }
            if (mb.m_Enabled && !mb.onEnableCalled && !mb.destroyed && mb.m_GameObject.activeInHierarchy)
            {
                mb.onEnableCalled = true;
                Call(mb, "OnEnable", null);
            }
        }

        static void Sleep(MonoBehaviour mb)
        {
            if (mb.onEnableCalled)
            {
                mb.onEnableCalled = false;
                Call(mb, "OnDisable", null);
            }
        }

        // The inspector's part on placeholders: null public GameObject/Component fields get children named after them
        // (null arrays of them empty arrays, null elements children named field+index).
        static void FillFields(Component c)
        {
            // Unity leaves null fields null. Here the filling stops four nested placeholder fills
            // deep (fillDepth 0 to 3), so placeholders made for fields do not keep filling their
            // own fields without end.
            if (fillDepth > 3)
                return;
            fillDepth++;
            try
            {
                bool stub = c.GetType().Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    Type ft = f.FieldType;
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
                        continue;
                    if (ft.IsArray && IsSceneType(ft.GetElementType(), stub))
                    {
                        Array arr = (Array)f.GetValue(c);
                        if (arr == null)
                            f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                        else
                            for (int i = 0; i < arr.Length; i++)
                                if (arr.GetValue(i) == null)
                                    arr.SetValue(Placeholder(c, f.Name + i, ft.GetElementType()), i);
                    }
                    else if (IsSceneType(ft, stub) && f.GetValue(c) == null)
                        f.SetValue(c, Placeholder(c, f.Name, ft));
                }
            }
            finally
            {
                fillDepth--;
            }
        }

        static bool IsSceneType(Type t, bool stub)
        {
            return t == typeof(GameObject) && !stub || typeof(Component).IsAssignableFrom(t) && !t.IsAbstract;
        }

        // A field of one of the project's script types takes such a script on the object or a parent when there is one.
        static object Placeholder(Component owner, string name, Type type)
        {
            if (type.Assembly != typeof(Object).Assembly)
                for (Transform t = owner.transform; t != null; t = t.m_Parent)
                {
                    Component near = t.m_GameObject.FindComponent(type);
                    if (near != null && near != owner)
                        return near;
                }
            Transform child = owner.transform.Find(name);
            if (type == typeof(GameObject))
                return child.m_GameObject;
            return child.m_GameObject.GetComponent(type);
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now && !wasActive)
                Activate(go);
            else if (!now && wasActive)
                Deactivate(go);
        }

        static void Activate(GameObject go)
        {
            if (building || go.asset || !go.activeInHierarchy)
                return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour && !c.destroyed)
                    Wake((MonoBehaviour)c);
            foreach (Transform t in go.transform.children.ToArray())
                if (t.m_GameObject.m_Active)
                    Activate(t.m_GameObject);
        }

        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour)
                    Sleep((MonoBehaviour)c);
            foreach (Transform t in go.transform.children.ToArray())
                if (t.m_GameObject.m_Active)
                    Deactivate(t.m_GameObject);
            foreach (Coroutine r in routines)
                if (!r.owner.m_GameObject.activeInHierarchy)
                    r.done = true;
        }

        internal static void EnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || !mb.awoken || mb.m_GameObject.asset || !mb.m_GameObject.activeInHierarchy)
                return;
            if (mb.m_Enabled)
                Wake(mb);
            else
                Sleep(mb);
        }

        internal static void SetParent(Transform t, Transform parent)
        {
            if (t.m_Parent == parent || parent == t) // Unity refuses a transform as its own parent
                return;
            GameObject go = t.m_GameObject;
            bool was = go.activeInHierarchy;
            if (t.m_Parent != null)
                t.m_Parent.children.Remove(t);
            else
                roots.Remove(go);
            t.m_Parent = parent;
            if (parent != null)
            {
                parent.children.Add(t);
                go.asset = parent.m_GameObject.asset;
            }
            else if (!go.asset)
                roots.Add(go);
            ActiveChanged(go, was);
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine r = new Coroutine();
            r.owner = owner;
            r.stack.Push(routine);
            routines.Add(r);
            r.Step();
            return r;
        }

        // ---- destruction ----

        internal static void QueueDestroy(Object o)
        {
            if (!destroyQueue.Contains(o))
                destroyQueue.Add(o);
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed)
                return;
            GameObject go = o as GameObject;
            Component c = o as Component;
            // A Transform given to Destroy matches none of these branches and is ignored silently,
            // whereas Unity refuses it with an error.
            if (go != null)
            {
                DestroyTree(go);
                Transform t = go.transform;
                if (t.m_Parent != null)
                    t.m_Parent.children.Remove(t);
                else
                    roots.Remove(go);
            }
            else if (c != null && !(c is Transform))
            {
                DestroyComponent(c);
                c.m_GameObject.components.Remove(c);
                if (c.m_GameObject.placeholder)
                {
                    if (c.m_GameObject.removedTypes == null)
                        c.m_GameObject.removedTypes = new HashSet<Type>();
                    c.m_GameObject.removedTypes.Add(c.GetType());
                }
            }
            else if (c == null)
                o.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray())
                DestroyTree(child.m_GameObject);
            foreach (Component c in go.components.ToArray())
                DestroyComponent(c);
            go.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && !mb.destroyed)
            {
                Sleep(mb);
                if (mb.awoken)
                    Call(mb, "OnDestroy", null);
            }
            c.destroyed = true;
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original)
        {
            GameObject go = original as GameObject;
            Component comp = original as Component;
            if (go == null && comp == null)
                return original.ShallowCopy();
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject src = go ?? comp.m_GameObject;
            GameObject copy = CopyNodes(src, null, map);
            copy.name = src.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.ToArray())
                if (pair.Key is Component && !(pair.Key is Transform))
                    CopyFields((Component)pair.Key, (Component)pair.Value, map);
            Activate(copy);
            return map[original];
        }

        static GameObject CopyNodes(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject dst = new GameObject(src.name, src.placeholder, false, parent);
            dst.m_Active = src.m_Active;
            if (src.removedTypes != null)
                dst.removedTypes = new HashSet<Type>(src.removedTypes);
            dst.transform.localPosition = src.transform.localPosition;
            dst.transform.localScale = src.transform.localScale;
            dst.transform.eulerAngles = src.transform.eulerAngles;
            map[src] = dst;
            map[src.transform] = dst.transform;
            foreach (Component c in src.components)
                if (!(c is Transform) && !c.destroyed)
                    map[c] = Attach(dst, c.GetType());
            foreach (Transform t in src.transform.children)
                if (!t.destroyed)
                    CopyNodes(t.m_GameObject, dst.transform, map);
            return dst;
        }

        // Copies what Unity serializes: public fields (all fields of the stand-in's own NGUI classes), references into the copied tree remapped.
        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            Behaviour b = src as Behaviour;
            if (b != null)
                ((Behaviour)dst).m_Enabled = b.m_Enabled;
            for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool stub = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Only public fields of project classes are copied. Private fields marked
                    // SerializeField, which Unity's Instantiate copies, keep the values the new
                    // instance was created with.
                    if (!f.IsPublic && !stub || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType))
                        continue;
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            Object mapped;
            if ((object)o != null && map.TryGetValue(o, out mapped))
                return mapped;
            Array arr = value as Array;
            if (arr != null && typeof(Object).IsAssignableFrom(arr.GetType().GetElementType()))
            {
                Array copy = (Array)arr.Clone();
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            // Values that are neither Objects nor arrays of them, such as lists or serializable
            // class instances, are shared between original and clone here, whereas Unity gives the
            // clone its own copy.
            return value;
        }

        // ---- Resources, Find, Quit ----

        internal static Object LoadAsset(string path, Type type)
        {
            string key = path + "|" + type.FullName;
            Object found;
            if (assets.TryGetValue(key, out found))
                return found;
            string file = System.IO.Path.Combine(ResourcesRoot, path + ".txt");
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if ((type == typeof(Object) || type == typeof(TextAsset)) && System.IO.File.Exists(file))
                found = new TextAsset(System.IO.File.ReadAllText(file, Encoding.UTF8));
            else if (type == typeof(Object) || type == typeof(GameObject))
            {
                GameObject prefab = new GameObject(name, true, true, null);
                if (PrefabBuilder != null)
                    PrefabBuilder(path, prefab);
                found = prefab;
            }
            else if (typeof(Component).IsAssignableFrom(type))
                found = type.IsAbstract ? null : new GameObject(name, true, true, null).GetComponent(type);
            else
                found = (Object)Activator.CreateInstance(type, true);
            if ((object)found != null && !(found is Component))
                found.name = name;
            assets[key] = found;
            return found;
        }

        internal static GameObject FindActive(string name)
        {
            bool rooted = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in ActiveObjects())
            {
                if (go.name != parts[0] || rooted && go.transform.m_Parent != null)
                    continue;
                Transform t = go.transform;
                for (int i = 1; i < parts.Length && t != null; i++)
                    t = t.children.FirstOrDefault(c => c.m_GameObject.name == parts[i] && c.m_GameObject.m_Active && !c.destroyed);
                if (t != null)
                    return t.m_GameObject;
            }
            return null;
        }

        internal static void RequestLevel(string name)
        {
            pendingLevel = name;
        }

        internal static void Quit()
        {
            if (QuitRequested)
                return;
            foreach (GameObject go in ActiveObjects())
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour && ((MonoBehaviour)c).awoken)
                        Call((MonoBehaviour)c, "OnApplicationQuit", null);
            QuitRequested = true;
        }
    }
}
