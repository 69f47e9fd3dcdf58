// Stand-in for the Unity engine, which does not run here: objects, components, their life cycle,
// messages, coroutines, scenes and the player loop, as far as the game's scripts use them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
#pragma warning disable 660, 661 // equality stays by reference; only == treats a destroyed object as null
    public class Object
    {
        static int lastId;
        int id = ++lastId;
        internal bool destroyed;

        public virtual string name { get; set; }

        public int GetInstanceID() => id;

        public override string ToString() => name + " (" + GetType().FullName + ")";

        static bool Gone(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static implicit operator bool(Object o) => !Gone(o);
        public static bool operator ==(Object a, Object b) => Gone(a) ? Gone(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Host.objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<T>().ToArray();

        /// <summary>
        /// Copies the object with its children and components; fields that point into the original
        /// point into the copy. The copy is active and wakes at once.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var copies = new Dictionary<Object, Object>();
            int first = Host.objects.Count;
            Copy(source, copies);
            foreach (Object copy in copies.Values)
            {
                Relink(copy, copies);
                if (copy is MonoBehaviour behaviour)
                {
                    behaviour.awoken = behaviour.started = false;
                    behaviour.routines = new List<Routine>();
                }
            }
            GameObject root = (GameObject)copies[source];
            // The copy is always set active, unlike Unity, where a copy of an inactive object
            // stays inactive.
            root.active = true;
            root.transform.parent = null;
            root.transform.position = position;
            root.transform.rotation = rotation;
            if (!Host.loading)
                Host.WakeAll(Host.objects.Skip(first).ToList());
            return (T)copies[original];
        }

        static void Copy(GameObject source, Dictionary<Object, Object> copies)
        {
            copies[source] = source.Clone();
            Host.objects.Add((GameObject)copies[source]);
            foreach (Component component in source.components)
                copies[component] = component.Clone();
            foreach (Transform child in source.transform.children)
                Copy(child.gameObject, copies);
        }

        Object Clone()
        {
            Object copy = (Object)MemberwiseClone();
            copy.id = ++lastId;
            return copy;
        }

        static void Relink(object target, Dictionary<Object, Object> copies)
        {
            for (Type type = target.GetType(); type != typeof(object); type = type.BaseType)
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(target);
                    if (value is IList list)
                    {
                        IList copy = list is Array array ? (IList)array.Clone() : (IList)Activator.CreateInstance(list.GetType(), list);
                        for (int i = 0; i < copy.Count; i++)
                            copy[i] = Map(copy[i], copies);
                        field.SetValue(target, copy);
                    }
                    else
                        field.SetValue(target, Map(value, copies));
                }
        }

        static object Map(object value, Dictionary<Object, Object> copies) =>
            value is Object o && copies.TryGetValue(o, out Object copy) ? copy : value;
    }
