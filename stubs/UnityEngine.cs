// Stand-in for the Unity engine (UnityEngine): objects, transforms, the frame, rendering, physics and logging,
// done in the plainest way that lets the scripts of src/ run. A parent's scale is left out of world positions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BigGustave;
using UnityEngine.XR;

namespace UnityEngine;

public class Object
{
    /// <summary>
    /// Removal is immediate, where Unity waits for the end of the frame; a destroyed GameObject's
    /// children stay in Engine.objects, and a destroyed object still differs from null, unlike
    /// Unity.
    /// </summary>
    public static void Destroy(Object obj)
    {
        if (obj is Component component) component.gameObject.components.Remove(component);
        else if (obj is GameObject gameObject) Engine.objects.Remove(gameObject);
    }

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
    {
        var copy = Copy(original, parent);
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        return copy;
    }

    /// <summary>
    /// Cloned components are shallow copies: no Awake runs for them, their awake and started flags
    /// are copied, and fields pointing into the original keep pointing there, where Unity awakes
    /// the clone and remaps such references.
    /// </summary>
    static GameObject Copy(GameObject original, Transform parent)
    {
        var copy = new GameObject(original.name + "(Clone)");
        var from = original.transform;
        (copy.transform.parent, copy.transform.localPosition, copy.transform.localRotation, copy.transform.localScale) =
            (parent, from.localPosition, from.localRotation, from.localScale);
        foreach (var component in original.components.Skip(1))
        {
            var clone = (Component)component.MemberwiseClone();
            clone.gameObject = copy;
            copy.components.Add(clone);
        }
        foreach (Transform child in from) Copy(child.gameObject, copy.transform);
        return copy;
    }
}

public class GameObject : Object
{
    public string name;
    public bool activeSelf = true;
    public Transform transform;
    internal List<Component> components = new List<Component>();

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.objects.Add(this);
    }

    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        components.Add(component);
        SetActive(activeSelf);
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    /// <summary>
    /// Only this object's flag changes and Frame checks no parent, so children of a hidden object
    /// still update, unlike Unity; no OnEnable or OnDisable is called.
    /// </summary>
    public void SetActive(bool value)
    {
        activeSelf = value;
        foreach (var behaviour in components.OfType<Behaviour>().Where(b => value && !b.awake).ToArray())
        {
            behaviour.awake = true;
            Engine.Call(behaviour, "Awake");
        }
    }

    public void SendMessage(string methodName, object value)
    {
        // A method that no component has is skipped silently, where Unity by default logs an
        // error.
        foreach (var component in components.ToArray()) Engine.Call(component, methodName, value);
    }

    /// <summary>
    /// Inactive objects are found too, unlike Unity.
    /// </summary>
    public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name);
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string name => gameObject.name;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Transform : Component, IEnumerable
{
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;
    public Vector3 localScale = new Vector3(1, 1, 1);
    public Transform parent;
    List<Transform> children => Engine.objects.Select(o => o.transform).Where(t => t.parent == this).ToList();
    public int childCount => children.Count;
    public IEnumerator GetEnumerator() => children.GetEnumerator();

    public Vector3 position
    {
        get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
        set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
    }

    public Quaternion rotation
    {
        get => parent == null ? localRotation : parent.rotation * localRotation;
        set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
    }
}

public class Behaviour : Component
{
    public bool enabled = true;
    internal bool awake, started;
}

public class MonoBehaviour : Behaviour
{
    public void StartCoroutine(IEnumerator routine)
    {
        if (routine.MoveNext()) Engine.routines.Add(routine);
    }

    public static void print(object message) => Debug.Log(message);
}

// The player loop: the example runs one frame for each line of input.
public static class Engine
{
    public static List<GameObject> objects = new List<GameObject>();
    internal static List<IEnumerator> routines = new List<IEnumerator>();
    static IEnumerator[] due = new IEnumerator[0];

    public static void Frame()
    {
        foreach (var gameObject in objects.ToArray())
            foreach (var behaviour in gameObject.components.OfType<Behaviour>().ToArray())
            {
                if (!gameObject.activeSelf || !behaviour.enabled) continue;
                if (!behaviour.started) Call(behaviour, "Start");
                behaviour.started = true;
                Call(behaviour, "Update");
            }
        // Every routine in due resumes once per frame whatever it yields, so a WaitForSeconds
        // lasts one frame here rather than its seconds.
        foreach (var routine in due)
            if (!routine.MoveNext()) routines.Remove(routine);
        due = routines.ToArray();
        Input.pressed.Clear();
        InputDevices.grips.Clear();
    }

    internal static void Call(object target, string method, params object[] args) =>
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(target, args);
}

public record WaitForSeconds(float seconds);

