// Stand-in for the Unity engine: assets, settings, time, scenes and the log. Sound, vibration,
// animation, cameras, Android and its ad are devices and services, not rebuilt: they only report
// on the console what they are asked.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
}

namespace UnityEngine
{
    public class Material : Object
    {
    }

    public class Renderer : Component
    {
        private Material[] slots = new Material[0];

        public Material[] materials
        {
            // Unity's getter returns new material instances whose names gain " (Instance)"; this
            // one returns the same materials under their own names.
            get { return (Material[])slots.Clone(); }
            set { slots = value; }
        }
    }

    public static class Resources
    {
        private static Dictionary<string, Object> assets = new Dictionary<string, Object>();

        // The stand-in's own: registers an asset, as the editor would; a GameObject becomes a prefab, out of the scene.
        public static void Add(string path, Object asset)
        {
            assets[path] = asset;
            Engine.scene.Remove(asset as GameObject);
        }

        public static Object Load(string path)
        {
            Object asset;
            assets.TryGetValue(path, out asset);
            return asset;
        }

        // A material with no asset is placeholder art: a blank Material named after its path.
        public static Object Load(string path, Type type)
        {
            if (type == typeof(Material) && !assets.ContainsKey(path))
            {
                assets[path] = new Material { name = path };
            }
            return Load(path);
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Kept in memory for the process only; Unity saves them on the device.
        /// </summary>
        private static Dictionary<string, int> values = new Dictionary<string, int>();

        public static int GetInt(string key)
        {
            int value;
            values.TryGetValue(key, out value);
            return value;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static void DeleteAll()
        {
            values.Clear();
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Application
    {
        public static string loadedLevelName { get; private set; }

        public static void LoadLevel(string name)
        {
            // Destroys all objects at once and builds nothing of the named scene; Unity switches
            // scenes a frame later and loads the scene's objects.
            foreach (GameObject gameObject in Engine.scene.ToArray())
            {
                Object.Destroy(gameObject);
            }
            loadedLevelName = name;
        }
    }

    public class WaitForSeconds
    {
        public float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class Camera : Behaviour
    {
    }

    public class AudioListener : Behaviour
    {
    }

    public class AudioSource : Behaviour
    {
        public void Play()
        {
            Debug.Log("AudioSource " + gameObject.name + ": Play");
        }
    }

    public class Animation : Behaviour
    {
        /// <summary>
        /// Stays true once played; in Unity it turns false when the animation ends.
        /// </summary>
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Debug.Log("Animation " + gameObject.name + ": Play");
        }
    }

    public static class Handheld
    {
        public static void Vibrate()
        {
            Debug.Log("Handheld: Vibrate");
        }
    }

    public class AndroidJavaObject
    {
        protected string className;

        public AndroidJavaObject(string className)
        {
            this.className = className;
        }

        public override string ToString()
        {
            return className;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }

        public T GetStatic<T>(string fieldName)
        {
            Debug.Log("Android: " + className + "." + fieldName);
            return (T)Activator.CreateInstance(typeof(T), className + "." + fieldName);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Debug.Log("Android: " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
        }
    }
}
