// Stand-in for the Unity engine's modules that the game calls, not the engine: input, physics
// raycasts, the character controller, the animator, audio sources (no sound comes out), UI and
// TextMesh Pro labels, scene loading, lighting settings, gizmos and the editor attributes.
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    /// <summary>Set per frame by the host: axis values by name, and the buttons held (Jump, Fire1, Mouse0).</summary>
    public static class Input
    {
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static readonly HashSet<string> buttons = new HashSet<string>();
        static HashSet<string> heldBefore = new HashSet<string>();

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0;
        public static float GetAxisRaw(string axisName) => Math.Sign(GetAxis(axisName));
        public static bool GetButton(string buttonName) => buttons.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => GetButton(buttonName) && !heldBefore.Contains(buttonName);
        public static bool GetMouseButton(int button) => GetButton("Mouse" + button);
        public static bool GetMouseButtonDown(int button) => GetButtonDown("Mouse" + button);
        public static bool GetMouseButtonUp(int button) => !GetMouseButton(button) && heldBefore.Contains("Mouse" + button);

        internal static void EndFrame() => heldBefore = new HashSet<string>(buttons);
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState;
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction * (1 / direction.magnitude);
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public class Collider : Component { }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public static class Physics
    {
        /// <summary>The nearest active sphere along the ray within maxDistance; one holding the origin is not counted.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit { distance = maxDistance };
            foreach (SphereCollider sphere in Object.FindObjectsOfType<SphereCollider>())
            {
                Vector3 toCentre = sphere.transform.position - ray.origin;
                float along = Vector3.Dot(toCentre, ray.direction);
                float r2 = sphere.radius * sphere.radius, centre2 = Vector3.Dot(toCentre, toCentre), gap2 = centre2 - along * along;
                if (along <= 0 || gap2 > r2 || centre2 <= r2) continue;
                float distance = along - Mathf.Sqrt(r2 - gap2);
                if (distance <= hitInfo.distance)
                    hitInfo = new RaycastHit { collider = sphere, distance = distance };
            }
            return hitInfo.collider != null;
        }
    }

    /// <summary>Moves its transform; the ground is the plane y = 0.</summary>
    public class CharacterController : Collider
    {
        public bool isGrounded { get; private set; }

        public void Move(Vector3 motion)
        {
            Vector3 p = transform.position + motion;
            isGrounded = p.y <= 0;
            if (isGrounded) p.y = 0;
            transform.position = p;
        }
    }

    /// <summary>Keeps what was set, for the host to read.</summary>
    public class Animator : Behaviour
    {
        public readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public readonly HashSet<string> triggers = new HashSet<string>();

        public static int StringToHash(string name) => name.GetHashCode();
        public void SetFloat(string name, float value) => floats[name] = value;
        public void SetTrigger(string name) => triggers.Add(name);
    }

    /// <summary>A blank clip of a given length.</summary>
    public class AudioClip : Object
    {
        public readonly float length;

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    /// <summary>Its time runs with the frames while it plays; a clip not looped stops at its end.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public float time;
        public AudioMixerGroup outputAudioMixerGroup;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            time = 0;
            isPlaying = clip != null;
        }

        public void Stop()
        {
            time = 0;
            isPlaying = false;
        }

        internal void Advance(float deltaTime)
        {
            if (!isPlaying) return;
            time += deltaTime;
            if (time < clip.length) return;
            if (loop)
            {
                time %= clip.length;
            }
            else
            {
                Stop();
            }
        }
    }

    public class ScriptableObject : Object { }

    public class Light : Behaviour
    {
        public Color color = Color.white;
    }

    public static class RenderSettings
    {
        public static Color ambientLight;
        public static Color fogColor;
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public class SerializeField : Attribute { }

    public class HideInInspector : Attribute { }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public class ContextMenu : Attribute
    {
        public ContextMenu(string itemName) { }
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName;
        public string menuName;
        public int order;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }
}

namespace UnityEngine.UI
{
    /// <summary>Keeps value within minValue..maxValue.</summary>
    public class Slider : Behaviour
    {
        float current;
        public float minValue;
        public float maxValue = 1;

        public float value
        {
            get => current;
            set => current = Mathf.Clamp(value, minValue, maxValue);
        }
    }

    public class Image : Behaviour
    {
        public Color color = Color.white;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    /// <summary>Scenes are not written: a load makes that build index the active scene and keeps the objects.</summary>
    public static class SceneManager
    {
        internal static int active;

        public static Scene GetActiveScene() => new Scene { buildIndex = active };

        public static void LoadScene(int sceneBuildIndex)
        {
            active = sceneBuildIndex;
            Debug.Log("Loaded scene " + sceneBuildIndex);
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";

        public void SetText(string sourceText) => text = sourceText;
    }
}
