// Stand-in for the Unity engine: what the game's scripts call, and a small player loop. No physics simulation, no rendering.
using System.Reflection;

namespace UnityEngine;

public class SerializeFieldAttribute : Attribute { }
public class HeaderAttribute(string header) : Attribute { }
public class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; public int order; }

public class Object
{
    public string name;
    /// <summary>
    /// Here an object is true whenever the reference is not null. In Unity, an object that has been
    /// destroyed also compares false.
    /// </summary>
    public static implicit operator bool(Object o) => o is not null;
    public static T FindObjectOfType<T>() where T : Object => Engine.Scripts(true).OfType<T>().FirstOrDefault();
    /// <summary>
    /// Removes a component from its GameObject at once and does nothing when given a GameObject.
    /// Unity destroys either kind, after the current Update loop.
    /// </summary>
    public static void Destroy(Object o) => (o as Component)?.gameObject.components.Remove((Component)o);
}

public class ScriptableObject : Object { }

public class GameObject : Object
{
    public readonly Transform transform;
    public readonly List<Component> components = new();
    public int layer;
    public string tag = "Untagged";
    public bool activeSelf { get; private set; } = true;
    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.objects.Add(this);
    }
    public GameObject gameObject => this;
    public void SetActive(bool value) => activeSelf = value;
    public bool CompareTag(string tag) => this.tag == tag;
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        components.Add(component);
        return component;
    }
    /// <summary>
    /// A method that no script has is skipped silently here. Unity's SendMessage by default logs an
    /// error when nothing receives it.
    /// </summary>
    public void SendMessage(string methodName, object value) => components.OfType<MonoBehaviour>().ToList().ForEach(s => s.Call(methodName, value));
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class MonoBehaviour : Component
{
    public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
    internal void Call(string methodName, object value = null) => GetType()
        .GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, value == null ? null : new[] { value });
}

public class Transform : Component
{
    private Transform parentTransform;
    public Vector3 localPosition;
    public Quaternion rotation;
    public Quaternion localRotation => rotation;
    public Vector3 position
    {
        // World position is the local position plus the parents' positions, with no parent
        // rotation or scale applied, unlike Unity.
        get => localPosition + (parentTransform?.position ?? Vector3.zero);
        set => localPosition = value - (parentTransform?.position ?? Vector3.zero);
    }
    public Transform parent
    {
        get => parentTransform;
        set => (parentTransform, localPosition) = (value, position - (value?.position ?? Vector3.zero));
    }
    public Transform GetChild(int index) => Engine.objects.Select(g => g.transform).Where(t => t.parent == this).ElementAt(index);
}

public struct Vector3(float x, float y, float z)
{
    public float x = x, y = y, z = z;
    public static Vector3 zero => new(0, 0, 0);
    public static Vector3 up => new(0, 1, 0);
    public static Vector3 forward => new(0, 0, 1);
    public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
    public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
    public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
    public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta) =>
        (target - current).magnitude <= maxDistanceDelta ? target : current + (target - current) * (maxDistanceDelta / (target - current).magnitude);
    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

public struct Quaternion
{
    private float yaw; // rotations here turn about the up axis only
    public static Quaternion LookRotation(Vector3 forward) => new() { yaw = MathF.Atan2(forward.x, forward.z) };
    public static Quaternion Slerp(Quaternion a, Quaternion b, float t) =>
        new() { yaw = a.yaw + MathF.IEEERemainder(b.yaw - a.yaw, 2 * MathF.PI) * Math.Clamp(t, 0, 1) };
    public static Vector3 operator *(Quaternion q, Vector3 v) =>
        new(v.x * MathF.Cos(q.yaw) + v.z * MathF.Sin(q.yaw), v.y, v.z * MathF.Cos(q.yaw) - v.x * MathF.Sin(q.yaw));
}

public enum ForceMode { Impulse = 1 }
public enum KeyCode { Space = 32 }

public class Rigidbody : Component
{
    public Vector3 velocity, angularVelocity;
    public bool useGravity = true;
    public float mass = 1;
    public void AddForce(Vector3 force, ForceMode mode) => velocity += force * (1 / mass);
}

public struct Bounds
{
    public Vector3 center, extents;
    public Vector3 min => center - extents;
    public Vector3 max => center + extents;
}

public class Collider : Component { }
public class SphereCollider : Collider
{
    public float radius = 0.5f;
    public Bounds bounds => new() { center = transform.position, extents = new(radius, radius, radius) };
}
public class Collision { }

public struct LayerMask
{
    public int value;
    public static implicit operator int(LayerMask mask) => mask.value;
}

public static class Physics
{
    /// <summary>
    /// Tests only sphere colliders, each as its bounding box against a box around the segment
    /// widened by radius, instead of Unity's exact capsule test.
    /// </summary>
    public static bool CheckCapsule(Vector3 start, Vector3 end, float radius, int layerMask) => Engine.objects.Any(g => g.activeSelf && (layerMask & 1 << g.layer) != 0
        && g.GetComponent<SphereCollider>() is SphereCollider c && Overlap(c.bounds.min.x, c.bounds.max.x, start.x, end.x, radius)
        && Overlap(c.bounds.min.y, c.bounds.max.y, start.y, end.y, radius) && Overlap(c.bounds.min.z, c.bounds.max.z, start.z, end.z, radius));
    private static bool Overlap(float min, float max, float start, float end, float radius) => Math.Min(start, end) - radius <= max && min <= Math.Max(start, end) + radius;
}

public class Material : Object { }
public class Renderer : Component { public bool enabled = true; public Material material; }
public class MeshRenderer : Renderer { }
public class Animator : Component
{
    public readonly Dictionary<string, bool> values = new();
    public void SetBool(string name, bool value) => values[name] = value;
    public void SetTrigger(string name) => values[name] = true;
}

public static class Input
{
    public static readonly Dictionary<string, float> axes = new();
    public static readonly HashSet<KeyCode> keysDown = new();
    public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
    public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
}

public static class Time { public static float deltaTime, time; }
public static class Debug { public static void Log(object message) => Console.WriteLine(message); }
public static class Application
{
    public static event Action quitting;
    /// <summary>
    /// Only raises quitting and lets the process go on, whereas a Unity player shuts down.
    /// </summary>
    public static void Quit() => quitting?.Invoke();
    /// <summary>
    /// Writes the URL to the console instead of opening it as Unity does.
    /// </summary>
    public static void OpenURL(string url) => Console.WriteLine(url);
}

// The player loop; the host builds each scene's objects.
public static class Engine
{
    public static readonly List<GameObject> objects = new();
    internal static readonly List<(MonoBehaviour script, string method, float due)> invokes = new();
    internal static int? nextScene;
    public static Action<int> buildScene;
    internal static List<MonoBehaviour> Scripts(bool activeOnly) =>
        objects.Where(g => g.activeSelf || !activeOnly).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
    public static void LoadScene(int scene)
    {
        nextScene = null;
        objects.Clear();
        invokes.Clear();
        buildScene(scene);
        var scripts = Scripts(false);
        scripts.ForEach(s => s.Call("Awake"));
        scripts.ForEach(s => s.Call("Start"));
    }
    public static void Frame(float deltaTime)
    {
        Time.time += Time.deltaTime = deltaTime;
        Scripts(true).ForEach(s => s.Call("Update"));
        foreach (var call in invokes.Where(i => i.due <= Time.time).ToList())
        {
            invokes.Remove(call);
            if (call.script.gameObject.components.Contains(call.script)) call.script.Call(call.method);
        }
        Input.keysDown.Clear();
        if (nextScene is int scene) LoadScene(scene);
    }
}
