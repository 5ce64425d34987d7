// A plain stand-in for the Unity engine: input, camera, rendering, sound and particle components. Nothing is drawn
// and no sound device is used: a played clip is printed.
namespace UnityEngine
{
    public enum KeyCode { R, M, Escape }

    /// <summary>The host puts what is held in each frame into held and axes; a press is what was not held the frame before.</summary>
    public static class Input
    {
        public static HashSet<string> held = new();
        internal static HashSet<string> before = new();
        public static Dictionary<string, float> axes = new();
        public static Vector3 mousePosition;

        public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
        public static bool GetButton(string buttonName) => held.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => held.Contains(buttonName) && !before.Contains(buttonName);
        public static bool GetKeyDown(string name) => GetButtonDown(name);
        public static bool GetKeyDown(KeyCode key) => GetButtonDown(key.ToString().ToLowerInvariant());
        public static bool anyKeyDown => held.Except(before).Any();
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }

    /// <summary>Orthographic, looking along +z.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public static Camera main => Engine.All<Camera>().FirstOrDefault(c => c.tag == "MainCamera");

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unit = orthographicSize * 2 / Screen.height;
            return transform.position + new Vector3((position.x - Screen.width / 2f) * unit, (position.y - Screen.height / 2f) * unit, position.z);
        }
    }

    /// <summary>Shows a blank 1 by 1 sprite, scaled by the transform.</summary>
    public class SpriteRenderer : Component
    {
        public bool flipX;
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds { size = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) };
            }
        }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public void Play() => PlayOneShot(clip);
        public void PlayOneShot(AudioClip clip) => Console.WriteLine($"sound: {clip?.name} (volume {volume:0.##})");
    }

    public struct AnimatorStateInfo
    {
        public float length;
    }

    /// <summary>Plays one placeholder animation of stateLength seconds.</summary>
    public class Animator : Behaviour
    {
        public float stateLength;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new() { length = stateLength };
    }

    /// <summary>Emits nothing; its modules write through to the system, as Unity's do.</summary>
    public class ParticleSystem : Component
    {
        Vector3 shapePosition;
        float speed = 1, velocityX = 1;
        public ShapeModule shape => new() { system = this };
        public MainModule main => new() { system = this };
        public VelocityOverLifetimeModule velocityOverLifetime => new() { system = this };

        public struct ShapeModule
        {
            internal ParticleSystem system;
            public Vector3 position { get => system.shapePosition; set => system.shapePosition = value; }
        }

        public struct MainModule
        {
            internal ParticleSystem system;
            public float simulationSpeed { get => system.speed; set => system.speed = value; }
        }

        public struct VelocityOverLifetimeModule
        {
            internal ParticleSystem system;
            public float xMultiplier { get => system.velocityX; set => system.velocityX = value; }
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        event UnityAction calls;
        public void AddListener(UnityAction call) => calls += call;
        public void Invoke() => calls?.Invoke();
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
        public float fillAmount = 1;
    }

    /// <summary>onValueChanged fires when the value changes.</summary>
    public class Slider : Behaviour
    {
        float m_Value;
        public UnityEvent onValueChanged = new();
        public float value { get => m_Value; set { if (m_Value == value) return; m_Value = value; onValueChanged.Invoke(); } }
    }

    public class Dropdown : Behaviour
    {
        int m_Value;
        public UnityEvent onValueChanged = new();
        public int value { get => m_Value; set { if (m_Value == value) return; m_Value = value; onValueChanged.Invoke(); } }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    /// <summary>A scene loads at the end of the frame.</summary>
    public static class SceneManager
    {
        public static Scene GetActiveScene() => new() { name = Engine.scene };
        public static void LoadScene(string sceneName) => Engine.nextScene = sceneName;
    }
}
