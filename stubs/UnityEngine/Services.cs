// Stand-in for the Unity engine: time, input, resources, logging, application, saved prefs, JSON,
// random numbers, yield instructions, attributes and enums. Written from the game's calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Time
    {
        const double frameTime = 0.02;
        static double now, fixedNow, real, levelStart, target;
        static float scale = 1, delta, fixedDelta = 0.02f;

        public static float deltaTime => delta;
        public static float fixedDeltaTime { get => fixedDelta; set => fixedDelta = value; }
        public static float time => (float)now;
        internal static double timeAsDouble => now;
        public static float realtimeSinceStartup => (float)real;
        public static float timeSinceLevelLoad => (float)(now - levelStart);
        public static float timeScale { get => scale; set => scale = Math.Max(0, value); }

        internal static void Reset()
        {
            now = fixedNow = real = levelStart = 0;
            scale = 1;
            delta = 0;
            fixedDelta = 0.02f;
        }

        internal static void BeginFrame()
        {
            // realtimeSinceStartup grows by a fixed 0.02 each frame in this stub, unlike Unity,
            // where it follows the wall clock whatever the frame rate.
            real += frameTime;
            target = now + frameTime * scale;
        }
        /// <summary>Advances to the next fixed step that falls inside this frame, if any.</summary>
        internal static bool NextFixedStep()
        {
            if (fixedNow + fixedDelta > target + 1e-9) return false;
            fixedNow += fixedDelta;
            now = fixedNow;
            delta = fixedDelta;
            return true;
        }
        internal static void EndFixed()
        {
            delta = (float)(frameTime * scale);
            now = target;
        }
        internal static void LevelLoaded() => levelStart = now;
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
        public float pressure { get; set; }
    }

    public static class Input
    {
        /// <summary>One kind of input: what the start holds down, and what was down this frame and the last.</summary>
        internal class Device
        {
            internal readonly HashSet<object> held = new HashSet<object>();
            HashSet<object> now = new HashSet<object>(), before = new HashSet<object>();
            internal void Frame() { before = now; now = new HashSet<object>(held); }
            internal bool Held(object k) => now.Contains(k);
            internal bool Down(object k) => now.Contains(k) && !before.Contains(k);
            internal bool Up(object k) => !now.Contains(k) && before.Contains(k);
        }

        internal static Device buttons = new Device(), keys = new Device(), mouse = new Device();
        internal static Touch[] next = new Touch[0];
        static Touch[] current = new Touch[0];

        internal static void Reset()
        {
            buttons = new Device(); keys = new Device(); mouse = new Device();
            next = current = new Touch[0];
        }
        internal static void Set(Device device, object name, bool down)
        {
            if (down) device.held.Add(name); else device.held.Remove(name);
        }
        internal static void BeginFrame()
        {
            buttons.Frame(); keys.Frame(); mouse.Frame();
            current = next;
            next = new Touch[0];
        }

        public static bool GetButton(string buttonName) => buttons.Held(buttonName);
        public static bool GetButtonDown(string buttonName) => buttons.Down(buttonName);
        public static bool GetButtonUp(string buttonName) => buttons.Up(buttonName);
        public static bool GetKeyDown(KeyCode key) => keys.Down(key);
        public static bool GetMouseButton(int button) => mouse.Held(button);
        public static bool GetMouseButtonUp(int button) => mouse.Up(button);
        public static int touchCount => current.Length;
        public static Touch[] touches => current.ToArray();
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1920 by 1080 in this stub, unlike Unity, which reports the
        /// real screen or window size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class SystemInfo
    {
        public static bool supportsImageEffects => true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        /// <summary>
        /// Both draw calls do nothing in this stub, unlike Unity, which draws the line or ray in
        /// the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class Application
    {
        /// <summary>From the BUSGAME_DATA_PATH environment variable, else a folder of the user's.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("BUSGAME_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SolviTro", "BusGame");
                Directory.CreateDirectory(path);
                return path;
            }
        }
        /// <summary>The player settings' version.</summary>
        public static string version => "1.0";
        /// <summary>
        /// Only prints the URL in this stub, unlike Unity, which opens it in the system's browser.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
    }

    public static class PlayerPrefs
    {
        static string loadedFrom;
        static Dictionary<string, string> prefs = new Dictionary<string, string>();

        static string File => System.IO.Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Dictionary<string, string> Prefs
        {
            get
            {
                string file = File;
                if (loadedFrom != file)
                {
                    loadedFrom = file;
                    prefs = System.IO.File.Exists(file)
                        ? JsonConvert.DeserializeObject<Dictionary<string, string>>(System.IO.File.ReadAllText(file))
                        : new Dictionary<string, string>();
                }
                return prefs;
            }
        }

        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static string GetString(string key) => Prefs.TryGetValue(key, out string v) ? v : "";
        public static void SetString(string key, string value)
        {
            Prefs[key] = value;
            // Every SetString rewrites the whole file at once in this stub, whereas Unity keeps
            // changes in memory until PlayerPrefs.Save or quitting.
            System.IO.File.WriteAllText(File, JsonConvert.SerializeObject(prefs));
        }
    }

    public static class JsonUtility
    {
        /// <summary>Unity's rules: public fields and [SerializeField] private ones; an engine object is written as its instance id.</summary>
        class Fields : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type type)
            {
                var members = new List<MemberInfo>();
                for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(ScriptableObject); t = t.BaseType)
                    members.AddRange(t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .Where(f => !f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField)))));
                return members;
            }
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization serialization)
            {
                JsonProperty p = base.CreateProperty(member, serialization);
                p.Readable = p.Writable = true;
                if (typeof(Object).IsAssignableFrom(p.PropertyType)) p.Converter = new Reference();
                return p;
            }
        }

        class Reference : JsonConverter
        {
            public override bool CanConvert(Type objectType) => typeof(Object).IsAssignableFrom(objectType);
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) =>
                new JObject { ["instanceID"] = value is Object o && o ? o.id : 0 }.WriteTo(writer);
            public override object ReadJson(JsonReader reader, Type objectType, object existing, JsonSerializer serializer)
            {
                int id = reader.TokenType == JsonToken.Null ? 0 : (int?)JObject.Load(reader)["instanceID"] ?? 0;
                return Object.byId.TryGetValue(id, out var w) && w.TryGetTarget(out Object o) && o && objectType.IsInstanceOfType(o) ? o : null;
            }
        }

        static JsonSerializerSettings Settings(bool pretty) => new JsonSerializerSettings
        {
            ContractResolver = new Fields(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            Formatting = pretty ? Formatting.Indented : Formatting.None,
        };

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint) => JsonConvert.SerializeObject(obj, Settings(prettyPrint));
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, Settings(false));
        public static void FromJsonOverwrite(string json, object objectToOverwrite) => JsonConvert.PopulateObject(json, objectToOverwrite, Settings(false));
    }

    public static class Resources
    {
        public static Object Load(string path) => Engine.Load(path);
        public static T Load<T>(string path) where T : Object => Engine.Load(path) as T;
        public static Object[] LoadAll(string path) => Engine.LoadAll(path);
        public static T[] LoadAll<T>(string path) where T : Object => Engine.LoadAll(path).OfType<T>().ToArray();
        public static Object GetBuiltinResource(Type type, string path)
        {
            // Gives a fresh empty object of the given type, named after the path, in this stub,
            // unlike Unity, which returns the engine's built-in asset.
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = path;
            return o;
        }
    }

    public static class Random
    {
        /// <summary>
        /// The generator starts from the same fixed seed on every run and on every Reset, unlike
        /// Unity, which seeds it differently at each start.
        /// </summary>
        static System.Random random = new System.Random(20190601);
        internal static void Reset() => random = new System.Random(20190601);
        public static float Range(float min, float max) => min >= max ? min : min + (float)random.NextDouble() * (max - min);
        public static int Range(int min, int max) => min >= max ? min : random.Next(min, max);
        /// <summary>
        /// Stays below 1 in this stub, as NextDouble does, while Unity's value and float Range can
        /// return their upper end exactly.
        /// </summary>
        public static float value => (float)random.NextDouble();
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        internal double until;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal System.Collections.IEnumerator root;
        internal Stack<System.Collections.IEnumerator> stack = new Stack<System.Collections.IEnumerator>();
        internal object wait;
        internal long frame;
        internal bool done;
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    public abstract class PropertyAttribute : Attribute { public int order { get; set; } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : PropertyAttribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    public class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
    public class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal Type type;
        public RequireComponent(Type requiredComponent) { type = requiredComponent; }
    }
    public sealed class CreateAssetMenuAttribute : Attribute { public string menuName { get; set; } }
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

    public enum KeyCode { Space = 32, J = 106, L = 108, Q = 113 }
    public enum TouchPhase { Began, Ended = 3, Canceled }
    public enum ForceMode { Force, Impulse }
    public enum HideFlags { None, HideAndDontSave = 61 }
    public enum FontStyle { Bold = 1 }
    public enum TextAnchor { MiddleCenter = 4 }
}
