// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.Events): only the members that the
// scripts, the framework and the example host call. Scene objects live in EngineLoop's scene; sounds and log
// lines are printed to standard output.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        // True while the object exists; the stand-in destroys nothing.
        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null);
        }

        public static T[] FindObjectsOfType<T>(bool includeInactive)
        {
            return EngineLoop.Objects
                .Where(obj => includeInactive || obj.activeInHierarchy)
                .SelectMany(obj => obj.GetComponents<T>())
                .ToArray();
        }
    }

    public class GameObject : Object
    {
        private readonly List<Component> _components = new List<Component>();
        private bool _active = true;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            EngineLoop.Objects.Add(this);
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        public Transform transform { get; }

        public bool activeSelf
        {
            get { return _active; }
        }

        public bool activeInHierarchy
        {
            get { return _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            _active = value;
            if (!value)
            {
                EngineLoop.StopCoroutinesOfInactiveObjects();
            }
        }

        public T GetComponent<T>()
        {
            return GetComponents<T>().FirstOrDefault();
        }

        public Component GetComponent(Type type)
        {
            return _components.Find(type.IsInstanceOfType);
        }

        /// <summary>
        /// Unity returns a T[] snapshot; this stub returns a lazy sequence over the live component
        /// list.
        /// </summary>
        public IEnumerable<T> GetComponents<T>()
        {
            return _components.OfType<T>();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            _components.Add(component);
            EngineLoop.Added(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return gameObject.GetComponent(type);
        }
    }

    public class Transform : Component
    {
        private readonly List<Transform> _children = new List<Transform>();

        public Transform parent { get; private set; }
        public Vector3 localPosition { get; set; }
        public Vector3 localEulerAngles { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;

        /// <summary>
        /// Only the parent changes here and localPosition stays as it was, whereas Unity's
        /// SetParent keeps the world position by default and so changes the local values.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            parent?._children.Remove(this);
            parent = newParent;
            newParent?._children.Add(this);
        }

        public Transform GetChild(int index)
        {
            return _children[index];
        }

        // "a/b" finds child b of child a; names are matched exactly, spaces included.
        public Transform Find(string path)
        {
            Transform found = this;
            foreach (string childName in path.Split('/'))
            {
                found = found?._children.Find(child => child.name == childName);
            }
            return found;
        }
    }

    public class MonoBehaviour : Component
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return EngineLoop.StartCoroutine(routine, this);
        }

        public void StopCoroutine(Coroutine routine)
        {
            EngineLoop.StopCoroutine(routine);
        }
    }

    public class ScriptableObject : Object
    {
    }

    public class WaitForSeconds
    {
        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }

        internal float Seconds { get; }
    }

    public class WaitUntil
    {
        public WaitUntil(Func<bool> predicate)
        {
            Predicate = predicate;
        }

        internal Func<bool> Predicate { get; }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 one
        {
            get { return new Vector3(1f, 1f, 1f); }
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color red
        {
            get { return new Color(1f, 0f, 0f, 1f); }
        }
    }

    public class AudioClip : Object
    {
    }

    // Plays nothing: a clip that plays prints its name, one that stops prints it again.
    public class AudioSource : Component
    {
        public AudioClip clip { get; set; }
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Debug.Log("♪ " + clip.name);
        }

        public void Stop()
        {
            if (isPlaying)
            {
                Debug.Log("■ " + clip.name);
            }
            isPlaying = false;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogException(Exception exception)
        {
            Console.WriteLine(exception);
        }
    }

    // Keeps each key in a file of its own, in the folder that PLAYERPREFS_DIR names.
    public static class PlayerPrefs
    {
        private static string KeyFile(string key)
        {
            string folder = Environment.GetEnvironmentVariable("PLAYERPREFS_DIR");
            if (string.IsNullOrEmpty(folder))
            {
                folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "PlayerPrefs");
            }
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, key);
        }

        public static bool HasKey(string key)
        {
            return File.Exists(KeyFile(key));
        }

        public static string GetString(string key)
        {
            return HasKey(key) ? File.ReadAllText(KeyFile(key)) : "";
        }

        public static void SetString(string key, string value)
        {
            File.WriteAllText(KeyFile(key), value);
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The required type is ignored, so AddComponent adds no required component, unlike Unity,
        /// which adds it.
        /// </summary>
        public RequireComponent(Type requiredComponent)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; }
    }

    public class Image : Component
    {
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    // As in Unity, a listener that throws is logged and the others still run.
    public class UnityEvent
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            _listeners.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            _listeners.Remove(call);
        }

        public void RemoveAllListeners()
        {
            _listeners.Clear();
        }

        public void Invoke()
        {
            foreach (UnityAction listener in _listeners.ToArray())
            {
                try
                {
                    listener();
                }
                catch (Exception exception)
                {
                    Debug.LogException(exception);
                }
            }
        }
    }
}
