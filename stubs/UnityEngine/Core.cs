// Stand-in for the Unity engine (see README): objects, components, scripts, transforms, and the
// frame loop with script messages, coroutines and trigger messages that the host runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    internal bool destroyed;
    public virtual string name { get; set; }
    internal virtual bool alive => !destroyed;

    // A destroyed object compares equal to null, as in Unity.
    public static bool operator ==(Object a, Object b) => a is null || !a.alive ? b is null || !b.alive : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => !(o is null) && o.alive;
    public override bool Equals(object o) => ReferenceEquals(this, o);
    public override int GetHashCode() => base.GetHashCode();

    /// <summary>
    /// A GameObject is queued and destroyed at the end of the frame; a component fails the cast in
    /// this stub, while Unity removes just that component.
    /// </summary>
    public static void Destroy(Object obj) => Host.destroys.Add((GameObject)obj);

    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
    {
        var map = new Dictionary<object, object>();
        GameObject copy = ((GameObject)(object)original).Copy(map);
        foreach (var pair in map)
            if (pair.Key is Component from && !(from is Transform))
                for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                    foreach (var field in t.GetFields(Host.flags | BindingFlags.DeclaredOnly))
                    {
                        object value = field.GetValue(from);
                        field.SetValue(pair.Value, value != null && map.TryGetValue(value, out object inCopy) ? inCopy : value);
                    }
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        return (T)(object)copy;
    }
}

public class GameObject : Object
{
    internal readonly List<Component> components = new();
    public string tag = "Untagged";
    public bool activeSelf { get; private set; } = true;
    public Transform transform { get; }

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Host.objects.Add(this);
    }

    public bool activeInHierarchy => alive && activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
    public void SetActive(bool value) => Host.Activation(this, () => activeSelf = value);
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    Component AddComponent(Type type)
    {
        foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            if (!components.Any(required.type.IsInstanceOfType)) AddComponent(required.type);
        // No Awake or OnEnable is sent here, so the script gets them at the start of the next
        // frame, unlike Unity, which calls Awake inside AddComponent on an active object.
        var component = (Component)Activator.CreateInstance(type, true);
        component.gameObject = this;
        components.Add(component);
        return component;
    }

    internal GameObject Copy(Dictionary<object, object> map)
    {
        var copy = new GameObject(name) { tag = tag, activeSelf = activeSelf };
        map[this] = copy;
        map[transform] = copy.transform;
        copy.transform.localPosition = transform.localPosition;
        copy.transform.localRotation = transform.localRotation;
        copy.transform.localScale = transform.localScale;
        foreach (var component in components.Skip(1))
            map[component] = copy.AddComponent(component.GetType());
        foreach (Transform child in transform)
        {
            var childCopy = child.gameObject.Copy(map).transform;
            childCopy.parentT = copy.transform;
            copy.transform.children.Add(childCopy);
        }
        return copy;
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public override string name { get => gameObject.name; set => gameObject.name = value; }
    public string tag => gameObject.tag;
    internal override bool alive => gameObject.alive;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Behaviour : Component
{
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
    internal bool awoken, started;

    // Runs the named IEnumerator method of this script up to its first yield.
    public void StartCoroutine(string methodName, object value = null)
    {
        var method = GetType().GetMethod(methodName, Host.flags);
        Host.StartCoroutine(this, methodName, (IEnumerator)method.Invoke(this, method.GetParameters().Length > 0 ? new[] { value } : null));
    }

    public void StopCoroutine(string methodName) => Host.routines.RemoveAll(r => ReferenceEquals(r.owner, this) && r.name == methodName);
    public void StopAllCoroutines() => Host.routines.RemoveAll(r => ReferenceEquals(r.owner, this));
    public static void print(object message) => Debug.Log(message);

    internal object Send(string message, params object[] args) => GetType().GetMethod(message, Host.flags)?.Invoke(this, args);
}

public class Transform : Component, IEnumerable
{
    internal Transform parentT;
    internal readonly List<Transform> children = new();
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;
    public Vector3 localScale = new Vector3(1, 1, 1);

    public Vector3 position
    {
        get => parentT is null ? localPosition : parentT.position + parentT.rotation * localPosition;
        set => localPosition = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * (value - parentT.position);
    }

    public Quaternion rotation
    {
        get => parentT is null ? localRotation : parentT.rotation * localRotation;
        set => localRotation = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value;
    }

    public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
    public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

    // Setting the parent keeps the world pose.
    public Transform parent
    {
        get => parentT;
        set => Host.Activation(gameObject, () =>
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            parentT?.children.Remove(this);
            parentT = value;
            value?.children.Add(this);
            position = worldPosition;
            rotation = worldRotation;
        });
    }

    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];
    public void LookAt(Transform target) => rotation = Quaternion.LookRotation(target.position - position, Vector3.up);
    public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
}

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public class RequireComponent : Attribute
{
    internal readonly Type type;
    public RequireComponent(Type type) { this.type = type; }
}

public class WaitForSeconds
{
    internal readonly float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

public static class Host
{
    internal const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    internal static readonly List<GameObject> objects = new();
    internal static readonly List<GameObject> destroys = new();
    internal static readonly List<Routine> routines = new();
    static HashSet<(SphereCollider, SphereCollider)> touching = new();

