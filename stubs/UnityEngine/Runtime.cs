// Stand-in for the Unity engine: time, resources, saved preferences, the application, the
// inspector attributes, events and scene loading.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;

[assembly: InternalsVisibleTo("Tests")]

namespace UnityEngine
{
    /// <summary>Game time advances by real time times timeScale; FixedUpdate runs once per fixedDeltaTime of it.</summary>
    public static class Time
    {
        internal static double timeValue, fixedTimeValue;
        internal static float deltaTimeValue;
        internal static bool inFixedStep;

        public static float time { get { return (float)(inFixedStep ? fixedTimeValue : timeValue); } }
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : deltaTimeValue; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;

        internal static void Reset()
        {
            timeValue = fixedTimeValue = 0;
            deltaTimeValue = 0;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
        }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>The host's part: an asset (a prefab) that Load finds under that path.</summary>
        public static void Register(string path, Object asset)
        {
            assets[path] = asset;
        }

        /// <summary>A registered asset, else the text of Resources/path.json beside the binaries, else null.</summary>
        public static Object Load(string path)
        {
            if (assets.TryGetValue(path, out Object asset)) return asset;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } : null;
        }

        /// <summary>Every live object of that type, active or not, oldest first.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            return Engine.Live<T>().ToArray();
        }
    }

    /// <summary>Saved values: in memory, and kept in the file at FilePath where the host names one.</summary>
    public static class PlayerPrefs
    {
        /// <summary>Where the values are kept between starts; null keeps them in memory only.</summary>
        public static string FilePath;
        static Dictionary<string, object> loaded;

        static Dictionary<string, object> values
        {
            get
            {
                if (loaded == null)
                {
                    loaded = new Dictionary<string, object>();
                    if (FilePath != null && File.Exists(FilePath)) Load();
                }
                return loaded;
            }
        }

        public static float GetFloat(string key, float defaultValue = 0f) { return values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        /// <summary>
        /// Unity keeps values set here in memory until Save or quit; this stub rewrites the whole
        /// file on every change whenever FilePath is set.
        /// </summary>
        public static void SetFloat(string key, float value) { values[key] = value; Save(); }
        public static void SetInt(string key, int value) { values[key] = value; Save(); }
        public static void SetString(string key, string value) { values[key] = value; Save(); }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { values.Remove(key); Save(); }
        public static void DeleteAll() { values.Clear(); Save(); }

        /// <summary>Writes every value to the file, grouped by kind: {"int": {...}, "float": {...}, "string": {...}}.</summary>
        static void Save()
        {
            if (FilePath == null) return;
            var kinds = new Dictionary<string, Dictionary<string, object>> { ["int"] = new(), ["float"] = new(), ["string"] = new() };
            foreach (KeyValuePair<string, object> pair in loaded) kinds[pair.Value is int ? "int" : pair.Value is float ? "float" : "string"][pair.Key] = pair.Value;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(kinds));
        }

        static void Load()
        {
            using JsonDocument file = JsonDocument.Parse(File.ReadAllText(FilePath));
            foreach (JsonProperty kind in file.RootElement.EnumerateObject())
            {
                foreach (JsonProperty entry in kind.Value.EnumerateObject())
                {
                    loaded[entry.Name] = kind.Name == "int" ? (object)entry.Value.GetInt32() : kind.Name == "float" ? entry.Value.GetSingle() : entry.Value.GetString();
                }
            }
        }
    }

    public enum SystemLanguage
    {
        English = 10,
        Russian = 30,
        Spanish = 34
    }

    public static class Application
    {
        /// <summary>
        /// Always English in this stub, unlike Unity, which reports the device's language.
        /// </summary>
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

        public static void OpenURL(string url)
        {
            // Unity opens the link in the system browser; this stub only prints it to the console.
            Console.WriteLine("OpenURL: " + url);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        /// <summary>
        /// Unity keeps the header text in a field, as it keeps Space's height and Range's min and
        /// max; these stubs drop their arguments.
        /// </summary>
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    /// <summary>AddComponent adds the required component first.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;

        /// <summary>
        /// Unity also has constructors for two or three required types, kept in m_Type1 and
        /// m_Type2; this stub takes one.
        /// </summary>
        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Progress climbs to 0.9 and waits for allowSceneActivation; then the scene switches.</summary>
    public class AsyncOperation
    {
        internal int scene;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    /// <summary>Scenes are builders the host registers by build index.</summary>
    public static class SceneManager
    {
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly List<AsyncOperation> loading = new List<AsyncOperation>();

        public static void Register(int buildIndex, Action build)
        {
            scenes[buildIndex] = build;
        }

        /// <summary>The old scene's objects go, then the new scene's builder runs.</summary>
        public static void LoadScene(int buildIndex)
        {
            // Unity's LoadScene finishes in the next frame and keeps objects marked
            // DontDestroyOnLoad; this stub destroys every root object and runs the new scene's
            // builder at once.
            foreach (GameObject go in Engine.Live<GameObject>().Where(g => g.transform.parent == null).ToList()) Engine.DestroyNow(go);
            scenes[buildIndex]();
        }

        public static AsyncOperation LoadSceneAsync(int buildIndex)
        {
            var operation = new AsyncOperation { scene = buildIndex };
            loading.Add(operation);
            return operation;
        }

        internal static void Update()
        {
            foreach (AsyncOperation operation in loading.ToList())
            {
                if (operation.progress < 0.9f)
                {
                    operation.progress = Math.Min(0.9f, operation.progress + 0.3f);
                }
                else if (operation.allowSceneActivation)
                {
                    loading.Remove(operation);
                    LoadScene(operation.scene);
                    operation.progress = 1f;
                    operation.isDone = true;
                }
            }
        }

        internal static void Clear()
        {
            scenes.Clear();
            loading.Clear();
        }
    }
}
