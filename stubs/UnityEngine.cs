// Stand-in for the Unity engine (UnityEngine): only the members that the game's scripts call, written
// from their callers, and Player, the engine's own loop, which host/ drives. It is not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        // Copies the whole hierarchy with its components; fields that pointed into the original point into the copy.
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = Copy(original, parent, map);
            copy.name = original.name + "(Clone)";
            foreach (Object clone in map.Values)
            {
                for (Type type = clone.GetType(); type != typeof(Object); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = field.GetValue(clone);
                        if (value is Object target && map.TryGetValue(target, out Object copied))
                        {
                            field.SetValue(clone, copied);
                        }
                        else if (value is UnityEventBase unityEvent)
                        {
                            field.SetValue(clone, unityEvent.Copy());
                        }
                    }
                }
            }
            foreach (MonoBehaviour behaviour in map.Values.OfType<MonoBehaviour>())
            {
                behaviour.m_Started = false;
                behaviour.m_Routines = new List<IEnumerator>();
                // Awake runs on every copied behaviour, active or not; Unity calls it only once
                // the object is active in the hierarchy.
                Player.Call(behaviour, "Awake");
            }
            return copy;
        }

        /// <summary>
        /// Passing a Component throws here, because of the cast; Unity accepts one and keeps its
        /// GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).m_Kept = true;
        }

        #region private
        private static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = (GameObject)original.MemberwiseClone();
            map[original] = copy;
            copy.m_Components = original.m_Components.ConvertAll(component => (Component)(map[component] = (Object)component.MemberwiseClone()));
            copy.transform.m_Parent = null;
            copy.transform.m_Children = new List<Transform>();
            copy.transform.SetParent(parent);
            foreach (Transform child in original.transform)
            {
                Copy(child.gameObject, copy.transform, map);
            }
            return copy;
        }
        #endregion
    }

    // Every object here is a UI object: its transform is a RectTransform.
    public sealed class GameObject : Object
    {
        internal List<Component> m_Components = new List<Component>();
        internal bool m_Active = true;
        internal bool m_Kept;

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<RectTransform>();
            Player.m_Roots.Add(transform);
        }

        public Transform transform => (Transform)m_Components[0];

        public bool activeSelf => m_Active;

        public void SetActive(bool value)
        {
            // Only the flag changes: no OnEnable or OnDisable is sent, and coroutines keep
            // running, unlike Unity.
            m_Active = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T();
            component.m_GameObject = this;
            m_Components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return m_Components.OfType<T>().FirstOrDefault();
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;

        public Transform transform => m_GameObject.transform;

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal List<Transform> m_Children = new List<Transform>();

        public int childCount => m_Children.Count;

        public void SetParent(Transform parent)
        {
            (m_Parent == null ? Player.m_Roots : m_Parent.m_Children).Remove(this);
            m_Parent = parent;
            (parent == null ? Player.m_Roots : parent.m_Children).Add(this);
        }

        public IEnumerator GetEnumerator()
        {
            return m_Children.GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public class MonoBehaviour : Component
    {
        internal bool m_Started;
        internal List<IEnumerator> m_Routines = new List<IEnumerator>();

        // Runs to the first yield at once, then a step each frame.
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                m_Routines.Add(routine);
            }
        }

        public void StopAllCoroutines()
        {
            m_Routines.Clear();
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public class RectOffset
    {
        public int left;
        public int right;
        public int top;
        public int bottom;
    }

    public static class Mathf
    {
        public static int FloorToInt(float f) => (int)Math.Floor(f);

        public static int RoundToInt(float f) => (int)Math.Round(f);

        public static float Pow(float f, float p) => (float)Math.Pow(f, p);
    }

    public static class Random
    {
        private static System.Random s_Random = new System.Random();

        /// <summary>
        /// NextDouble never gives 1; Unity's Random.value can also return 1.
        /// </summary>
        public static float value => (float)s_Random.NextDouble();

        public static void InitState(int seed)
        {
            // The same seed gives a different sequence from Unity's generator.
            s_Random = new System.Random(seed);
        }
    }

    public static class Time
    {
        internal static Stopwatch s_Clock = Stopwatch.StartNew();

        // Read once a frame.
        public static float time { get; internal set; }

        public static float realtimeSinceStartup => (float)s_Clock.Elapsed.TotalSeconds;
    }

    public static class Debug
    {
        public static void LogFormat(string format, params object[] args)
        {
            Console.Error.WriteLine(format, args);
        }
    }

    // Ints in a plain text file, a "key=value" line each; m_Path is the one setting.
    public static class PlayerPrefs
    {
        public static string m_Path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Minesweeper", "PlayerPrefs.txt");

        public static int GetInt(string key, int defaultValue)
        {
            return Read().TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Dictionary<string, int> prefs = Read();
            prefs[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(m_Path));
            File.WriteAllLines(m_Path, prefs.Select(pref => pref.Key + "=" + pref.Value));
        }

        #region private
        private static Dictionary<string, int> Read()
        {
            var prefs = new Dictionary<string, int>();
            if (File.Exists(m_Path))
            {
                foreach (string line in File.ReadAllLines(m_Path))
                {
                    int split = line.LastIndexOf('=');
                    prefs[line.Substring(0, split)] = int.Parse(line.Substring(split + 1));
                }
            }
            return prefs;
        }
        #endregion
    }

    public static class Application
    {
        public static void Quit()
        {
            Player.m_Quit = true;
        }
    }

    // The engine's loop, which Unity keeps to itself: scenes by name, frames, and click delivery.
    public static class Player
    {
        public static Dictionary<string, Action> m_Scenes = new Dictionary<string, Action>();
        public static List<Transform> m_Roots = new List<Transform>();
        public static bool m_Quit;
        internal static string m_NextScene;

        public static void Frame()
        {
            if (m_NextScene != null)
            {
                Load();
            }
            Time.time = Time.realtimeSinceStartup;
            // Start goes to every behaviour under the roots, active or not; Unity skips inactive
            // objects.
            foreach (MonoBehaviour behaviour in Behaviours().Where(behaviour => !behaviour.m_Started))
            {
                behaviour.m_Started = true;
                Call(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                foreach (IEnumerator routine in behaviour.m_Routines.ToArray())
                {
                    // The yielded value is ignored: each step comes one frame after the last, so a
                    // WaitForSeconds or a nested routine is not waited on as in Unity.
                    if (!routine.MoveNext())
                    {
                        behaviour.m_Routines.Remove(routine);
                    }
                }
            }
        }

        // As the event system does, a handler's exception is logged and play goes on.
        public static void Click(GameObject target, PointerEventData.InputButton button)
        {
            foreach (IPointerClickHandler handler in target.m_Components.OfType<IPointerClickHandler>().ToArray())
            {
                Run(() => handler.OnPointerClick(new PointerEventData { button = button }));
            }
        }

        #region private
        internal static void Call(MonoBehaviour behaviour, string message)
        {
            MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null)
            {
                Run(() => method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null));
            }
        }

        private static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception exception)
            {
                Console.Error.WriteLine(exception);
            }
        }

        // The old scene's objects go, but those kept by DontDestroyOnLoad; the new scene's get Awake once it is laid out.
        private static void Load()
        {
            m_Roots.RemoveAll(root => !root.gameObject.m_Kept);
            int kept = m_Roots.Count;
            m_Scenes[m_NextScene]();
            m_NextScene = null;
            foreach (MonoBehaviour behaviour in Behaviours(m_Roots.Skip(kept)))
            {
                Call(behaviour, "Awake");
            }
        }

        private static List<MonoBehaviour> Behaviours(IEnumerable<Transform> roots = null)
        {
            var behaviours = new List<MonoBehaviour>();
            foreach (Transform root in (roots ?? m_Roots).ToArray())
            {
                behaviours.AddRange(root.gameObject.m_Components.OfType<MonoBehaviour>());
                behaviours.AddRange(Behaviours(root.m_Children));
            }
            return behaviours;
        }
        #endregion
    }
}