    internal record Routine(MonoBehaviour owner, string name, IEnumerator body)
    {
        public float wake;
    }

    public static void Frame()
    {
        foreach (var script in Scripts()) if (!script.awoken) Wake(script);
        // Time moves by a fixed step, 1/60 s unless targetFrameRate is positive, unlike Unity,
        // which measures the real frame time.
        Time.deltaTime = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
        Time.time += Time.deltaTime;
        var waiting = routines.ToList();
        foreach (var script in Scripts())
            if (script.enabled && !script.started)
            {
                script.started = true;
                if (script.Send("Start") is IEnumerator body) StartCoroutine(script, "Start", body);
            }
        Triggers();
        foreach (var script in Scripts())
            if (script.started && script.enabled && script.gameObject.activeInHierarchy) script.Send("Update");
        foreach (var routine in waiting)
            if (routines.Contains(routine) && Time.time >= routine.wake) Step(routine);
        foreach (var gameObject in destroys.ToList())
            if (gameObject)
            {
                Activation(gameObject, () => gameObject.destroyed = true);
                gameObject.transform.parentT?.children.Remove(gameObject.transform);
                foreach (var part in Tree(gameObject))
                {
                    foreach (var script in part.components.OfType<MonoBehaviour>()) if (script.awoken) script.Send("OnDestroy");
                    part.destroyed = true; objects.Remove(part);
                }
            }
        destroys.Clear();
        Input.wasHeld = Input.held;
    }

    public static void Run(int frames) { for (int i = 0; i < frames; i++) Frame(); }

    public static void RunSeconds(float seconds)
    {
        float end = Time.time + seconds;
        while (Time.time < end) Frame();
    }

    public static void Clear()
    {
        foreach (var gameObject in objects) gameObject.destroyed = true;
        objects.Clear(); destroys.Clear(); routines.Clear(); touching.Clear();
        Time.time = 0;
        Application.targetFrameRate = -1;
        Input.acceleration = Input.mousePosition = Vector3.zero;
        Input.held = Input.wasHeld = false;
        Input.compass = new();
        Input.location = new();
        Handheld.vibrations = 0;
    }

    static List<MonoBehaviour> Scripts() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
    static IEnumerable<GameObject> Tree(GameObject root) => new[] { root }.Concat(root.transform.children.SelectMany(c => Tree(c.gameObject)));
    internal static IEnumerable<SphereCollider> Colliders() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<SphereCollider>()).Where(c => c.enabled);

    static void Wake(MonoBehaviour script)
    {
        script.awoken = true;
        script.Send("Awake");
        script.Send("OnEnable");
    }

    // Sends Awake/OnEnable/OnDisable to the scripts whose activeInHierarchy the change turns;
    // a deactivated script's coroutines end.
    internal static void Activation(GameObject root, Action change)
    {
        var tree = Tree(root).ToList();
        var before = tree.Select(o => o.activeInHierarchy).ToList();
        change();
        for (int i = 0; i < tree.Count; i++)
            if (tree[i].activeInHierarchy != before[i])
                foreach (var script in tree[i].components.OfType<MonoBehaviour>().ToList())
                {
                    if (before[i])
                    {
                        routines.RemoveAll(r => ReferenceEquals(r.owner, script));
                        if (script.awoken) script.Send("OnDisable");
                    }
                    else if (!script.awoken) Wake(script);
                    else script.Send("OnEnable");
                }
    }

    internal static void StartCoroutine(MonoBehaviour owner, string name, IEnumerator body)
    {
        var routine = new Routine(owner, name, body);
        routines.Add(routine);
        Step(routine);
    }

    static void Step(Routine routine)
    {
        if (!routine.body.MoveNext()) routines.Remove(routine);
        else routine.wake = routine.body.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
    }

    // Every overlapping pair with a trigger gets Enter on its first frame, then Stay; Exit when it ends.
    static void Triggers()
    {
        var colliders = Colliders().ToList();
        HashSet<(SphereCollider, SphereCollider)> now = new();
        for (int i = 0; i < colliders.Count; i++)
            for (int j = i + 1; j < colliders.Count; j++)
            {
                SphereCollider a = colliders[i], b = colliders[j];
                // Any two sphere colliders with a trigger among them meet here, unlike Unity,
                // which also needs a Rigidbody on one of them before it sends trigger messages.
                if ((a.isTrigger || b.isTrigger) && Vector3.Distance(a.transform.position, b.transform.position) < a.radius + b.radius)
                    now.Add((a, b));
            }
        foreach (var pair in now) Send(pair, touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
        foreach (var pair in touching) if (!now.Contains(pair)) Send(pair, "OnTriggerExit");
        touching = now;
    }

    static void Send((SphereCollider a, SphereCollider b) pair, string message)
    {
        foreach (var (to, other) in new[] { (pair.a, pair.b), (pair.b, pair.a) })
            if (to.gameObject.activeInHierarchy)
                foreach (var script in to.gameObject.components.OfType<MonoBehaviour>().ToList()) script.Send(message, other);
    }
}
