// A plain stand-in of the Unity engine, with no drawing and no sound: what the scripts call, and
// Engine, the player's loop that example/ drives
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine;

public class Object
{
    public string name;
    internal bool destroyed;

    // A destroyed object compares equal to null
    public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);

    // Copies the prefab with its components and children into the active scene
    public static GameObject Instantiate(GameObject original)
    {
        GameObject copy = new GameObject(original.name);
        copy.components = original.components.Select(c => c.Clone(copy)).ToList();
        foreach (Transform child in original.transform.children)
            Instantiate(child.gameObject).transform.parent = copy.transform;
        return copy;
    }
    public static void Destroy(GameObject obj) => Engine.destroying.Add(obj);
    public static void DontDestroyOnLoad(GameObject target) => target.kept = true;
    public static T FindObjectOfType<T>() where T : Component =>
        Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
}

public class GameObject : Object
{
    public string tag;
    public Transform transform;
    internal List<Component> components = new List<Component>();
    internal bool active = true, kept;

    public GameObject(string name)
    {
        this.name = name;
        transform = new Transform { gameObject = this };
        Engine.objects.Add(this);
    }
    public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
    public void SetActive(bool value) => active = value;
    public T AddComponent<T>() where T : Component, new()
    {
        T component = new T { gameObject = this };
        components.Add(component);
        return component;
    }
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    /// <summary>
    /// Inactive children are searched too, unlike Unity's default, which returns only components on
    /// active objects.
    /// </summary>
    public T GetComponentInChildren<T>() where T : Component
    {
        T found = GetComponent<T>();
        foreach (Transform child in transform.children)
            found ??= child.gameObject.GetComponentInChildren<T>();
        return found;
    }
    /// <summary>
    /// An inactive object can be returned, unlike Unity, which gives only an active one.
    /// </summary>
    public static GameObject FindGameObjectWithTag(string tag) =>
        Engine.objects.FirstOrDefault(o => o.tag == tag);
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    internal virtual Component Clone(GameObject owner)
    {
        Component copy = (Component)MemberwiseClone();
        copy.gameObject = owner;
        return copy;
    }
}

public class Transform : Component
{
    public Vector3 position;
    internal List<Transform> children = new List<Transform>();
    Transform parentTransform;

    public Transform parent {
        get => parentTransform;
        set {
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
        }
    }
    public void SetParent(Transform newParent) => parent = newParent;
}

public class MonoBehaviour : Component
{
    internal bool awoken, started;
    internal List<IEnumerator> routines = new List<IEnumerator>();

    // Runs the routine to its first yield; Engine resumes it in the next frames
    public void StartCoroutine(IEnumerator routine)
    {
        if (routine.MoveNext()) routines.Add(routine);
    }
    /// <summary>
    /// Only non-public methods are found, so a public Start or Update is never called. Unity calls
    /// these messages whatever their access.
    /// </summary>
    internal void Send(string message) =>
        GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(this, null);
}

public class WaitForSecondsRealtime
{
    internal float until;
    public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
}

public static class Time
{
    public static float time, realtimeSinceStartup, timeScale = 1;
}

public enum KeyCode { Escape }

public static class Input
{
    internal static bool escape, mouse;
    /// <summary>
    /// Any key gives this frame's Escape flag, unlike Unity, which reports each key apart.
    /// </summary>
    public static bool GetKeyDown(KeyCode key) => escape;
    /// <summary>
    /// Any button index gives the same flag, unlike Unity.
    /// </summary>
    public static bool GetMouseButtonDown(int button) => mouse;
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, double d) => new Vector3((float)(a.x * d), (float)(a.y * d), (float)(a.z * d));
    public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
    public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";

    // Turns a's direction toward b's by t of the angle between them and blends their lengths
    public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
    {
        t = Math.Clamp(t, 0, 1);
        float lengthA = a.magnitude, lengthB = b.magnitude;
        double angle = Math.Acos((a.x * b.x + a.y * b.y + a.z * b.z) / (lengthA * lengthB));
        double length = (lengthA + (lengthB - lengthA) * t) / Math.Sin(angle);
        return a * (Math.Sin((1 - t) * angle) * length / lengthA) + b * (Math.Sin(t * angle) * length / lengthB);
    }
}

