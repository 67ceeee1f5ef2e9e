/*
 * A plain stand-in for the Unity engine, not the engine: game objects, components, behaviours and
 * the transform hierarchy, written from what the game's scripts call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        public override string ToString() => name;

        /// <summary>
        /// Copies the whole hierarchy of the original into the running scene; every reference that
        /// a copied component holds to a part of the original points at its copy.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = Copy(original, null, map);
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (var pair in map)
                if (pair.Value is Component c && !(c is Transform))
                    Remap(c, map);
            return copy;
        }

        static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer };
            copy.activeSelf = original.activeSelf;
            copy.transform.SetParentRaw(parent);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component c in original.components.Skip(1))
            {
                Component k = c.Copy();
                k.gameObject = copy;
                copy.components.Add(k);
                map[c] = k;
            }
            foreach (Transform child in original.transform.children)
                Copy(child.gameObject, copy.transform, map);
            return copy;
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public |
                                              System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(c);
                    if (value is Object)
                        f.SetValue(c, Mapped(value, map));
                    else if (value is Array array && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType()))
                    {
                        var copy = Array.CreateInstance(f.FieldType.GetElementType(), array.Length);
                        for (int i = 0; i < array.Length; i++)
                            copy.SetValue(Mapped(array.GetValue(i), map), i);
                        f.SetValue(c, copy);
                    }
                    else if (value is IList list && f.FieldType.IsGenericType &&
                             typeof(Object).IsAssignableFrom(f.FieldType.GetGenericArguments()[0]))
                    {
                        var copy = (IList)Activator.CreateInstance(f.FieldType);
                        foreach (object item in list)
                            copy.Add(Mapped(item, map));
                        f.SetValue(c, copy);
                    }
                }
            }
        }

        static object Mapped(object item, Dictionary<Object, Object> map) =>
            item is Object o && map.TryGetValue(o, out Object mapped) ? mapped : item;

        /// <summary>The first component of type T on an active object of the running scene.</summary>
        public static T FindObjectOfType<T>() where T : class
        {
            foreach (GameObject g in Engine.objects)
                if (g.activeInHierarchy && g.GetComponent<T>() is T found)
                    return found;
            return null;
        }

        /// <summary>Takes a game object and its children out of the running scene for good.</summary>
        public static void Destroy(Object obj)
        {
            // Only a game object is taken out of the scene here, and any component passed in stays
            // where it is. Unity's Destroy would remove just that component from its object.
            if (obj is GameObject g)
                Engine.Prefab(g);
        }
    }

    public class GameObject : Object
    {
        string objectName;
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf = true;
        internal bool inScene = true;
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();

        /// <summary>A new object joins the running scene; Engine.Prefab takes one out of it.</summary>
        public GameObject(string name)
        {
            objectName = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public override string name { get => objectName; set => objectName = value; }

        public bool activeInHierarchy =>
            activeSelf && inScene && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component c in components)
                if (c is T found)
                    return found;
            return null;
        }

        public bool CompareTag(string other) => tag == other;

        /// <summary>Deactivating an object stops the coroutines of its behaviours and of its children's.</summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
            if (!value)
                Engine.coroutines.RemoveAll(r => r.owner.transform.IsChildOf(transform));
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
        public bool CompareTag(string other) => gameObject.CompareTag(other);

        /// <summary>
        /// Unlike Unity's Instantiate, the copy here gets every field of the original, private and
        /// unserialized ones included. Lists and arrays whose elements are not engine objects stay
        /// shared with the original, where Unity gives the copy its own serialized lists.
        /// </summary>
        internal virtual Component Copy() => (Component)MemberwiseClone();

        /// <summary>What the view shows of this component, or null.</summary>
        public virtual string View() => null;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public static void print(object message) => Debug.Log(message);

        /// <summary>Runs the routine up to its first yield now, and the rest in the frames to come.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float wake;

        internal void Advance()
        {
            if (!routine.MoveNext())
                Engine.coroutines.Remove(this);
            else
                wake = Time.time + (routine.Current is WaitForSeconds w ? w.seconds - 0.001f : 0.001f);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        /// <summary>Setting the parent keeps the world position and rotation.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                SetParentRaw(value);
                position = p;
                rotation = r;
            }
        }

        internal void SetParentRaw(Transform value)
        {
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 forward => rotation * new Vector3(0, 0, 1);
        public Vector3 right => rotation * new Vector3(1, 0, 0);

        public bool IsChildOf(Transform other) => this == other || (parent != null && parent.IsChildOf(other));
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }
}
