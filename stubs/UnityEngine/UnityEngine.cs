// A plain stand-in of the Unity engine: only what the game's scripts call, plus the Engine class
// through which example/ plays the Unity player's part. It draws nothing and plays no sound.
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

    // A destroyed object compares equal to null, as in Unity
    public static bool operator ==(Object a, Object b)
    {
        if (a is null || a.destroyed) return b is null || b.destroyed;
        return ReferenceEquals(a, b);
    }
    public static bool operator !=(Object a, Object b) => !(a == b);

    // Copies the prefab with its components and children into the active scene
    public static GameObject Instantiate(GameObject original)
    {
        GameObject copy = new GameObject(original.name) { tag = original.tag, active = original.active };
        copy.transform.position = original.transform.position;
        foreach (Component c in original.components) {
            Component component = c.Clone();
            component.gameObject = copy;
            copy.components.Add(component);
        }
        foreach (Transform child in original.transform.children)
            Instantiate(child.gameObject).transform.SetParent(copy.transform);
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
    public T GetComponentInChildren<T>() where T : Component
    {
        T found = GetComponent<T>();
        foreach (Transform child in transform.children)
            found ??= child.gameObject.GetComponentInChildren<T>();
        return found;
    }
    public static GameObject FindGameObjectWithTag(string tag) =>
        Engine.objects.FirstOrDefault(o => o.activeInHierarchy && o.tag == tag);
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    internal virtual Component Clone() => (Component)MemberwiseClone();
}

public class Transform : Component
{
    public Vector3 position;
    internal List<Transform> children = new List<Transform>();
    Transform parentTransform;

    public Transform parent {
        get { return parentTransform; }
        set { SetParent(value); }
    }
    public void SetParent(Transform newParent)
    {
        parentTransform?.children.Remove(this);
        parentTransform = newParent;
        newParent?.children.Add(this);
    }
}

public class MonoBehaviour : Component
{
    internal bool awoken, started;

    // Runs the routine to its first yield now; Engine resumes it in later frames
    public void StartCoroutine(IEnumerator routine)
    {
        if (routine.MoveNext()) Engine.routines.Add((this, routine));
    }
    internal void Send(string message) =>
        GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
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
    public static bool GetKeyDown(KeyCode key) => key == KeyCode.Escape && escape;
    public static bool GetMouseButtonDown(int button) => button == 0 && mouse;
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
    public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";

    // Turns a's direction toward b's by t of the angle between them and blends their lengths
    public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
    {
        t = Math.Clamp(t, 0, 1);
        float lengthA = a.magnitude, lengthB = b.magnitude;
        double angle = Math.Acos(Math.Clamp((a.x * b.x + a.y * b.y + a.z * b.z) / (lengthA * lengthB), -1, 1));
        if (angle < 1e-6) return a + (b - a) * t;
        double sin = Math.Sin(angle);
        float length = lengthA + (lengthB - lengthA) * t;
        return a * (float)(Math.Sin((1 - t) * angle) / sin * length / lengthA) + b * (float)(Math.Sin(t * angle) / sin * length / lengthB);
    }
}

public class AudioSource : Component
{
    public float volume = 1;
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

// The Unity player's own loop, driven by the host
public static class Engine
{
    public static Action<int> buildScene;
    public static List<GameObject> objects = new List<GameObject>();
    internal static List<GameObject> destroying = new List<GameObject>();
    internal static List<(MonoBehaviour owner, IEnumerator routine)> routines = new List<(MonoBehaviour, IEnumerator)>();

    // A fresh game: everything goes, the clocks restart and the scene with that index loads
    public static void Start(int buildIndex)
    {
        objects.ToList().ForEach(Kill);
        routines.Clear();
        SceneManager.activeSceneChanged = null;
        Time.time = Time.realtimeSinceStartup = 0;
        Time.timeScale = 1;
        SceneManager.LoadScene(buildIndex);
        EndFrame();
    }

    // One frame of that length, in which Escape or the mouse may go down, on clicked if not null
    public static void Frame(float seconds, bool escape, bool mouse, GameObject clicked)
    {
        Time.realtimeSinceStartup += seconds;
        Time.time += seconds * Time.timeScale;
        Input.escape = escape;
        Input.mouse = mouse;
        foreach (var r in routines.ToList()) {
            bool waiting = r.routine.Current is WaitForSecondsRealtime wait && Time.realtimeSinceStartup < wait.until;
            if (r.owner == null || !waiting && !r.routine.MoveNext()) routines.Remove(r);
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
        Input.escape = Input.mouse = false;
    }

    internal static List<MonoBehaviour> Behaviours() =>
        objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

    static void EndFrame()
    {
        do {
            destroying.ForEach(Kill);
            destroying.Clear();
        } while (SceneManager.LoadPending());
    }

    internal static void Kill(GameObject obj)
    {
        obj.destroyed = true;
        obj.components.ForEach(c => c.destroyed = true);
        objects.Remove(obj);
        obj.transform.children.ForEach(child => Kill(child.gameObject));
    }
    internal static bool Kept(GameObject obj) =>
        obj.kept || obj.transform.parent != null && Kept(obj.transform.parent.gameObject);
}
