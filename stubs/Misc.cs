// A stand-in for the Unity engine: Time, Input, Application, Debug, JsonUtility, scenes, rendering and
// animation state, UI, events, attributes and the job types that src/ names. Written from src/'s calls.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>The fixed length of one frame, in seconds.</summary>
        public static float frameStep = 0.05f;
        public static float timeScale = 1;
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        internal static void Advance()
        {
            // Every frame lasts frameStep seconds times timeScale, whatever the wall-clock time,
            // whereas Unity measures the real time between frames.
            deltaTime = frameStep * timeScale;
            time += deltaTime;
        }
    }

    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>();
        static HashSet<string> pressed = new HashSet<string>(), pressedNow = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector3 mousePosition;

        /// <summary>Presses or releases a key ("e", "left shift", "mouse 0"); a press counts as down for the next frame only.</summary>
        public static void SetKey(string key, bool down)
        {
            if (down && held.Add(key)) pressed.Add(key);
            if (!down) held.Remove(key);
        }
        public static void SetAxis(string name, float value) => axes[name] = value;
        public static void Reset()
        {
            held.Clear(); pressed.Clear(); pressedNow.Clear(); axes.Clear();
        }
        internal static void BeginFrame()
        {
            pressedNow = pressed;
            pressed = new HashSet<string>();
        }

        public static bool GetKey(string key) => held.Contains(key);
        public static bool GetKeyDown(string key) => pressedNow.Contains(key);
        public static bool GetMouseButton(int button) => held.Contains("mouse " + button);
        public static bool GetMouseButtonDown(int button) => pressedNow.Contains("mouse " + button);
        public static float GetAxisRaw(string name) => axes.TryGetValue(name, out float v) ? v : 0;
        /// <summary>
        /// The raw value is returned unchanged, whereas Unity smooths keyboard-driven axes toward
        /// their target over several frames.
        /// </summary>
        public static float GetAxis(string name) => GetAxisRaw(name);
    }

    public static class Application
    {
        /// <summary>
        /// This is a fixed relative folder, whereas Unity gives a per-platform, per-application
        /// folder.
        /// </summary>
        public static string persistentDataPath = ".";
        /// <summary>Sends OnApplicationQuit at the end of the frame, then ends the loop.</summary>
        public static void Quit() => Engine.quitRequested = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine("error: " + message);
        public static void LogException(Exception e) => Console.Error.WriteLine("exception: " + e);
    }

    public enum CursorLockMode { None, Locked, Confined }
    public static class Cursor
    {
        public static CursorLockMode lockState;
    }

    public static class JsonUtility
    {
        sealed class FieldsOnly : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type type)
            {
                // Any public or SerializeField field is taken whatever its type, with no check for
                // Serializable on nested classes, which Unity's serializer requires before it
                // writes them.
                var list = new List<MemberInfo>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    int at = 0;
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.IsPublic || f.IsDefined(typeof(SerializeField))) list.Insert(at++, f);
                }
                return list;
            }
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
            {
                var p = base.CreateProperty(member, ms);
                p.Readable = p.Writable = true;
                return p;
            }
            protected override JsonObjectContract CreateObjectContract(Type type)
            {
                var c = base.CreateObjectContract(type);
                if (!type.IsValueType && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) == null)
                    c.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(type);
                return c;
            }
        }
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsOnly(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
        };
        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj, settings);
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, settings);
    }

    public sealed class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }

    public class Material : Object
    {
        public Color color = Color.white;
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0;
    }

    public static class RenderSettings
    {
        public static Material skybox;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material own;
        /// <summary>
        /// The first read creates a new white Material, whereas Unity's getter returns a copy of
        /// the renderer's shared material.
        /// </summary>
        public Material material { get => own ??= new Material(); set => own = value; }
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
    }

    public class Camera : Behaviour { }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, int> triggers = new Dictionary<string, int>();
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
        public void SetTrigger(string name) => triggers[name] = TriggerCount(name) + 1;
        /// <summary>How often a trigger was set: the stand-in plays no animations.</summary>
        public int TriggerCount(string name) => triggers.TryGetValue(name, out int n) ? n : 0;
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public class Sprite : Object { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int buildIndex) => Engine.RequestScene(buildIndex);
        public static AsyncOperation LoadSceneAsync(int buildIndex) => Engine.RequestScene(buildIndex);
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke()
        {
            foreach (UnityAction a in listeners.ToArray()) a();
        }

        /// <summary>A copy whose listeners on objects inside an instantiated hierarchy point at their clones.</summary>
        internal UnityEvent Remapped(Dictionary<Object, Object> map)
        {
            var copy = new UnityEvent();
            foreach (UnityAction a in listeners)
                copy.listeners.Add(a.Target is Object o && map.TryGetValue(o, out Object n)
                    ? (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), n, a.Method) : a);
            return copy;
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
}

namespace TMPro
{
    using UnityEngine;
    public class TMP_Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }
}

namespace Unity.Collections
{
    public struct NativeArray<T> where T : struct { }
}

namespace Unity.Jobs
{
    public struct JobHandle { }
}