public class HeaderAttribute(string header) : Attribute
{
    public readonly string header = header;
}

public record struct Vector3(float x, float y, float z)
{
    public static Vector3 zero => default;
    public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
    public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : zero;
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
}

public record struct Quaternion(float x, float y, float z, float w)
{
    public static Quaternion identity => new Quaternion(0, 0, 0, 1);
    public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

    // Turns about z, then x, then y.
    public static Quaternion Euler(Vector3 e) => Turn(e.y, 0, 1, 0) * Turn(e.x, 1, 0, 0) * Turn(e.z, 0, 0, 1);

    static Quaternion Turn(float degrees, float x, float y, float z)
    {
        float sin = MathF.Sin(degrees * MathF.PI / 360);
        return new Quaternion(x * sin, y * sin, z * sin, MathF.Cos(degrees * MathF.PI / 360));
    }

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        var p = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
        return new Vector3(p.x, p.y, p.z);
    }
}

public record struct Color(float r, float g, float b, float a = 1)
{
    public static Color white => new Color(1, 1, 1);
}

public record struct Rect(float x, float y, float width, float height);

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
    public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
    public static void LogError(object message) => Console.WriteLine("Error: " + message);
    public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
}

public static class Application
{
    /// <summary>
    /// The working directory, where Unity gives the project's Assets folder.
    /// </summary>
    public static string dataPath = Environment.CurrentDirectory;
    public static bool isPlaying => true;
    public static event Action quitting;
    public static void Quit() => quitting?.Invoke();
}

public enum KeyCode { Space }

public static class Input
{
    public static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
    public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
}

public static class SubsystemManager
{
    public static List<object> instances = new List<object>();

    public static void GetInstances<T>(List<T> subsystems)
    {
        subsystems.Clear();
        subsystems.AddRange(instances.OfType<T>());
    }
}

// The renderer's stand-in: a camera draws no scene, only its background colour.
public class Camera : Behaviour
{
    public RenderTexture targetTexture;
    public Color backgroundColor;

    public void Render() => Array.Fill(targetTexture.pixels, backgroundColor);
}

public class Texture : Object
{
    public int width, height;
    internal Color[] pixels;

    internal Texture(int width, int height) => (this.width, this.height, pixels) = (width, height, new Color[width * height]);
}

public class RenderTexture : Texture
{
    public static RenderTexture active;
    public RenderTexture(int width, int height, int depth) : base(width, height) { }
}

public enum TextureFormat { RGB24 }

public class Texture2D : Texture
{
    public Texture2D(int width, int height, TextureFormat format, bool mipChain) : base(width, height) { }

    public void ReadPixels(Rect source, int destX, int destY)
    {
        var from = RenderTexture.active;
        for (int y = 0; y < (int)source.height; y++)
            for (int x = 0; x < (int)source.width; x++)
                pixels[(destY + y) * width + destX + x] = from.pixels[((int)source.y + y) * from.width + (int)source.x + x];
    }

    public void Apply() { }

    public byte[] EncodeToPNG()
    {
        var png = PngBuilder.Create(width, height, false);
        for (int i = 0; i < pixels.Length; i++)
            png.SetPixel(Byte(pixels[i].r), Byte(pixels[i].g), Byte(pixels[i].b), i % width, height - 1 - i / width);
        return png.Save();
    }

    static byte Byte(float value) => (byte)MathF.Round(Math.Clamp(value, 0, 1) * 255);
}

public class Material : Object { }

public class Renderer : Component
{
    public Material material;
}

public class Collider : Component
{
    public Rigidbody attachedRigidbody => Body(transform);
    static Rigidbody Body(Transform t) => t == null ? null : t.GetComponent<Rigidbody>() ?? Body(t.parent);
}

public enum ForceMode { Impulse }

public class Rigidbody : Component
{
    /// <summary>
    /// Velocity is only stored: no physics step moves the body, unlike Unity.
    /// </summary>
    public Vector3 velocity;
    public void AddForce(Vector3 force, ForceMode mode) => velocity += force;
}

public record struct ContactPoint(Collider thisCollider, Collider otherCollider, Vector3 point, Vector3 normal);

public class Collision
{
    public ContactPoint[] contacts;
}

public static class Physics
{
    // The collider is taken as a box the size of its transform's localScale.
    public static Vector3 ClosestPoint(Vector3 point, Collider collider, Vector3 position, Quaternion rotation)
    {
        var half = collider.transform.localScale * 0.5f;
        var local = Quaternion.Inverse(rotation) * (point - position);
        return position + rotation * new Vector3(
            Math.Clamp(local.x, -half.x, half.x), Math.Clamp(local.y, -half.y, half.y), Math.Clamp(local.z, -half.z, half.z));
    }
}
