// Stand-in for the Unity engine (see README): objects, components, scripts and transforms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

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

    public static void Destroy(Object obj) => Host.destroys.Add((GameObject)obj);

    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
    {
        var map = new Dictionary<object, object>();
        GameObject copy = ((GameObject)(object)original).Copy(map);
        foreach (var pair in map)
            if (pair.Key is Component from && !(from is Transform))
                for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                    foreach (var field in t.GetFields(Host.flags | System.Reflection.BindingFlags.DeclaredOnly))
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
    internal readonly List<Component> components = new List<Component>();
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
    internal readonly List<Transform> children = new List<Transform>();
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
