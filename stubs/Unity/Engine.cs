/*
 * Stand-in for the Unity player loop (no such class in Unity): it keeps the live objects, sends the
 * messages (Awake, OnEnable, Start, Update, OnDisable, OnDestroy) by name, runs coroutines, Invoke
 * and tweens, applies Destroy at the end of the frame, copies objects for Instantiate and builds
 * scenes through the builders the host registered. Also SceneManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static bool building;
        static List<GameObject> built = new List<GameObject>();
        static List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string sceneToLoad, activeScene = "";
        static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        /// <summary>Runs once a frame after the scripts' Updates (tweens hook in here).</summary>
        public static event Action LateFrame;
        /// <summary>Set by Application.Quit.</summary>
        public static bool quit;

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }
        public static IEnumerable<GameObject> Objects { get { return objects.Where(g => !g.destroyed); } }

        /// <summary>Builds a template: it gets no messages, is not in any scene and survives loads.</summary>
        public static GameObject Prefab(Func<GameObject> build)
        {
            bool was = building;
            building = true;
            GameObject go = build();
            building = was;
            MarkPrefab(go.transform);
            return go;
        }
        static void MarkPrefab(Transform t)
        {
            t.gameObject.prefab = true;
            objects.Remove(t.gameObject);
            built.Remove(t.gameObject);
            foreach (Transform c in t.children)
                MarkPrefab(c);
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            if (building)
                built.Add(go);
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            if (!methods.TryGetValue(key, out MethodInfo m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name);
                methods[key] = m;
            }
            return m;
        }

        /// <summary>Calls a message by name if the script has it; an exception is printed and the frame goes on.</summary>
        internal static void Send(Component c, string message, params object[] args)
        {
            MethodInfo m = FindMethod(c.GetType(), message);
            if (m == null || m.GetParameters().Length != args.Length)
                return;
            try
            {
                // A message's return value is dropped, so an IEnumerator Start never runs as a
                // coroutine, unlike Unity, which starts an IEnumerator Start as one.
                m.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        /// <summary>Awake (once) and OnEnable for the scripts of an object that became active, and its children.</summary>
        internal static void Wake(GameObject go)
        {
            if (building || go.prefab || !go.activeInHierarchy || go.destroyed)
                return;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (!mb.awoken)
                {
                    mb.awoken = true;
                    Send(mb, "Awake");
                }
                if (mb.enabled && go.activeInHierarchy && !mb.destroyed)
                    Send(mb, "OnEnable");
            }
            foreach (Transform t in go.transform.children.ToList())
                if (t.gameObject.active)
                    Wake(t.gameObject);
        }

        internal static void Sleep(GameObject go)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                mb.coroutines.Clear();
                if (mb.awoken && mb.enabled)
                    Send(mb, "OnDisable");
            }
            foreach (Transform t in go.transform.children.ToList())
                if (t.gameObject.active)
                    Sleep(t.gameObject);
        }

        internal static void Destroy(Object obj, float t)
        {
            if ((object)obj != null && !obj.destroyed)
                doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            // A Transform passed here destroys its whole object, while Unity refuses to destroy a
            // Transform component.
            if (obj is GameObject go)
            {
                foreach (Transform t in go.transform.children.ToList())
                    DestroyNow(t.gameObject);
                if (go.activeInHierarchy)
                    Sleep(go);
                foreach (Component c in go.components.ToList())
                    DestroyComponent(c);
                go.destroyed = true;
                go.transform.parent?.children.Remove(go.transform);
                objects.Remove(go);
            }
            else if (obj is Transform tr)
                DestroyNow(tr.gameObject);
            else if (obj is Component comp)
            {
                if (comp is Behaviour b && b.enabled && comp is MonoBehaviour m && m.awoken && comp.gameObject.activeInHierarchy)
                    Send(comp, "OnDisable");
                DestroyComponent(comp);
                comp.gameObject.components.Remove(comp);
            }
            else
                obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb && mb.awoken)
                Send(mb, "OnDestroy");
            if (c is MonoBehaviour m)
            {
                m.coroutines.Clear();
                m.invokes.Clear();
            }
            c.destroyed = true;
        }

        /// <summary>One frame: Start, Update, coroutines, Invoke, tweens, then Destroy and scene loads.</summary>
        public static void Frame()
        {
            // Each frame sends only Start, Update and the Invoke methods; Unity also sends
            // FixedUpdate and LateUpdate, which no script gets in this loop.
            Time.time += Time.deltaTime;
            Time.frameCount++;
            List<MonoBehaviour> live = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour mb in live)
                if (!mb.started && mb.awoken && mb.isActiveAndEnabled && !mb.destroyed)
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            foreach (MonoBehaviour mb in live)
                if (mb.started && mb.isActiveAndEnabled && !mb.destroyed)
                    Send(mb, "Update");
            foreach (MonoBehaviour mb in objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
            {
                foreach (Coroutine c in mb.coroutines.ToList())
                {
                    if (mb.destroyed || !mb.coroutines.Contains(c) || Time.time < c.resumeAt)
                        continue;
                    try
                    {
                        c.Step();
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e);
                        c.done = true;
                    }
                }
                mb.coroutines.RemoveAll(c => c.done);
                foreach (Invocation i in mb.invokes.ToList())
                {
                    if (mb.destroyed || Time.time < i.due)
                        continue;
                    if (i.rate > 0)
                        i.due += i.rate;
                    else
                        mb.invokes.Remove(i);
                    Send(mb, i.method);
                }
            }
            LateFrame?.Invoke();
            Input.EndFrame();
            foreach (KeyValuePair<Object, float> d in doomed.Where(d => d.Value <= Time.time).ToList())
            {
                doomed.Remove(d);
                DestroyNow(d.Key);
            }
            if (sceneToLoad != null)
                LoadNow();
        }

        static void LoadNow()
        {
            string name = sceneToLoad;
            sceneToLoad = null;
            foreach (GameObject go in objects.Where(g => g.transform.parent == null && !g.keep).ToList())
                DestroyNow(go);
            activeScene = name;
            building = true;
            // A scene name with no registered builder throws KeyNotFoundException here, where
            // Unity logs an error that the scene is not in the build.
            scenes[name]();
            building = false;
            List<GameObject> fresh = built.ToList();
            built.Clear();
            foreach (GameObject go in fresh)
                if (go.transform.parent == null)
                    Wake(go);
        }

        /// <summary>Destroys every object, kept ones too, and forgets pending work (for tests).</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.Where(g => g.transform.parent == null).ToList())
                DestroyNow(go);
            doomed.Clear();
            sceneToLoad = null;
            quit = false;
        }

        /// <summary>Copies an object with its children, components and field values; references
        /// inside the copy point at the copied parts.</summary>
        internal static T Clone<T>(T original, Transform parent, bool deferWake) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.ToList())
                if (pair.Key is Component)
                    CopyFields(pair.Key, pair.Value, map);
            if (parent != null)
                copy.transform.SetParent(parent, false);
            if (!deferWake)
                Wake(copy);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, true) { layer = source.layer, tag = source.tag, active = source.active };
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Skip(1))
                map[c] = copy.AddComponentOnly(c.GetType());
            foreach (Transform child in source.transform.children)
                CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField)) || t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
                    if (!serialized || f.IsNotSerialized || f.IsInitOnly)
                        continue;
                    object v = f.GetValue(from);
                    Type ft = f.FieldType;
                    // Object references are mapped to the copy's parts, but other lists, arrays
                    // and [Serializable] class values are handed over as the same instance, where
                    // Unity's Instantiate gives the copy its own.
                    if (v is Object o)
                        f.SetValue(to, map.TryGetValue(o, out Object m) ? m : o);
                    else if (v is Array a && typeof(Object).IsAssignableFrom(ft.GetElementType()))
                    {
                        Array n = Array.CreateInstance(ft.GetElementType(), a.Length);
                        for (int i = 0; i < a.Length; i++)
                            n.SetValue(a.GetValue(i) is Object e && map.TryGetValue(e, out Object me) ? me : a.GetValue(i), i);
                        f.SetValue(to, n);
                    }
                    else if (v is IList l && ft.IsGenericType && typeof(Object).IsAssignableFrom(ft.GetGenericArguments()[0]))
                    {
                        IList n = (IList)Activator.CreateInstance(ft);
                        foreach (object e in l)
                            n.Add(e is Object eo && map.TryGetValue(eo, out Object me) ? me : e);
                        f.SetValue(to, n);
                    }
                    else if (v == null || ft.IsValueType || ft == typeof(string) || ft.IsSerializable || ft.IsArray)
                        f.SetValue(to, v);
                }
        }
    }

    namespace SceneManagement
    {
        public struct Scene
        {
            public string name;
        }

        public static class SceneManager
        {
            /// <summary>The named scene replaces the current one at the end of the frame.</summary>
            public static void LoadScene(string sceneName) { Engine.sceneToLoad = sceneName; }
            public static Scene GetActiveScene() { return new Scene { name = Engine.activeScene }; }
        }
    }
}
