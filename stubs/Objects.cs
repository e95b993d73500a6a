// Stand-in for the Unity engine: the objects, components and their life, only as far as src/
// calls them. A scene is a list of GameObjects; Time.RunFrame plays one frame of it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.All)]
    public class SerializeField : Attribute { }

    public class Object
    {
        public string name;
        internal bool destroyed;

        static bool Alive(Object o) { return !(o is null) && !o.destroyed; }
        // A destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) { return Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true; }
        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            return Instantiate(original, position, rotation, null);
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            var map = new Dictionary<object, object>();
            var copy = Copy(original, parent, map);
            // Fields that named a part of the original now name the same part of the copy.
            foreach (var part in map.Values.OfType<Component>())
                for (var type = part.GetType(); type != typeof(Object); type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var value = field.GetValue(part);
                        if (value is Object && map.ContainsKey(value))
                            field.SetValue(part, map[value]);
                        else if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
                        {
                            array = (Array)array.Clone();
                            for (int i = 0; i < array.Length; i++)
                                if (array.GetValue(i) is Object item && map.ContainsKey(item))
                                    array.SetValue(map[item], i);
                            field.SetValue(part, array);
                        }
                    }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            GameObject.Wake(copy);
            return copy;
        }

        static GameObject Copy(GameObject original, Transform parent, Dictionary<object, object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag, active = original.active };
            var from = original.transform;
            copy.transform.SetParent(parent);
            copy.transform.localPosition = from.localPosition;
            copy.transform.localRotation = from.localRotation;
            copy.transform.localScale = from.localScale;
            map[original] = copy;
            map[from] = copy.transform;
            foreach (var component in original.components.Where(c => !(c is Transform)))
            {
                var clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                clone.awoken = clone.started = false;
                copy.components.Add(clone);
                map[component] = clone;
            }
            foreach (var child in from.children)
                Copy(child.gameObject, copy.transform, map);
            return copy;
        }

        /// <summary>
        /// Marks and unlinks the object at once. Unity instead delays destruction to the end of the
        /// current frame and calls OnDestroy, which this stub never calls.
        /// </summary>
        public static void Destroy(Object obj)
        {
            obj.destroyed = true;
            if (obj is Component component)
                component.gameObject.components.Remove(component);
            if (obj is GameObject gameObject)
            {
                gameObject.transform.SetParent(null);
                Remove(gameObject);
            }
        }

        // The destroyed hierarchy stays whole for the references that outlive it.
        static void Remove(GameObject gameObject)
        {
            gameObject.destroyed = true;
            GameObject.scene.Remove(gameObject);
            foreach (var component in gameObject.components)
                component.destroyed = true;
            foreach (var child in gameObject.transform.children)
                Remove(child.gameObject);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return GameObject.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            components.Add(new Transform { gameObject = this });
            scene.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            active = value;
            Wake(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            Wake(this);
            return component;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        // Itself first, then its children depth first, inactive ones included.
        public T GetComponentInChildren<T>()
        {
            // Unity's one-argument GetComponentInChildren searches active objects only.
            var found = GetComponent<T>();
            foreach (var child in transform.children)
                if (found == null)
                    found = child.gameObject.GetComponentInChildren<T>();
            return found;
        }

        /// <summary>
        /// Gives null both when no active object has the tag and when the tag is undefined; for an
        /// undefined tag Unity throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            return scene.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        }

        /// <summary>
        /// A method name that no component defines is skipped silently. Unity's default SendMessage
        /// logs an error when nothing receives the message.
        /// </summary>
        public void SendMessage(string methodName)
        {
            foreach (var component in components.ToList())
                Call(component, methodName);
        }

        internal static void Call(Component component, string methodName)
        {
            var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            component.GetType().GetMethod(methodName, flags, null, Type.EmptyTypes, null)?.Invoke(component, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        // Awake runs once for each component that first sits on an active object.
        internal static void Wake(GameObject gameObject)
        {
            if (!gameObject.activeInHierarchy)
                return;
            foreach (var component in gameObject.components.Where(c => !c.awoken).ToList())
            {
                component.awoken = true;
                Call(component, "Awake");
            }
            foreach (var child in gameObject.transform.children.ToList())
                Wake(child.gameObject);
        }
    }

    public class Component : Object
    {
        internal bool awoken, started;
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour { }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        internal Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Transform parent { get; private set; }
        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        // The child keeps its local pose.
        public void SetParent(Transform newParent)
        {
            // Unity's one-argument SetParent keeps the world pose and recomputes the local one.
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        Vector3 lossyScale { get { return parent == null ? localScale : Scale(parent.lossyScale, localScale); } }

        static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + parent.rotation * Scale(parent.lossyScale, localPosition); }
            set
            {
                if (parent == null) { localPosition = value; return; }
                var scale = parent.lossyScale;
                localPosition = Scale(parent.rotation.Inverse * (value - parent.position), new Vector3(1 / scale.x, 1 / scale.y, 1 / scale.z));
            }
        }

        public Quaternion rotation
        {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : parent.rotation.Inverse * value; }
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        /// <summary>
        /// Returns the assigned material itself. Unity's Renderer.material hands out a per-renderer
        /// copy whose name gains an instance suffix.
        /// </summary>
        public Material material;
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class Material : Object
    {
        public Material(string name) { this.name = name; }
    }

    public static class Time
    {
        const float frameStep = 1 / 60f;
        public static float timeScale = 1;
        /// <summary>
        /// A fixed sixtieth of a second times timeScale, whereas Unity measures the real time of
        /// the last frame.
        /// </summary>
        public static float deltaTime { get { return frameStep * timeScale; } }

        // Stub only: plays one frame, Start for what has not started, then Update.
        public static void RunFrame()
        {
            var live = GameObject.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
            foreach (var behaviour in live.Where(b => !b.started))
                if (!behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.started = true;
                    GameObject.Call(behaviour, "Start");
                }
            foreach (var behaviour in live)
                if (!behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
                    GameObject.Call(behaviour, "Update");
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Stub only: the host's builder of a scene by its build index.
        public static Action<int> loader;

        public static void LoadScene(int buildIndex)
        {
            // Clears the old scene and builds the new one at once, whereas Unity's LoadScene
            // finishes loading in the next frame.
            foreach (var gameObject in GameObject.scene.Where(g => g.transform.parent == null).ToList())
                Object.Destroy(gameObject);
            loader(buildIndex);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
        public Color color = Color.white;
    }

    public class Button : Component
    {
        public bool interactable = true;
    }
}
