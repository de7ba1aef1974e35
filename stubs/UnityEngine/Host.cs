// Stand-in for the Unity engine (see README): the scene, the frame loop, script messages,
// coroutines and trigger messages. The host (example/, tests/) runs frames and clears the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public static class Host
{
    internal const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    internal static readonly List<GameObject> objects = new List<GameObject>();
    internal static readonly List<GameObject> destroys = new List<GameObject>();
    internal static readonly List<Routine> routines = new List<Routine>();
    static HashSet<(SphereCollider, SphereCollider)> touching = new HashSet<(SphereCollider, SphereCollider)>();

    internal class Routine
    {
        public MonoBehaviour owner;
        public string name;
        public IEnumerator body;
        public float wake;
    }

    public static void Frame()
    {
        foreach (var script in Scripts()) if (!script.awoken) Wake(script);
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
            if (script.enabled && script.gameObject.activeInHierarchy) script.Send("Update");
        foreach (var routine in waiting)
            if (routines.Contains(routine) && Time.time >= routine.wake) Step(routine);
        foreach (var gameObject in destroys.ToList())
            if (gameObject)
            {
                Activation(gameObject, () => gameObject.destroyed = true);
                gameObject.transform.parentT?.children.Remove(gameObject.transform);
                foreach (var part in Tree(gameObject)) { part.destroyed = true; objects.Remove(part); }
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
        Input.compass = new Compass();
        Input.location = new LocationService();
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
        var routine = new Routine { owner = owner, name = name, body = body };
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
        var now = new HashSet<(SphereCollider, SphereCollider)>();
        for (int i = 0; i < colliders.Count; i++)
            for (int j = i + 1; j < colliders.Count; j++)
            {
                SphereCollider a = colliders[i], b = colliders[j];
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
