// Stand-in for the Unity engine (not rebuilt): objects, components, behaviours, time, saved data and
// scenes, only the members that src/, the example and the tests call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Base of everything in play; a destroyed object compares equal to null, as in Unity.
    /// </summary>
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aGone = a is null || a.destroyed;
            bool bGone = b is null || b.destroyed;
            return aGone || bGone ? aGone && bGone : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => base.Equals(other);

        public override int GetHashCode() => base.GetHashCode();

        internal Object Clone() => (Object)MemberwiseClone();

        /// <summary>
        /// The cast makes a component argument throw InvalidCastException in this stub, whereas
        /// Unity destroys just that component. The object is only queued here and dies at the end
        /// of the frame.
        /// </summary>
        public static void Destroy(Object obj) => Engine.Destroy((GameObject)obj);

        /// <summary>
        /// This stub only accepts a GameObject; a component throws InvalidCastException, whereas
        /// Unity keeps the component's GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;

        /// <summary>
        /// The rotation is ignored in this stub, whereas Unity applies it to the copy.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) => Engine.Instantiate(original, position);

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object => Engine.InPlay().SelectMany(o => o.components).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool kept;

        /// <summary>
        /// Puts the object in play in the current scene, with its Transform.
        /// </summary>
        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.Add(this);
        }

        public Transform transform => (Transform)components[0];

        public bool activeSelf => active;

        /// <summary>
        /// Unlike Unity, this sends no OnEnable or OnDisable messages.
        /// </summary>
        public void SetActive(bool value) => active = value;

        public bool CompareTag(string tag) => this.tag == tag;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public bool CompareTag(string tag) => gameObject.CompareTag(tag);

        /// <summary>
        /// What `show` prints of the component: its public fields of plain values.
        /// </summary>
        internal virtual string Describe() => GetType().Name + "{" + string.Join(", ", GetType().GetFields()
            .Where(f => f.DeclaringType != typeof(Object) && (f.FieldType.IsValueType || f.FieldType == typeof(string)))
            .Select(f => f.Name + "=" + f.GetValue(this))) + "}";
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutine(routine);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
    }

    /// <summary>
    /// A wait that a coroutine yields; scaled time unless realtime.
    /// </summary>
    public class YieldInstruction
    {
        internal float left;
        internal bool realtime;
    }

    public class WaitForSeconds : YieldInstruction
    {
        public WaitForSeconds(float seconds) => left = seconds;
    }

    public class WaitForSecondsRealtime : YieldInstruction
    {
        public WaitForSecondsRealtime(float time)
        {
            left = time;
            realtime = true;
        }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1f;
    }

    public static class Application
    {
        /// <summary>
        /// Sends OnApplicationQuit to every behaviour, then ends the example's loop.
        /// </summary>
        public static void Quit() => Engine.Quit();
    }

    /// <summary>
    /// Saved data, kept in a file in the working directory: written by Save, read when the game starts.
    /// </summary>
    public static class PlayerPrefs
    {
        public const string FileName = "PlayerPrefs.txt";
        static Dictionary<string, string> values = new Dictionary<string, string>();

        public static void SetInt(string key, int value) => values[key] = value.ToString(CultureInfo.InvariantCulture);

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out string value) ? int.Parse(value, CultureInfo.InvariantCulture) : defaultValue;

        public static void SetFloat(string key, float value) => values[key] = value.ToString(CultureInfo.InvariantCulture);

        public static float GetFloat(string key, float defaultValue = 0f) => values.TryGetValue(key, out string value) ? float.Parse(value, CultureInfo.InvariantCulture) : defaultValue;

        public static void Save() => File.WriteAllLines(FileName, values.Select(pair => pair.Key + "=" + pair.Value));

        internal static void Load() => values = File.Exists(FileName)
            ? File.ReadAllLines(FileName).Select(line => line.Split('=')).ToDictionary(pair => pair[0], pair => pair[1])
            : new Dictionary<string, string>();
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
        public string name;
    }

    public static class SceneManager
    {
        /// <summary>
        /// The load happens at the start of the next frame.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.pendingScene = sceneBuildIndex;

        public static Scene GetActiveScene() => Engine.activeScene;
    }
}