#pragma warning restore 660, 661

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active = true;
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            Host.objects.Add(this);
            transform = AddComponent<Transform>();
        }

        public Transform transform { get; private set; }
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal List<MonoBehaviour> Behaviours => components.OfType<MonoBehaviour>().ToList();

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy && !Host.loading)
                Host.Toggle(this, value);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour behaviour && activeInHierarchy && !Host.loading)
                Host.Wake(behaviour);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>()
        {
            T found = activeInHierarchy ? GetComponent<T>() : default;
            foreach (Transform child in transform.children)
                if (found == null)
                    found = child.gameObject.GetComponentInChildren<T>();
            return found;
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public static GameObject Find(string name) => Host.objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);

        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        /// <summary>
        /// Calls the method of that name, of any access, on each MonoBehaviour of the object.
        /// </summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (MonoBehaviour behaviour in Behaviours)
                received |= Host.Call(behaviour, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.Log("Error: SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public void SendMessage(string methodName, SendMessageOptions options) => gameObject.SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
            gameObject.SendMessage(methodName, value, options);
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field in this stub: changing it calls neither OnEnable nor OnDisable, unlike
        /// Unity.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal List<Routine> routines = new List<Routine>();

        /// <summary>
        /// Runs the named method up to its first yield at once; the frames resume it.
        /// </summary>
        public void StartCoroutine(string methodName, object value = null)
        {
            var routine = new Routine { name = methodName, body = (IEnumerator)Host.Invoke(this, Host.Method(GetType(), methodName), value) };
            routines.Add(routine);
            routine.Step(this);
        }

        public void StopCoroutine(string methodName) => routines.RemoveAll(routine => routine.name == methodName);

        public void StopAllCoroutines() => routines.Clear();
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    class Routine
    {
        internal string name;
        internal IEnumerator body;
        int frame;
        float resumeAt;

        /// <summary>
        /// null waits for the next frame, WaitForSeconds that many seconds of scaled time.
        /// </summary>
        internal void Step(MonoBehaviour owner)
        {
            if (!body.MoveNext())
            {
                owner.routines.Remove(this);
                return;
            }
            frame = Host.frameCount;
            // Only WaitForSeconds is recognised; any other yielded value waits one frame, whereas
            // Unity handles types such as WaitForEndOfFrame and WaitForFixedUpdate on their own
            // timing.
            resumeAt = Time.time + (body.Current is WaitForSeconds wait ? wait.seconds : 0f);
        }

        // The small margin keeps float sums such as 0.02 + 0.02 from missing 0.04.
        internal bool Due => Host.frameCount > frame && Time.time + 0.0001f >= resumeAt;
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    /// <summary>
    /// The host's part, which is not Unity's API: the build's scenes, the project's layers and the
    /// player loop.
    /// </summary>
    public static class Host
    {
        public static readonly string[] Layers = new string[32];
        internal static List<GameObject> objects = new List<GameObject>();
        internal static Scene active;
        internal static bool loading;
        internal static int frameCount;
        static readonly Dictionary<int, Scene> scenes = new Dictionary<int, Scene>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        static Host()
        {
            "Default,TransparentFX,Ignore Raycast,,Water,UI".Split(',').CopyTo(Layers, 0);
        }

        public static void Register(int buildIndex, string name, Action build) => scenes[buildIndex] = new Scene(name, buildIndex, build);

        /// <summary>
        /// One frame: Start for new components, physics, Update, coroutines, LateUpdate.
        /// </summary>
        public static void Frame(float seconds)
        {
            // Physics steps once per frame, and FixedUpdate is never called, unlike Unity, which
            // runs FixedUpdate on a fixed time step.
            frameCount++;
            Time.unscaledDeltaTime = seconds;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Each(b => { if (!b.started) { b.started = true; Call(b, "Start", null); } });
            Physics.Step();
            Each(b => { if (b.started) Call(b, "Update", null); });
            Each(b => { foreach (Routine routine in b.routines.Where(r => r.Due).ToList()) if (b.routines.Contains(routine)) routine.Step(b); });
            Each(b => { if (b.started) Call(b, "LateUpdate", null); });
        }

        static void Each(Action<MonoBehaviour> act)
        {
            foreach (MonoBehaviour behaviour in objects.SelectMany(go => go.Behaviours).ToList())
                if (!behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy)
                    act(behaviour);
        }

        internal static void Load(int buildIndex)
        {
            // Objects of the old scene get OnDisable but never OnDestroy, unlike a scene unload in
            // Unity.
            foreach (GameObject go in objects.Where(go => go.activeInHierarchy).ToList())
                foreach (MonoBehaviour behaviour in go.Behaviours)
                    if (behaviour.awoken && behaviour.enabled) Call(behaviour, "OnDisable", null);
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                go.components.ForEach(component => component.destroyed = true);
            }
            objects = new List<GameObject>();
            active = scenes[buildIndex];
            loading = true;
            active.build();
            loading = false;
            WakeAll(objects.ToList());
        }

        /// <summary>
        /// Wakes, in creation order, the components of these objects that are active and not yet awake.
        /// </summary>
        internal static void WakeAll(List<GameObject> created)
        {
            foreach (GameObject go in created)
                foreach (MonoBehaviour behaviour in go.Behaviours)
                    if (!behaviour.awoken && go.activeInHierarchy) Wake(behaviour);
        }

        internal static void Wake(MonoBehaviour behaviour)
        {
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake", null);
            }
            if (behaviour.enabled && behaviour.gameObject.activeInHierarchy)
                Call(behaviour, "OnEnable", null);
        }

        internal static void Toggle(GameObject go, bool on)
        {
            foreach (MonoBehaviour behaviour in go.Behaviours)
            {
                if (on)
                    Wake(behaviour);
                else if (behaviour.awoken && behaviour.enabled)
                {
                    Call(behaviour, "OnDisable", null);
                    behaviour.routines.Clear();
                }
            }
            foreach (Transform child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) Toggle(child.gameObject, on);
        }

        internal static bool Call(MonoBehaviour behaviour, string name, object value)
        {
            MethodInfo method = Method(behaviour.GetType(), name);
            if (method != null)
                Invoke(behaviour, method, value);
            return method != null;
        }

        internal static object Invoke(MonoBehaviour behaviour, MethodInfo method, object value) =>
            method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { value }, null);

        internal static MethodInfo Method(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == name);
                methods[(type, name)] = method;
            }
            return method;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Action build;

        internal Scene(string name, int buildIndex, Action build)
        {
            this.name = name;
            this.buildIndex = buildIndex;
            this.build = build;
        }

        public string name { get; }
        public int buildIndex { get; }
    }

    public static class SceneManager
    {
        /// <summary>
        /// The active scene changes as soon as LoadScene returns, unlike Unity, which completes the
        /// load in the next frame.
        /// </summary>
        public static Scene GetActiveScene() => Host.active;

        /// <summary>
        /// The current scene's objects get OnDisable and are destroyed; the scene registered under
        /// that index is built and woken.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) => Host.Load(sceneBuildIndex);
    }
}
