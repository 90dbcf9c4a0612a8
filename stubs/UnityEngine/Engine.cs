// Stand-in for the Unity engine's services and plain components: Time, Input, Application,
// Screen, Debug, PlayerPrefs, Resources, scenes, the orthographic Camera, an Animator that plays
// its clip's events, and renderers, audio and assets that only hold what is set on them (nothing
// is drawn or heard).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        static float delta;
        internal static float fixedAccumulator;
        internal static bool inFixedStep;
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
        // Inside FixedUpdate the step is the fixed one, as in Unity.
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : delta; } internal set { delta = value; } }

        internal static void Reset()
        {
            delta = 0; fixedAccumulator = 0; inFixedStep = false; timeScale = 1f; fixedDeltaTime = 0.02f;
            time = 0; frameCount = 0;
        }
    }

    public enum KeyCode { None, Escape, Space, Return }

    /// <summary>Mouse and keys as the host sets them for each frame; the mouse is touch 0.</summary>
    public static class Input
    {
        static bool held, wasHeld;
        static Vector3 nextPosition;
        static readonly List<KeyCode> nextKeys = new List<KeyCode>();
        static readonly List<KeyCode> keysDown = new List<KeyCode>();

        public static Vector3 mousePosition { get; private set; }
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && held && !wasHeld; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !held && wasHeld; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        /// <summary>Host side: where the pointer is and whether it is held, from the next frame on.</summary>
        public static void SetMouse(Vector3 screenPosition, bool pressed) { nextPosition = screenPosition; nextHeld = pressed; }
        public static void PressKey(KeyCode key) { nextKeys.Add(key); }
        static bool nextHeld;

        internal static void BeginFrame()
        {
            wasHeld = held;
            held = nextHeld;
            mousePosition = nextPosition;
            keysDown.Clear();
            keysDown.AddRange(nextKeys);
            nextKeys.Clear();
        }

        internal static void Reset()
        {
            held = wasHeld = nextHeld = false;
            nextPosition = mousePosition = Vector3.zero;
            nextKeys.Clear(); keysDown.Clear();
        }
    }

    public static class Application
    {
        public static string dataPath { get { return AppContext.BaseDirectory; } }
        public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
        public static void LoadLevel(int index) { SceneManagement.SceneManager.LoadScene(index); }
        public static void Quit() { Host.QuitRequested = true; }
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogException(Exception e) { Host.LogException(e); }
    }

    /// <summary>Typed values held in memory; a key read as another type gives the default.
    /// Save writes them to the file the host names, if any.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { values.Remove(key); }
        public static void DeleteAll() { values.Clear(); }

        public static void Save()
        {
            if (Host.PrefsFile == null) return;
            var rows = new Dictionary<string, string[]>();
            foreach (KeyValuePair<string, object> kv in values)
            {
                string type = kv.Value is int ? "int" : kv.Value is float ? "float" : "string";
                rows[kv.Key] = new[] { type, Convert.ToString(kv.Value, System.Globalization.CultureInfo.InvariantCulture) };
            }
            File.WriteAllText(Host.PrefsFile, JsonSerializer.Serialize(rows));
        }

        internal static void Load()
        {
            if (Host.PrefsFile == null || !File.Exists(Host.PrefsFile)) return;
            var rows = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(Host.PrefsFile));
            var inv = System.Globalization.CultureInfo.InvariantCulture;
            foreach (KeyValuePair<string, string[]> kv in rows)
            {
                if (kv.Value[0] == "int") values[kv.Key] = int.Parse(kv.Value[1], inv);
                else if (kv.Value[0] == "float") values[kv.Key] = float.Parse(kv.Value[1], inv);
                else values[kv.Key] = kv.Value[1];
            }
        }
    }

    public static class Resources
    {
        // An asset the host registered under the path, else the text file Resources/<path>.txt
        // beside the program, else null.
        public static Object Load(string path)
        {
            if (Host.Assets.TryGetValue(path, out Object asset)) return asset;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) { name = path } : null;
        }
    }

    public class TextAsset : Object
    {
        readonly string content;
        public TextAsset(string text) { content = text; }
        public string text { get { return content; } }
    }

    public class Texture : Object
    {
        public int width = 1, height = 1;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            if (texture == null) throw new ArgumentNullException("texture");
            return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture.name };
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];
        public void Clear() { vertices = new Vector3[0]; uv = new Vector2[0]; triangles = new int[0]; }
        public void SetTriangles(int[] indices, int submesh) { triangles = indices; }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        /// <summary>No sound here: the last clip asked for is kept; a null clip is no error.</summary>
        public static AudioClip LastClipAtPoint;
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { LastClipAtPoint = clip; ClipsPlayed++; }
        public static int ClipsPlayed;
    }

    public class Animator : Behaviour
    {
        public bool playing = true;
        /// <summary>The clip's animation events in time order, as the host gives them.</summary>
        public List<(float time, string function)> events = new List<(float time, string function)>();
        float clipTime;
        int next;

        public void Stop() { playing = false; }

        internal void Rewind() { clipTime = 0; next = 0; }

        // Runs the clip with scaled time and sends each event reached once, as SendMessage.
        internal void Advance(float deltaTime)
        {
            if (!playing || next >= events.Count || !isActiveAndEnabled) return;
            clipTime += deltaTime;
            while (next < events.Count && events[next].time <= clipTime && isActiveAndEnabled)
                Host.Send(gameObject, events[next++].function, null);
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingOrder;
        public Material material = new Material();
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer { }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class LineRenderer : Renderer { }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
        public int sortingOrder;
        public string sortingLayerName = "Default";
    }

    /// <summary>An orthographic camera looking down z; Camera.main is the active one tagged MainCamera.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        public float aspect { get { return (float)Screen.width / Screen.height; } }
        float HalfWidth { get { return orthographicSize * aspect; } }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + (v.x - 0.5f) * 2f * HalfWidth, p.y + (v.y - 0.5f) * 2f * orthographicSize, p.z + v.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            Vector3 p = transform.position;
            return new Vector3((w.x - p.x) / (2f * HalfWidth) + 0.5f, (w.y - p.y) / (2f * orthographicSize) + 0.5f, w.z - p.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            return ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 v = WorldToViewportPoint(w);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            Vector3 s = cam.WorldToScreenPoint(worldPoint);
            return new Vector2(s.x, s.y);
        }
    }

    /// <summary>Stand-in for the Android bridge: a call is written as one line to standard output.</summary>
    public class AndroidJavaObject : IDisposable
    {
        protected readonly string className;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }
        public void Dispose() { }
        public void Call(string methodName, params object[] args)
        {
            Console.WriteLine("Android " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
        }
        public T GetStatic<T>(string fieldName)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(className + "." + fieldName);
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    /// <summary>Loads happen at the end of the frame, from the host's build list.</summary>
    public static class SceneManager
    {
        public static void LoadScene(string name) { Host.RequestScene(name); }
        public static void LoadScene(int index)
        {
            if (index >= 0 && index < Host.BuildList.Count) Host.RequestScene(Host.BuildList[index]);
            else Host.LogException(new ArgumentException("Scene index " + index + " is not in the build list"));
        }
        public static Scene GetActiveScene()
        {
            return new Scene { name = Host.ActiveScene, buildIndex = Host.BuildList.IndexOf(Host.ActiveScene) };
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
    public class Graphic : EventSystems.UIBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class VerticalLayoutGroup : EventSystems.UIBehaviour { }
    public class ContentSizeFitter : EventSystems.UIBehaviour { }
    public class ToggleGroup : EventSystems.UIBehaviour { }
}
