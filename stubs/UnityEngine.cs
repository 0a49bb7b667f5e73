// Stand-in for the Unity engine, which cannot run here: only what src/ and the example host call.
// No rendering, gravity or collision response.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static Vector2 zero => new Vector2(0, 0);
    public static Vector2 one => new Vector2(1, 1);
    public float magnitude => MathF.Sqrt(x * x + y * y);
    public Vector2 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : zero;
    public void Normalize() => this = normalized;
    public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
    public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
    public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
    public static Vector2 operator *(float d, Vector2 a) => a * d;
    public static bool operator ==(Vector2 a, Vector2 b) => (a - b).magnitude < 1e-5f;
    public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 zero => new Vector3(0, 0, 0);
    public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
    public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : zero;
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
    public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
    public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
    /// <summary>
    /// Prints only x and y, with one decimal and no parentheses. Unity's version prints all three
    /// components in parentheses.
    /// </summary>
    public override string ToString() => $"{x:0.0},{y:0.0}";

    public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
    {
        Vector3 d = target - current;
        return d.magnitude <= maxDistanceDelta ? target : current + d * (maxDistanceDelta / d.magnitude);
    }

    // A critically damped spring, solved exactly over one frame.
    public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime)
    {
        // Uses the exact exponential and has no speed limit or overshoot guard. Unity approximates
        // the exponential with a polynomial, clamps to a maximum speed and prevents overshooting
        // the target.
        float w = 2 / smoothTime, t = Time.deltaTime, e = MathF.Exp(-w * t);
        Vector3 x = current - target, k = currentVelocity + x * w;
        currentVelocity = (currentVelocity - k * (w * t)) * e;
        return target + (x + k * t) * e;
    }
}

public struct Quaternion
{
    public static Quaternion identity => new Quaternion();
}

public static class Time
{
    public static float deltaTime, time;
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

public enum KeyCode { Space, E, Q }

// Set by the host.
public static class Input
{
    public static readonly HashSet<KeyCode> pressed = new();
    public static readonly Dictionary<string, float> axes = new();
    public static Vector3 mousePosition;
    public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
    /// <summary>
    /// Returns the value set by the host unchanged. Unity's GetAxis for keyboard axes ramps toward
    /// the target value over time.
    /// </summary>
    public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
}

public class Object
{
    internal bool destroyed;
    public virtual string name { get; set; }
    public static implicit operator bool(Object o) => o is not null && !o.destroyed;
    public static void Destroy(Object obj, float t = 0) => Engine.destroys.Add((obj, Time.time + t));
    public static GameObject Instantiate(GameObject original) => Copy(original, null, "(Clone)");

    /// <summary>
    /// The rotation argument is ignored, while Unity applies it to the clone.
    /// </summary>
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        GameObject clone = Instantiate(original);
        clone.transform.position = position;
        return clone;
    }

    static GameObject Copy(GameObject original, Transform parent, string suffix)
    {
        GameObject copy = new GameObject(original.name + suffix) { layer = original.layer };
        copy.transform.parent = parent;
        copy.transform.localPosition = original.transform.localPosition;
        copy.transform.localScale = original.transform.localScale;
        foreach (Component c in original.components.Skip(1))
        {
            // Components are copied shallowly, so any list or other reference held in a field is
            // shared with the original. Unity's Instantiate gives the clone its own copies of
            // serialized fields.
            Component k = (Component)c.MemberwiseClone();
            k.gameObject = copy;
            copy.components.Add(k);
        }
        foreach (Transform child in original.transform)
            Copy(child.gameObject, copy.transform, "");
        return copy;
    }
}

public class ScriptableObject : Object
{
    public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
}

public class Sprite : Object { }
public class AnimationClip : Object { }
public class CreateAssetMenuAttribute : Attribute { public string menuName; }
public class HideInInspectorAttribute : Attribute { }

public class GameObject : Object
{
    public int layer;
    internal readonly List<Component> components = new();
    public Transform transform => (Transform)components[0];
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public void SendMessage(string methodName, object value = null) => Engine.Send(this, methodName, value);

    public GameObject(string name)
    {
        this.name = name;
        AddComponent<Transform>();
        Engine.scene.Add(this);
    }

    public T AddComponent<T>() where T : Component, new()
    {
        T c = new T { gameObject = this };
        components.Add(c);
        return c;
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public override string name => gameObject.name;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Behaviour : Component
{
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
    public void StartCoroutine(string methodName) =>
        Engine.Resume((this, (IEnumerator)Engine.Find(this, methodName).Invoke(this, null), methodName));
    public void StopCoroutine(string methodName) => Engine.Stop(this, methodName);
}

public class Transform : Component, IEnumerable
{
    Transform parentTransform;
    readonly List<Transform> children = new();
    public Vector3 localPosition, localScale = new Vector3(1, 1, 1);
    public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

    public Transform parent
    {
        get => parentTransform;
        set
        {
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
        }
    }

    public Vector3 position
    {
        // Position ignores rotation. Only the parent's position and scale are combined, while
        // Unity also applies the parent's rotation.
        get => parent ? parent.position + Vector3.Scale(localPosition, parent.localScale) : localPosition;
        set
        {
            Vector3 d = value - (parent ? parent.position : Vector3.zero), s = parent ? parent.localScale : new Vector3(1, 1, 1);
            localPosition = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
        }
    }
}

// An 800x600 screen that shows 10 units of height.
public class Camera : Behaviour
{
    public static Camera main => Engine.scene.SelectMany(g => g.components.OfType<Camera>()).FirstOrDefault();
    static readonly Vector3 extent = new Vector3(40 / 3f, 10, 1);
    public Vector3 ViewportToWorldPoint(Vector3 p) => transform.position + Vector3.Scale(p - new Vector3(0.5f, 0.5f), extent);
    public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(new Vector3(p.x / 800, p.y / 600, p.z));

    public Vector3 WorldToViewportPoint(Vector3 p) =>
        Vector3.Scale(p - transform.position, new Vector3(1 / extent.x, 1 / extent.y, 1)) + new Vector3(0.5f, 0.5f);
}

public class Animator : Behaviour
{
    public readonly Dictionary<string, bool> bools = new();
    public readonly HashSet<string> triggers = new();
    public void SetTrigger(string name) => triggers.Add(name);
    public void SetBool(string name, bool value) => bools[name] = value;
}

public enum ForceMode2D { Force, Impulse }

public class Rigidbody2D : Component
{
    public Vector2 velocity;
    public float mass = 1;

    public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) =>
        velocity += force * ((mode == ForceMode2D.Impulse ? 1 : Time.deltaTime) / mass);
}

public class Collider2D : Behaviour { }

public class BoxCollider2D : Collider2D
{
    public Vector2 size = Vector2.one;
}

public class Collision2D
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
}

