// Stand-in for the Unity engine (not rebuilt): no drawing and no audio device; sounds are printed,
// and sprites, animations and UI hold only the state that src/ sets.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Engine.Out.WriteLine("sound " + (clip == null ? gameObject.name : clip.name));
        }

        public void Stop() => isPlaying = false;

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f) => Engine.Out.WriteLine("sound " + clip.name);
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
    }

    public struct AnimatorStateInfo
    {
        /// <summary>
        /// Placeholder animations have no content, so every state lasts 0 s.
        /// </summary>
        public float length;
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly List<string> triggers = new List<string>();

        public void SetBool(string name, bool value) => bools[name] = value;

        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;

        public void SetTrigger(string name) => triggers.Add(name);

        /// <summary>
        /// How often the trigger was set; the stand-in has no states for it to move between.
        /// </summary>
        public int TriggerCount(string name) => triggers.Count(t => t == name);

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo();

        internal override string Describe() => $"Animator{{speed={speed}{string.Concat(bools.Select(b => $", {b.Key}={b.Value}"))}, triggers=[{string.Join(" ", triggers)}]}}";
    }

    public class Camera : Behaviour
    {
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        Action listeners;

        public void AddListener(Action call) => listeners += call;

        public void Invoke() => listeners?.Invoke();
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
        public float fillAmount = 1f;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text;
    }
}
