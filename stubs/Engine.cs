// Stand-in for the Unity engine (not rebuilt): the host's side of it, which loads scenes by build
// index, runs the frames, and takes the input, clicks and `show` of the example and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;
        const float FixedTime = 0.02f;
        /// <summary>
        /// Where what a person would see or hear is printed.
        /// </summary>
        public static TextWriter Out = Console.Out;
        public static bool quit;
        internal static int pendingScene = -1;
        internal static Scene activeScene;
        static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<GameObject> dying = new List<GameObject>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static float fixedTime;
        static int frame;

        public static void AddScene(int buildIndex, string name, Action build) => scenes[buildIndex] = (name, build);

        /// <summary>
        /// The game starts anew: nothing in play, time running, saved data read from its file.
        /// </summary>
        public static void Reset()
        {
            objects.ToList().ForEach(Kill);
            dying.Clear();
            routines.Clear();
            Physics2D.Clear();
            pendingScene = -1;
            activeScene = new Scene { buildIndex = -1 };
            Time.timeScale = 1f;
            Time.deltaTime = 0f;
            fixedTime = 0f;
            quit = false;
            PlayerPrefs.Load();
        }

        internal static void Add(GameObject o) => objects.Add(o);

        /// <summary>
        /// Takes the object out of play, to be copied by Instantiate as a prefab.
        /// </summary>
        public static GameObject Prefab(GameObject o)
        {
            objects.Remove(o);
            return o;
        }

        internal static IEnumerable<GameObject> InPlay() => objects.Where(o => o.active);

        static IEnumerable<MonoBehaviour> Behaviours() => Object.FindObjectsOfType<MonoBehaviour>();

        /// <summary>
        /// The live object of that name, active or not.
        /// </summary>
        public static GameObject Find(string name) => objects.FirstOrDefault(o => o.name == name);

        /// <summary>
        /// One frame of 1/60 s: a pending scene load, Awake and Start, the fixed steps with physics,
        /// Update, coroutines, then the destruction asked for during the frame.
        /// </summary>
        public static void Frame()
        {
            frame++;
            if (pendingScene >= 0)
            {
                Load();
            }
            foreach (MonoBehaviour b in Behaviours())
            {
                Wake(b);
                if (!b.started && Call(b, "Start"))
                {
                    b.started = true;
                }
            }
            fixedTime += FrameTime * Time.timeScale;
            while (fixedTime >= FixedTime - 0.00001f)
            {
                fixedTime -= FixedTime;
                Broadcast("FixedUpdate");
                Physics2D.Step(FixedTime);
            }
            Time.deltaTime = FrameTime * Time.timeScale;
            Broadcast("Update");
            foreach (Coroutine c in routines.ToList())
            {
                if (c.owner.destroyed || !c.owner.gameObject.active)
                {
                    routines.Remove(c);
                }
                else if (c.frame != frame && !(c.routine.Current is YieldInstruction wait && (wait.left -= wait.realtime ? FrameTime : Time.deltaTime) > 0.00001f) && !c.routine.MoveNext())
                {
                    routines.Remove(c);
                }
            }
            dying.ToList().ForEach(Kill);
            dying.Clear();
        }

        /// <summary>
        /// Lets that much time pass, frame by frame, unless the game quits.
        /// </summary>
        public static void Wait(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / FrameTime) && !quit; i++)
            {
                Frame();
            }
        }

        static void Load()
        {
            int index = pendingScene;
            pendingScene = -1;
            objects.Where(o => !o.kept).ToList().ForEach(Kill);
            activeScene = new Scene { buildIndex = index, name = scenes[index].name };
            Out.WriteLine($"scene {index} {activeScene.name}");
            int first = objects.Count;
            scenes[index].build();
            foreach (MonoBehaviour b in objects.Skip(first).Where(o => o.active).SelectMany(o => o.components).OfType<MonoBehaviour>().ToList())
            {
                Wake(b);
            }
        }

        static void Wake(MonoBehaviour b)
        {
            if (!b.awoken && Call(b, "Awake"))
            {
                b.awoken = true;
            }
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour b in Behaviours().Where(b => b.started))
            {
                Call(b, message);
            }
        }

        /// <summary>
        /// Calls the message by name, private too, on a live, active object's enabled behaviour; false
        /// when it could not be delivered.
        /// </summary>
        static bool Call(MonoBehaviour b, string message, params object[] args)
        {
            if (b.destroyed || !b.enabled || !b.gameObject.active)
            {
                return false;
            }
            if (!methods.TryGetValue((b.GetType(), message), out MethodInfo method))
            {
                method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                methods[(b.GetType(), message)] = method;
            }
            try
            {
                method?.Invoke(b, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            return true;
        }

        internal static void Send(GameObject o, string message, object arg)
        {
            foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>().ToList())
            {
                Call(b, message, arg);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine, frame = frame };
            if (routine.MoveNext())
            {
                routines.Add(c);
            }
            return c;
        }

        internal static void StopCoroutine(Coroutine routine) => routines.Remove(routine);

        internal static void Destroy(GameObject o) => dying.Add(o);

        static void Kill(GameObject o)
        {
            o.destroyed = true;
            o.components.ForEach(c => c.destroyed = true);
            objects.Remove(o);
        }

        /// <summary>
        /// Copies the object with its components, their fields pointing at the copies, places it and
        /// wakes it at once.
        /// </summary>
        internal static GameObject Instantiate(GameObject original, Vector3 position)
        {
            GameObject copy = new GameObject(original.name + "(Clone)") { tag = original.tag, layer = original.layer };
            copy.components.Clear();
            Dictionary<object, object> map = new Dictionary<object, object> { [original] = copy };
            foreach (Component c in original.components)
            {
                Component k = (Component)c.Clone();
                k.gameObject = copy;
                if (k is MonoBehaviour b)
                {
                    b.awoken = b.started = false;
                }
                map[c] = k;
                copy.components.Add(k);
            }
            foreach (Component k in copy.components)
            {
                for (Type type = k.GetType(); type != typeof(Object); type = type.BaseType)
                {
                    foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.GetValue(k) is Object value && map.TryGetValue(value, out object mapped))
                        {
                            f.SetValue(k, mapped);
                        }
                    }
                }
            }
            copy.transform.position = position;
            copy.components.OfType<MonoBehaviour>().ToList().ForEach(Wake);
            return copy;
        }

        internal static void Quit()
        {
            foreach (MonoBehaviour b in Behaviours())
            {
                Call(b, "OnApplicationQuit");
            }
            Out.WriteLine("quit");
            quit = true;
        }

        /// <summary>
        /// Sends an action by name to the PlayerInput in play: a Vector2 for two values, else pressed 1 or
        /// released 0. False when there is none or the action is off.
        /// </summary>
        public static bool Send(string action, params float[] values)
        {
            PlayerInput input = Object.FindObjectOfType<PlayerInput>();
            InputAction target = input?.actions[action];
            if (target == null || !target.enabled)
            {
                Out.WriteLine($"{action}: no such action in play, or it is off");
                return false;
            }
            object value = values.Length == 2 ? new Vector2(values[0], values[1]) : (object)(values.Length == 0 ? 1f : values[0]);
            Send(input.gameObject, "On" + action, new InputValue(value));
            return true;
        }

        /// <summary>
        /// Clicks the button on the active object of that name, if it is interactable.
        /// </summary>
        public static bool Click(string name)
        {
            Button button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.gameObject.name == name);
            if (button == null || !button.interactable || !button.enabled)
            {
                Out.WriteLine($"click {name}: no such button to click");
                return false;
            }
            button.onClick.Invoke();
            return true;
        }

        /// <summary>
        /// Prints one line per active object in play: its name, position and components.
        /// </summary>
        public static void Show()
        {
            foreach (GameObject o in InPlay())
            {
                Out.WriteLine($"{o.name} {o.transform.position} {string.Join(" ", o.components.Skip(1).Select(c => c.Describe()))}");
            }
        }
    }
}
