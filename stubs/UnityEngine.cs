// Stand-in for the Unity engine: what src/ calls, and in Engine the engine's own part (frame step,
// scene change, gizmo pass). No gravity, collisions or rendering.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine;

public static class Engine
{
    internal static readonly List<GameObject> objects = new List<GameObject>();

    /// <summary>
    /// The scene's components of type T, inactive ones too, in the order they were added.
    /// </summary>
    public static List<T> FindAll<T>() => objects.SelectMany(o => o.components).OfType<T>().ToList();

    /// <summary>
    /// Start once before a behaviour's first update, FixedUpdate, the rigidbody step, Update.
    /// </summary>
    public static void Frame()
    {
        var behaviours = FindAll<Behaviour>();
        foreach (var b in behaviours.Where(b => b.isActiveAndEnabled && !b.started))
        {
            b.started = true;
            b.Send("Start");
        }
        // FixedUpdate runs exactly once per frame here, unlike Unity, which runs as many fixed
        // steps as the elapsed time calls for, possibly none.
        foreach (var b in behaviours.Where(b => b.isActiveAndEnabled))
            b.Send("FixedUpdate");
        foreach (var rb in FindAll<Rigidbody>().Where(r => r.gameObject.activeInHierarchy))
        {
            var turn = rb.angularVelocity * Time.fixedDeltaTime;
            rb.transform.rotation = new Quaternion(N.Quaternion.CreateFromAxisAngle(turn.normalized.n, turn.magnitude)) * rb.transform.rotation;
            rb.transform.position += rb.velocity * Time.fixedDeltaTime;
        }
        foreach (var b in behaviours.Where(b => b.isActiveAndEnabled))
            b.Send("Update");
    }

    /// <summary>
    /// Drops every object but those flagged not to be saved.
    /// </summary>
    public static void LoadScene() => objects.RemoveAll(o => (o.hideFlags & HideFlags.DontSave) == 0);

    /// <summary>
    /// The editor's gizmo pass: returns the lines that OnDrawGizmos draws.
    /// </summary>
    public static List<(Vector3 from, Vector3 to, Color color)> DrawGizmos()
    {
        Gizmos.lines.Clear();
        foreach (var b in FindAll<Behaviour>().Where(b => b.gameObject.activeInHierarchy))
            b.Send("OnDrawGizmos");
        return Gizmos.lines;
    }
}

public class Object
{
    public virtual string name { get; set; }

    public override string ToString() => $"{name} ({GetType().Name})";

    /// <summary>
    /// Any non-null reference counts as true here, unlike Unity, where a destroyed object also
    /// converts to false.
    /// </summary>
    public static implicit operator bool(Object o) => o is object;
}

public class GameObject : Object
{
    internal readonly List<Component> components = new List<Component>();
    public Transform transform { get; }
    public HideFlags hideFlags { get; set; }
    public string tag { get; set; } = "Untagged";
    public bool activeSelf { get; private set; } = true;
    public bool activeInHierarchy => activeSelf && (transform.parent?.gameObject.activeInHierarchy ?? true);

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.objects.Add(this);
    }

    /// <summary>
    /// Runs Awake on the behaviours that this makes active for the first time.
    /// </summary>
    public void SetActive(bool value)
    {
        activeSelf = value;
        // Only a pending Awake runs here, whereas Unity also sends OnEnable or OnDisable to the
        // object's behaviours when its active state changes.
        Engine.FindAll<Behaviour>().ForEach(b => b.Wake());
    }

    /// <summary>
    /// A behaviour's Awake runs now if the object is active, else once it is.
    /// </summary>
    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        components.Add(component);
        (component as Behaviour)?.Wake();
        return component;
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public override string name { get => gameObject.name; set => gameObject.name = value; }

    public bool CompareTag(string tag) => gameObject.tag == tag;

    public T[] GetComponentsInChildren<T>(bool includeInactive)
    {
        if (!includeInactive && !gameObject.activeInHierarchy) return new T[0];
        return gameObject.components.OfType<T>()
            .Concat(transform.children.SelectMany(c => c.GetComponentsInChildren<T>(includeInactive)))
            .ToArray();
    }
}

/// <summary>
/// Kept relative to the parent, so a child follows it.
/// </summary>
public class Transform : Component
{
    internal readonly List<Transform> children = new List<Transform>();
    private Transform _parent;
    private Vector3 localPosition;
    private Quaternion localRotation = new Quaternion(N.Quaternion.Identity);

    public Vector3 position
    {
        // Positions ignore scale here, unlike Unity, whose world position also applies the
        // parents' scale.
        get => _parent == null ? localPosition : _parent.position + _parent.rotation * localPosition;
        set => localPosition = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
    }

    public Quaternion rotation
    {
        get => _parent == null ? localRotation : _parent.rotation * localRotation;
        set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
    }

    public Vector3 eulerAngles => rotation.eulerAngles;