public static class Physics2D
{
    public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) => Engine.Colliders().Where(c =>
    {
        // The box size is not multiplied by the transform's scale, which Unity does.
        Vector2 p = c.transform.position, h = c.size * 0.5f;
        Vector2 near = new Vector2(Math.Clamp(point.x, p.x - h.x, p.x + h.x), Math.Clamp(point.y, p.y - h.y, p.y + h.y));
        return (near - point).magnitude <= radius;
    }).ToArray<Collider2D>();
}

// The stand-in's own frame loop, which the host runs.
public static class Engine
{
    public static readonly List<GameObject> scene = new();
    internal static readonly List<(Object obj, float at)> destroys = new();
    static List<(MonoBehaviour owner, IEnumerator routine, string name)> coroutines = new(), due = new();
    static readonly HashSet<MonoBehaviour> started = new();
    static HashSet<(Collider2D, Collider2D)> touching = new();

    public static void Reset()
    {
        scene.Clear();
        destroys.Clear();
        coroutines.Clear();
        started.Clear();
        touching.Clear();
        Time.time = 0;
    }

    public static void Step(float dt)
    {
        due = coroutines;
        coroutines = new();
        Time.deltaTime = dt;
        Time.time += dt;
        foreach (MonoBehaviour b in Behaviours().Where(started.Add))
            Call(b, "Start");
        Broadcast("FixedUpdate");
        foreach (Rigidbody2D rb in scene.SelectMany(g => g.components.OfType<Rigidbody2D>()))
            rb.transform.position += (Vector3)(rb.velocity * dt);
        Collide();
        Broadcast("Update");
        foreach (var c in due.Where(c => c.owner))
            Resume(c);
        Broadcast("LateUpdate");
        foreach (var d in destroys.Where(d => Time.time >= d.at).ToList())
        {
            destroys.Remove(d);
            Kill(d.obj);
        }
        Input.pressed.Clear();
    }

    internal static void Resume((MonoBehaviour owner, IEnumerator routine, string name) c)
    {
        if (c.routine.MoveNext())
            coroutines.Add(c);
    }

    internal static void Stop(MonoBehaviour owner, string name)
    {
        foreach (var list in new[] { coroutines, due })
            list.RemoveAll(c => c.owner == owner && c.name == name);
    }

    internal static void Send(GameObject go, string methodName, object value)
    {
        foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
            Call(b, methodName, value);
    }

    internal static MethodInfo Find(MonoBehaviour b, string methodName) =>
        b.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

    internal static List<BoxCollider2D> Colliders() =>
        scene.SelectMany(g => g.components.OfType<BoxCollider2D>()).Where(c => c.enabled).ToList();

    static IEnumerable<MonoBehaviour> Behaviours() =>
        scene.ToList().SelectMany(g => g.components.OfType<MonoBehaviour>().ToList()).Where(b => b.enabled);

    static void Broadcast(string methodName)
    {
        foreach (MonoBehaviour b in Behaviours())
            Call(b, methodName);
    }

    static void Call(MonoBehaviour b, string methodName, params object[] args)
    {
        MethodInfo m = Find(b, methodName);
        m?.Invoke(b, m.GetParameters().Length == 0 ? null : args);
    }

    // OnCollisionEnter2D reaches both objects when two enabled boxes begin to overlap.
    static void Collide()
    {
        List<BoxCollider2D> cs = Colliders();
        var now = new HashSet<(Collider2D, Collider2D)>();
        for (int i = 0; i < cs.Count; i++)
            for (int j = i + 1; j < cs.Count; j++)
            {
                Vector2 d = cs[i].transform.position - cs[j].transform.position, s = (cs[i].size + cs[j].size) * 0.5f;
                // Any two enabled boxes get OnCollisionEnter2D here, even when neither has a
                // Rigidbody2D. Unity sends collision messages only when at least one of them has a
                // Rigidbody2D.
                if (Math.Abs(d.x) < s.x && Math.Abs(d.y) < s.y && now.Add((cs[i], cs[j])) && !touching.Contains((cs[i], cs[j])))
                {
                    Send(cs[i].gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = cs[j].gameObject });
                    Send(cs[j].gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = cs[i].gameObject });
                }
            }
        touching = now;
    }

    static void Kill(Object obj)
    {
        obj.destroyed = true;
        if (obj is GameObject go)
        {
            scene.Remove(go);
            go.components.ForEach(c => c.destroyed = true);
            foreach (Transform child in go.transform)
                Kill(child.gameObject);
        }
    }
}
