// Stand-in for the Unity engine, written from what the game's scripts call:
// objects, game objects, components, the transform and scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { DontRequireReceiver }

    public class Object
    {
        public string name;
        internal bool destroyed;

        static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static bool operator ==(Object a, Object b) { return ReferenceEquals(a, b) || (!Alive(a) && !Alive(b)); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return Alive(o); }

        /// <summary>
        /// The cast makes destroying a component throw here, unlike Unity, which removes just that
        /// component.
        /// </summary>
        public static void Destroy(Object obj) { Engine.toDestroy.Add((GameObject)obj); }

        public static Object FindObjectOfType(Type type)
        {
            return Engine.Live().SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);
        }

        public static Object Instantiate(Object original)
        {
            var map = new Dictionary<object, object>();
            var copy = Copy((GameObject)original, null, map);
            copy.name = original.name + "(Clone)";
            foreach (Component c in map.Values.OfType<Component>())
                foreach (var f in Fields(c.GetType()))
                {
                    var v = f.GetValue(c);
                    if (v is Object[] a) f.SetValue(c, a.Select(o => o != null && map.TryGetValue(o, out var m) ? m : o).ToArray().CastTo(f.FieldType));
                    else if (v is Object o && map.TryGetValue(o, out var n)) f.SetValue(c, n);
                }
            // Awake runs on every copied script, even on objects copied inactive, whereas Unity
            // waits until such an object is activated.
            foreach (var s in map.Values.OfType<MonoBehaviour>()) Engine.Call(s, "Awake");
            return copy;
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var copy = (GameObject)Instantiate(original);
            copy.transform.position = position;
            copy.transform.eulerAngles = rotation.euler;
            return copy;
        }

        static GameObject Copy(GameObject g, Transform parent, Dictionary<object, object> map)
        {
            var copy = new GameObject(g.name) { tag = g.tag, activeSelf = g.activeSelf };
            map[g] = copy;
            map[g.transform] = copy.transform;
            copy.transform.parent = parent;
            copy.transform.localPosition = g.transform.localPosition;
            copy.transform.eulerAngles = g.transform.eulerAngles;
            copy.transform.localScale = g.transform.localScale;
            foreach (var c in g.components.Where(c => !(c is Transform)))
            {
                var k = c.Clone();
                k.gameObject = copy;
                copy.Add(k);
                map[c] = k;
            }
            foreach (var child in g.transform.children.ToArray()) Copy(child.gameObject, copy.transform, map);
            return copy;
        }

        static IEnumerable<FieldInfo> Fields(Type t)
        {
            for (; t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }
    }

    static class ArrayCast
    {
        public static Array CastTo(this object[] items, Type arrayType)
        {
            var a = Array.CreateInstance(arrayType.GetElementType(), items.Length);
            items.CopyTo(a, 0);
            return a;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal bool activeSelf = true, asset;
        internal readonly List<Component> components = new List<Component>();
        public Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        internal bool InScene { get { return !destroyed && (transform.parent == null ? !asset : transform.parent.gameObject.InScene); } }
        internal bool Live { get { return InScene && activeInHierarchy; } }

        /// <summary>
        /// No OnEnable or OnDisable is sent in this stub, unlike Unity.
        /// </summary>
        public void SetActive(bool value) { activeSelf = value; }

        internal void Add(Component c)
        {
            components.Add(c);
            c.Made();
            if (c is MonoBehaviour s) Engine.scripts.Add(s);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            Add(c);
            if (InScene && c is MonoBehaviour) Engine.Call(c, "Awake");
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>()
        {
            return activeInHierarchy ? components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray() : new T[0];
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            foreach (var s in components.OfType<MonoBehaviour>().ToArray()) Engine.Call(s, methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }

        internal virtual Component Clone() { return (Component)MemberwiseClone(); }
        internal virtual void Made() { }
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        internal override void Made() { started = false; }

        public void StartCoroutine(IEnumerator routine) { Engine.Resume(new Engine.Routine { owner = this, steps = routine }); }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 localPosition;
        public Vector3 eulerAngles;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 position
        {
            // The parent's rotation and scale are ignored here, unlike Unity, where they turn and
            // scale the local position.
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                var p = position;
                if (parentTransform != null) parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null) value.children.Add(this);
                position = p;
            }
        }

        public void SetParent(Transform p) { parent = p; }
        public void Translate(Vector3 v) { localPosition = localPosition + v; }
    }
}
