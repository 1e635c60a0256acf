// Stand-in for the Unity engine, which no registry serves: the scene's objects, components,
// behaviours and frames, done in the plainest way. It renders nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object obj)
        {
            return obj != null && !obj.destroyed;
        }

        /// <summary>
        /// Unlike Unity, the copy gets no children, its components are shallow copies and its
        /// behaviours first wake on the next Engine.Step; Unity copies the whole hierarchy and
        /// calls Awake during Instantiate.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            GameObject source = (GameObject)original;
            GameObject copy = new GameObject();
            copy.name = source.name + "(Clone)";
            copy.tag = source.tag;
            copy.transform.position = source.transform.position;
            foreach (Component component in source.components.Where(c => !(c is Transform)))
            {
                Component clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            return copy;
        }

        public static void Destroy(Object obj)
        {
            // The object counts as gone at once, so its implicit bool turns false immediately;
            // Unity waits until the end of the frame. A destroyed component also stays in its
            // object's list here.
            obj.destroyed = true;
            GameObject gameObject = obj as GameObject;
            if (gameObject != null)
            {
                Engine.scene.Remove(gameObject);
                foreach (Transform child in gameObject.transform)
                {
                    Destroy(child.gameObject);
                }
            }
        }

        public static void DestroyObject(Object obj)
        {
            Destroy(obj);
        }
    }

    public class GameObject : Object
    {
        public string tag;
        internal List<Component> components = new List<Component>();

        public GameObject()
        {
            AddComponent<Transform>();
            Engine.scene.Add(this);
        }

        public bool activeSelf { get; private set; } = true;
        public Transform transform => GetComponent<Transform>();
        public Renderer renderer => GetComponent<Renderer>();
        public Rigidbody rigidbody => GetComponent<Rigidbody>();

        public Component GetComponent(Type type)
        {
            return components.Find(type.IsInstanceOfType);
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        /// <summary>
        /// Only flips the flag; Unity also calls OnDisable or OnEnable and deactivates the
        /// children.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                received |= Engine.Call(behaviour, methodName, value);
            }
            if (!received)
            {
                Debug.Log("SendMessage " + methodName + " has no receiver!");
            }
        }

        /// <summary>
        /// Inactive objects are found here too; Unity returns only an active one.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.scene.Find(o => o.tag == tag);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public Renderer renderer => gameObject.renderer;
        public Rigidbody rigidbody => gameObject.rigidbody;
        public Animation animation => gameObject.GetComponent<Animation>();

        public Component GetComponent(Type type)
        {
            return gameObject.GetComponent(type);
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Resume(this, routine);
        }
    }

    public class Transform : Component, IEnumerable
    {
        public Vector3 position;
        private Transform parentTransform;
        private List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get { return parentTransform; }
            // A null parent throws here, while Unity accepts null to detach.
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value.children.Add(this);
            }
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }
    }

    // The stand-in's own: what the engine does each frame, for the program that plays the engine's part.
    public static class Engine
    {
        internal static List<GameObject> scene = new List<GameObject>();
        private static List<(MonoBehaviour owner, IEnumerator routine, float resumeAt)> coroutines = new List<(MonoBehaviour, IEnumerator, float)>();

        public static void Step(float seconds)
        {
            Time.time += seconds;
            List<MonoBehaviour> behaviours = scene.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.awoken))
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake", null);
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start", null);
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(b => b.enabled))
            {
                Call(behaviour, "Update", null);
            }
            foreach (var coroutine in coroutines.Where(c => c.owner.gameObject.destroyed || c.resumeAt <= Time.time).ToList())
            {
                coroutines.Remove(coroutine);
                if (!coroutine.owner.gameObject.destroyed)
                {
                    Resume(coroutine.owner, coroutine.routine);
                }
            }
            foreach (Rigidbody body in scene.Select(o => o.rigidbody).Where(r => r != null && r.constraints != RigidbodyConstraints.FreezePosition))
            {
                body.transform.position += body.velocity * seconds;
            }
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                WaitForSeconds wait = routine.Current as WaitForSeconds;
                coroutines.Add((owner, routine, Time.time + (wait == null ? 0 : wait.seconds)));
            }
        }

        internal static bool Call(MonoBehaviour behaviour, string methodName, object value)
        {
            MethodInfo method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null || behaviour.gameObject.destroyed)
            {
                return false;
            }
            method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { value }, null);
            return true;
        }
    }
}
