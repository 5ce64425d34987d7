// A plain stand-in for the Unity engine: objects, components, transforms and the script base classes.
using System.Collections;

namespace UnityEngine;

public class Object
{
    public virtual string name { get; set; }
    internal bool destroyed;
    internal virtual bool Dead => destroyed;

    /// <summary>A destroyed object equals null, as in Unity.</summary>
    public static bool operator ==(Object a, Object b)
    {
        bool aNull = a is null || a.Dead, bNull = b is null || b.Dead;
        return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
    }

    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => o != null;
    public override string ToString() => name + " (" + GetType().Name + ")";

    /// <summary>Removes the object at the end of the frame, or t seconds later.</summary>
    public static void Destroy(Object obj, float t = 0)
    {
        // Only a GameObject is destroyed in this stub, and a component passed in is left in place,
        // unlike Unity, which removes just that component.
        if (obj is not GameObject go) return;
        if (t > 0) Engine.Run(null, Engine.After(t, () => Destroy(go)));
        else Engine.doomed.Add(go);
    }

    /// <summary>
    /// Passing a component throws an invalid cast here, unlike Unity, which keeps the component's
    /// GameObject across loads.
    /// </summary>
    public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;

    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
    {
        var copy = Instantiate(original, null);
        var t = copy is GameObject go ? go.transform : ((Component)(Object)copy).transform;
        t.position = position;
        t.rotation = rotation;
        return copy;
    }

    /// <summary>Copies a GameObject, or the object of a component, with its children; references inside the copy point into it.</summary>
    public static T Instantiate<T>(T original, Transform parent) where T : Object
    {
        var map = new Dictionary<object, object>();
        var source = original as GameObject ?? ((Component)(Object)original).gameObject;
        var copy = Copy(source, map);
        copy.name += "(Clone)";
        foreach (var c in map.Values.OfType<Component>())
            foreach (var f in Engine.Fields(c.GetType()))
                if (f.GetValue(c) is { } v && map.TryGetValue(v, out var mapped)) f.SetValue(c, mapped);
        copy.transform.parentTransform = parent;
        parent?.children.Add(copy.transform);
        foreach (var b in copy.Tree().SelectMany(g => g.components).OfType<MonoBehaviour>()) Engine.Enable(b);
        return (T)map[original];
    }

    static GameObject Copy(GameObject source, Dictionary<object, object> map)
    {
        var go = (GameObject)source.MemberwiseClone();
        map[source] = go;
        go.asset = go.kept = false;
        go.components = source.components.Select(c => (Component)(map[c] = c.MemberwiseClone())).ToList();
        foreach (var b in go.components.OfType<MonoBehaviour>()) b.started = false;
        go.transform.children = source.transform.children.Select(c => Copy(c.gameObject, map).transform).ToList();
        Engine.objects.Add(go);
        return go;
    }
}

public class GameObject : Object
{
    public string tag = "Untagged";
    public int layer;
    internal bool active = true, asset = Engine.offstage, kept;
    internal List<Component> components = new();

    public GameObject(string name = "GameObject")
    {
        this.name = name;
        Add(new Transform());
        if (!asset) Engine.objects.Add(this);
    }

    public Transform transform => (Transform)components[0];
    public bool activeSelf => active;
    public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

    public void SetActive(bool value)
    {
        if (active == value) return;
        active = value;
        if (activeInHierarchy)
            foreach (var b in Tree().SelectMany(g => g.components).OfType<MonoBehaviour>()) Engine.Enable(b);
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public T AddComponent<T>() where T : Component => (T)Add((Component)Activator.CreateInstance(typeof(T)));

    Component Add(Component c)
    {
        foreach (RequireComponent r in c.GetType().GetCustomAttributes(typeof(RequireComponent), true))
            if (!components.Any(r.type.IsInstanceOfType)) Add((Component)Activator.CreateInstance(r.type));
        c.gameObject = this;
        components.Add(c);
        if (c is MonoBehaviour b) Engine.Enable(b);
        return c;
    }

    /// <summary>
    /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
    /// </summary>
    public static GameObject FindGameObjectWithTag(string tag) =>
        Engine.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);

    internal IEnumerable<GameObject> Tree() => transform.children.SelectMany(c => c.gameObject.Tree()).Prepend(this);
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;
    public override string name { get => gameObject.name; set => gameObject.name = value; }
    internal override bool Dead => gameObject.destroyed;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Transform : Component
{
    internal Transform parentTransform;
    internal List<Transform> children = new();
    public Vector3 localPosition, localScale = Vector3.one;
    public Quaternion localRotation = Quaternion.identity;

    /// <summary>Setting it keeps the world position and rotation.</summary>
    public Transform parent
    {
        get => parentTransform;
        set
        {
            Vector3 p = position;
            Quaternion r = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
            position = p;
            rotation = r;
        }
    }

    public Vector3 lossyScale => parent is null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

    public Vector3 position
    {
        get => parent is null ? localPosition : parent.position + parent.rotation * Vector3.Scale(parent.lossyScale, localPosition);
        set
        {
            if (parent is null) { localPosition = value; return; }
            Vector3 v = Quaternion.Inverse(parent.rotation) * (value - parent.position), s = parent.lossyScale;
            localPosition = new Vector3(v.x / s.x, v.y / s.y, v.z / s.z);
        }
    }

    public Quaternion rotation
    {
        get => parent is null ? localRotation : parent.rotation * localRotation;
        set => localRotation = parent is null ? value : Quaternion.Inverse(parent.rotation) * value;
    }

    public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }
    public Vector3 up => rotation * Vector3.up;
    public Vector3 forward => rotation * Vector3.forward;
    public void LookAt(Vector3 target) => rotation = Quaternion.LookRotation(target - position, Vector3.up);
    public void Rotate(Vector3 eulers) => localRotation *= Quaternion.Euler(eulers);
}

public class Behaviour : Component
{
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
    internal bool started;
    public void StartCoroutine(IEnumerator routine) => Engine.Run(this, routine);
    public void Invoke(string methodName, float time) => Engine.Run(this, Engine.After(time, () => Engine.Send(this, methodName)));
}

[AttributeUsage(AttributeTargets.Field)]
public class SerializeField : Attribute { }

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public class RequireComponent : Attribute
{
    public Type type;
    public RequireComponent(Type type) { this.type = type; }
}

public class WaitForSeconds
{
    internal float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

public class WaitForFixedUpdate { }

public static class Time
{
    public static float time => Engine.frame * Engine.dt;
    public static float deltaTime => Engine.dt;
}

public static class Resources
{
    public static Object Load(string path) => Engine.resources.GetValueOrDefault(path);
    public static T Load<T>(string path) where T : Object => Load(path) as T;
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
    /// <summary>
    /// Draws nothing in this stub, while Unity draws the ray in the editor's scene view.
    /// </summary>
    public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
}

public static class PlayerPrefs
{
    /// <summary>
    /// Values live only in memory for the process here, unlike Unity, which saves them between
    /// runs.
    /// </summary>
    internal static Dictionary<string, int> ints = new();
    public static bool HasKey(string key) => ints.ContainsKey(key);
    public static int GetInt(string key) => ints.GetValueOrDefault(key);
    public static void SetInt(string key, int value) => ints[key] = value;
}

public static class Application
{
    public static void Quit() => Engine.quit = true;
    public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);
}