public class AudioSource : Component
{
    public float volume = 1;
    /// <summary>
    /// The empty body makes no sound, unlike Unity's AudioSource.
    /// </summary>
    public void Play() { }
}

public class LineRenderer : Component
{
    public Vector3 start, end;
    public void SetPosition(int index, Vector3 position)
    {
        if (index == 0) start = position;
        else end = position;
    }
}

public class Canvas
{
    public static void ForceUpdateCanvases() { }
}

public static class Debug
{
    public static void LogError(object message) => Console.Error.WriteLine(message);
}

public static class Engine
{
    public static Action<int> buildScene;
    public static List<GameObject> objects = new List<GameObject>();
    internal static List<GameObject> destroying = new List<GameObject>();

    // A fresh game: everything goes, time runs and that scene loads
    public static void Start(int buildIndex)
    {
        destroying.AddRange(objects);
        Time.timeScale = 1;
        SceneManager.LoadScene(buildIndex);
        EndFrame();
    }

    // One frame of 1/30 s, in which Escape or the mouse may go down, on clicked if not null
    public static void Frame(bool escape, bool mouse, GameObject clicked)
    {
        Time.realtimeSinceStartup += 1 / 30f;
        Time.time += Time.timeScale / 30;
        Input.escape = escape;
        Input.mouse = mouse;
        // Coroutines resume here, before Start and Update, whereas Unity resumes them after
        // Update.
        foreach (MonoBehaviour m in Behaviours())
            foreach (IEnumerator routine in m.routines.ToList()) {
                bool waiting = routine.Current is WaitForSecondsRealtime wait && Time.realtimeSinceStartup < wait.until;
                if (!waiting && !routine.MoveNext()) m.routines.Remove(routine);
            }
        foreach (MonoBehaviour m in Behaviours().Where(m => !m.started)) {
            m.started = true;
            m.Send("Start");
        }
        Behaviours().ForEach(m => m.Send("Update"));
        if (clicked != null) {
            clicked.GetComponent<UI.Button>()?.onClick.Invoke();
            clicked.components.OfType<MonoBehaviour>().ToList().ForEach(m => m.Send("OnMouseDown"));
        }
        EndFrame();
    }

    static List<MonoBehaviour> Behaviours() =>
        objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

    // Destroys what is due; a scene load then removes all but the kept objects, has the host
    // build the scene, wakes it and tells activeSceneChanged
    static void EndFrame()
    {
        destroying.ForEach(Kill);
        destroying.Clear();
        if (SceneManager.pending < 0)
            return;
        Scene old = SceneManager.active;
        SceneManager.active = new Scene { buildIndex = SceneManager.pending };
        SceneManager.pending = -1;
        objects.Where(o => !Kept(o)).ToList().ForEach(Kill);
        buildScene(SceneManager.active.buildIndex);
        foreach (MonoBehaviour m in Behaviours().Where(m => !m.awoken)) {
            m.awoken = true;
            m.Send("Awake");
        }
        SceneManager.activeSceneChanged?.Invoke(old, SceneManager.active);
        EndFrame();
    }

    static void Kill(GameObject obj)
    {
        obj.destroyed = true;
        obj.components.ForEach(c => { c.destroyed = true; (c as MonoBehaviour)?.Send("OnDestroy"); });
        objects.Remove(obj);
        obj.transform.children.ForEach(child => Kill(child.gameObject));
    }
    static bool Kept(GameObject obj) => obj.kept || obj.transform.parent != null && Kept(obj.transform.parent.gameObject);
}
