// Stand-in for the Unity engine: physics, scenes, saved preferences, input, rendering, sound and UI, as far as
// the game calls them, plus the host-side calls that the start needs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Unit mass and inertia; no gravity. Moves its transform each fixed step.</summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        /// <summary>Degrees a second.</summary>
        public float angularVelocity;
        public float drag;
        Vector2 force;
        float torque;
        Vector2? target;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        public void AddForce(Vector2 force) => this.force += force;
        public void AddTorque(float torque) => this.torque += torque;
        public void MovePosition(Vector2 position) => target = position;

        internal void Step()
        {
            float dt = Time.fixedDeltaTime;
            velocity = (velocity + force * dt) * (1 / (1 + dt * drag));
            angularVelocity += torque * dt;
            force = Vector2.zero;
            torque = 0;
            // The body moves through anything in its way: the stub resolves no contacts and sends
            // no collision or trigger messages, unlike Unity's 2D physics, which does both.
            position = target ?? position + velocity * dt;
            target = null;
            transform.rotation = Quaternion.Euler(0, 0, transform.rotation.eulerAngles.z + angularVelocity * dt);
        }
    }

    public enum ForceMode { VelocityChange }

    /// <summary>Unit mass; angularVelocity in radians a second.</summary>
    public class Rigidbody : Component
    {
        public Vector3 angularVelocity;
        public float maxAngularVelocity = 7;

        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            angularVelocity += transform.rotation * torque;
            if (angularVelocity.magnitude > maxAngularVelocity)
                angularVelocity = angularVelocity * (maxAngularVelocity / angularVelocity.magnitude);
        }
    }

    public class Collider2D : Behaviour { }

    public struct ContactPoint2D
    {
        public Vector2 normal;
        public float normalImpulse;
    }

    public class Collision2D
    {
        readonly ContactPoint2D contact;
        public GameObject gameObject { get; }

        public Collision2D(GameObject gameObject, Vector2 normal, float normalImpulse)
        {
            this.gameObject = gameObject;
            contact = new ContactPoint2D { normal = normal, normalImpulse = normalImpulse };
        }

        /// <summary>
        /// The index is ignored and every index gives the one contact, unlike Unity, where each
        /// index picks its own contact point.
        /// </summary>
        public ContactPoint2D GetContact(int index) => contact;
    }

    public static class Physics
    {
        /// <summary>The game has no 3D colliders, so nothing is ever hit.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction) => false;
    }

    /// <summary>Kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        static readonly SortedDictionary<string, object> values = new SortedDictionary<string, object>();
        /// <summary>Host-side: everything saved.</summary>
        public static IEnumerable<KeyValuePair<string, object>> saved => values;

        static T Get<T>(string key) => values.TryGetValue(key, out object value) && value is T t ? t : default;
        public static int GetInt(string key) => Get<int>(key);
        public static float GetFloat(string key) => Get<float>(key);
        public static string GetString(string key) => Get<string>(key) ?? "";
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteAll() => values.Clear();
    }

    public enum KeyCode { UpArrow, DownArrow }

    public static class Input
    {
        /// <summary>Each key held, with the frame in which its press is first seen.</summary>
        static readonly Dictionary<string, int> held = new Dictionary<string, int>();

        public static bool GetKey(string name) => held.ContainsKey(name);
        public static bool GetKey(KeyCode key) => GetKey(key == KeyCode.UpArrow ? "up" : "down");
        public static bool GetKeyDown(string name) => held.TryGetValue(name, out int frame) && frame == Engine.frameCount;
        public static bool GetMouseButton(int button) => GetKey("mouse " + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown("mouse " + button);

        /// <summary>Host-side: a key ("space", "up", "down") or mouse button ("mouse 0") goes down before the
        /// next frame.</summary>
        public static void Press(string name) => held[name] = Engine.frameCount + 1;
        public static void Release(string name) => held.Remove(name);
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public Color backgroundColor;
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c);
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class Shader : Object
    {
        static readonly List<string> properties = new List<string>();
        /// <summary>Host-side: the names that Find finds.</summary>
        public static readonly List<string> available = new List<string>();

        public static Shader Find(string name) => available.Contains(name) ? new Shader { name = name } : null;

        public static int PropertyToID(string name)
        {
            if (!properties.Contains(name)) properties.Add(name);
            return properties.IndexOf(name);
        }
    }

    public class Material : Object
    {
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        public Material(Shader shader) { name = shader.name; }
        public void SetFloat(int nameID, float value) => floats[nameID] = value;
        public float GetFloat(int nameID) => floats.TryGetValue(nameID, out float value) ? value : 0;
    }

    /// <summary>No sound is held: the start sets the length.</summary>
    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Once set, isPlaying stays true in this stub, unlike Unity, where a source that does not
        /// loop stops when its clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public class ParticleSystem : Component { }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public readonly string name;
        public readonly int buildIndex;
        internal Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
    }

    public static class SceneManager
    {
        /// <summary>Host-side: the scene names in build order.</summary>
        public static string[] buildScenes = new string[0];
        /// <summary>Host-side: builds the objects of the scene just loaded.</summary>
        public static event Action<Scene> sceneLoaded;
        static Scene active;
        static int pending = -1;

        public static Scene GetActiveScene() => active;
        public static void LoadScene(string sceneName) => Load(Array.IndexOf(buildScenes, sceneName), sceneName);
        public static void LoadScene(int sceneBuildIndex) => Load(sceneBuildIndex, sceneBuildIndex.ToString());

        /// <summary>Takes effect at the end of the frame.</summary>
        static void Load(int index, string scene)
        {
            if (index >= 0 && index < buildScenes.Length) pending = index;
            else Debug.Log("Scene " + scene + " is not in the build list");
        }

        /// <summary>Host-side: destroys every object of the old scene, then loads the pending one.</summary>
        public static void LoadPending()
        {
            if (pending < 0) return;
            foreach (GameObject go in GameObject.all.ToArray()) Object.DestroyImmediate(go);
            Engine.timers.Clear();
            active = new Scene(buildScenes[pending], pending);
            pending = -1;
            sceneLoaded?.Invoke(active);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        /// <summary>Host-side: what a click on it runs.</summary>
        public Action onClick;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;
        public GameObject currentSelectedGameObject;
        void Awake() { current = this; }
    }
}