    /// <summary>
    /// Keeps the world position and rotation.
    /// </summary>
    public Transform parent
    {
        get => _parent;
        set
        {
            var (p, r) = (position, rotation);
            _parent?.children.Remove(this);
            _parent = value;
            value?.children.Add(this);
            (position, rotation) = (p, r);
        }
    }
}

public class Behaviour : Component
{
    public bool enabled { get; set; } = true;
    internal bool awoken, started;
    public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;

    internal void Wake()
    {
        if (awoken || !gameObject.activeInHierarchy) return;
        awoken = true;
        Send("Awake");
    }

    internal void Send(string message)
    {
        GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
    }
}

public class MonoBehaviour : Behaviour;

public class Camera : Behaviour;

public class Collider : Component;

public class Animator : Behaviour
{
    public readonly List<string> triggersSet = new List<string>();

    /// <summary>
    /// The name is only appended to triggersSet, whereas Unity sets the named trigger parameter on
    /// the animator and keeps no such list.
    /// </summary>
    public void SetTrigger(string name) => triggersSet.Add(name);
}

/// <summary>
/// Mass 1 and unit inertia: an impulse adds to the velocity.
/// </summary>
public class Rigidbody : Component
{
    public Vector3 velocity { get; set; }
    public Vector3 angularVelocity { get; set; }

    /// <summary>
    /// The mode is ignored and the force goes straight into the velocity, unlike Unity, which
    /// applies mass and the time step as the chosen mode requires.
    /// </summary>
    public void AddForce(Vector3 force, ForceMode mode) => velocity += force;

    public void AddTorque(Vector3 torque, ForceMode mode) => angularVelocity += torque;
}

public enum ForceMode
{
    Impulse = 1
}

[Flags]
public enum HideFlags
{
    DontSave = 52,
    HideAndDontSave = 61
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z)
    {
        (this.x, this.y, this.z) = (x, y, z);
    }

    internal N.Vector3 n => new N.Vector3(x, y, z);
    public static Vector3 up => new Vector3(0, 1, 0);
    public float magnitude => n.Length();
    public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : new Vector3();

    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

/// <summary>
/// Euler angles in degrees, applied Z, then X, then Y.
/// </summary>
public struct Quaternion
{
    internal N.Quaternion n;

    internal Quaternion(N.Quaternion n)
    {
        this.n = n;
    }

    public Vector3 eulerAngles
    {
        get
        {
            var (x, y, z, w) = (n.X, n.Y, n.Z, n.W);
            return new Vector3(Degrees(MathF.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1))),
                Degrees(MathF.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y))),
                Degrees(MathF.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z))));
        }
    }

    private static float Degrees(float radians) => (radians * 180 / MathF.PI + 360) % 360;

    public static Quaternion Euler(Vector3 euler)
    {
        var r = euler * (MathF.PI / 180);
        return new Quaternion(N.Quaternion.CreateFromYawPitchRoll(r.y, r.x, r.z));
    }

    /// <summary>
    /// Turns +Z to forward, and +Y as near to upwards as it can.
    /// </summary>
    public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
    {
        var z = N.Vector3.Normalize(forward.n);
        var x = N.Vector3.Normalize(N.Vector3.Cross(upwards.n, z));
        var y = N.Vector3.Cross(z, x);
        return new Quaternion(N.Quaternion.CreateFromRotationMatrix(new N.Matrix4x4(x.X, x.Y, x.Z, 0, y.X, y.Y, y.Z, 0, z.X, z.Y, z.Z, 0, 0, 0, 0, 1)));
    }

    public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => new Quaternion(N.Quaternion.Slerp(a.n, b.n, Math.Clamp(t, 0, 1)));
    public static Quaternion Inverse(Quaternion q) => new Quaternion(N.Quaternion.Inverse(q.n));
    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.n * b.n);
    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        var r = N.Vector3.Transform(v.n, q.n);
        return new Vector3(r.X, r.Y, r.Z);
    }

    public static bool operator ==(Quaternion a, Quaternion b) => N.Quaternion.Dot(a.n, b.n) > 1 - 1e-6f;
    public static bool operator !=(Quaternion a, Quaternion b) => !(a == b);
}

public static class Time
{
    /// <summary>
    /// A fixed 0.02 here, whereas Unity measures deltaTime for each frame and exposes it read-only.
    /// </summary>
    public static float deltaTime { get; set; } = 0.02f;
    public static float fixedDeltaTime { get; set; } = 0.02f;
}

public static class Gizmos
{
    internal static readonly List<(Vector3 from, Vector3 to, Color color)> lines = new List<(Vector3, Vector3, Color)>();
    public static Color color { get; set; }

    public static void DrawLine(Vector3 from, Vector3 to) => lines.Add((from, to, color));
}

public struct Color
{
    public float r, g, b, a;
    public static Color cyan => new Color { g = 1, b = 1, a = 1 };
}

public class TooltipAttribute(string tooltip) : Attribute;

public class HeaderAttribute(string header) : Attribute;

public class RequireComponent(Type type) : Attribute;
