// A plain stand-in for the Unity engine: objects, components and the scene's hierarchy, just big
// enough to let the game's scripts run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// Clones like Unity: each component is a new instance, then the serialized fields are copied,
        /// with references into the copied hierarchy pointing at the copy.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            Dictionary<object, object> copies = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = Clone(original as GameObject ?? (original as Component).gameObject, copies);
            foreach (KeyValuePair<object, object> pair in copies)
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, copies);
                }
            }
            copy.transform.SetParent(parent);
            return (T)copies[original];
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            // The rotation argument is ignored here, while Unity applies it to the copy.
            T copy = Instantiate(original, parent);
            (copy as GameObject ?? (copy as Component).gameObject).transform.position = position;
            return copy;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Instantiate(original, position, rotation, null);
        }

        private static GameObject Clone(GameObject source, Dictionary<object, object> copies)
        {
            // The copy keeps the source's name exactly; Unity adds "(Clone)" to the name of the
            // object it instantiates.
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.SetActive(source.activeSelf);
            copies[source] = copy;
            foreach (Component component in source.components)
            {
                copies[component] = copy.AddComponent(component.GetType());
            }
            foreach (Transform child in source.transform.children)
            {
                Clone(child.gameObject, copies).transform.SetParent(copy.transform);
            }
            return copy;
        }

        private static void CopyFields(object source, object copy, Dictionary<object, object> copies)
        {
            for (Type type = source.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsInitOnly && (field.IsPublic || field.IsDefined(typeof(SerializeField))))
                    {
                        object value = field.GetValue(source);
                        // A list or array field is shared with the source here, while Unity
                        // serializes such fields, so the clone gets its own.
                        field.SetValue(copy, value != null && copies.TryGetValue(value, out object mapped) ? mapped : value);
                    }
                }
            }
        }

        /// <summary>
        /// The first active object of the scene, in the order of creation, that has a T.
        /// </summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject g in Frames.objects)
            {
                T found = g.activeInHierarchy ? g.GetComponent<T>() : null;
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Takes the object out of the scene at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            // Only a GameObject can be destroyed here, since a component fails the cast; Unity's
            // Destroy also removes a single component.
            Frames.destroyed.Add((GameObject)obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            GameObject g = (GameObject)obj;
            g.transform.SetParent(null);
            Frames.Remove(g);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool removed;
        private bool active = true;

        public string tag = "Untagged";
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Frames.objects.Add(this);
        }

        public Transform transform { get; private set; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
        }

        /// <summary>
        /// Runs T's constructor; a RectTransform takes the place of the Transform, as on UI objects.
        /// </summary>
        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            if (component is Transform t)
            {
                if (transform != null)
                {
                    if (transform.GetType() == type)
                    {
                        return transform;
                    }
                    components.Remove(transform);
                }
                transform = t;
                components.Insert(0, t);
            }
            else
            {
                components.Add(component);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Frames.objects.Find(g => g.tag == tag && g.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    /// <summary>
    /// Holds a world position only; children do not move with their parent.
    /// </summary>
    public class Transform : Component
    {
        public Vector3 position;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }
        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Transform Find(string childName)
        {
            // Matches direct children by whole name only; Unity's Find also takes a path of names
            // separated by slashes.
            return children.Find(child => child.name == childName);
        }

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;

        /// <summary>
        /// Only the height is set, from sizeDelta; Unity works out the whole rectangle from
        /// anchors, pivot and parent.
        /// </summary>
        public Rect rect => new Rect { height = sizeDelta.y };
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
        internal readonly List<Routine> routines = new List<Routine>();

        /// <summary>
        /// Runs the routine at once up to its first yield; the frames resume it after that.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Routine r = new Routine { enumerator = routine };
            routines.Add(r);
            r.Resume(this);
        }

        public void StopAllCoroutines()
        {
            routines.Clear();
        }
    }

    internal class Routine
    {
        public IEnumerator enumerator;
        public int frame;
        public float resumeAt;

        public bool Due => frame < Frames.frameCount && Time.time >= resumeAt;

        public void Resume(MonoBehaviour owner)
        {
            if (!enumerator.MoveNext())
            {
                owner.routines.Remove(this);
                return;
            }
            frame = Frames.frameCount;
            resumeAt = Time.time + (enumerator.Current is WaitForSeconds wait ? wait.seconds : 0);
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)Activator.CreateInstance(typeof(T));
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
