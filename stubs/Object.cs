// Stand-in for Unity's UnityEngine (not Unity's code): Object, GameObject, Component,
// Behaviour, MonoBehaviour, Transform and RectTransform, with the members the scripts call.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        [NonSerialized] internal int id = ++nextId;
        [NonSerialized] internal bool destroyed;

        public virtual string name { get; set; }
        public int GetInstanceID() { return id; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object other) { return other == null ? destroyed : other is Object o && this == o; }
        public override int GetHashCode() { return id; }
        public override string ToString() { return name; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Instantiate(original, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Engine.Instantiate(original, position, rotation);
        }
        public static void Destroy(Object obj) { Engine.Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { Engine.Destroy(obj, t); }
        public static void DontDestroyOnLoad(Object target) { Engine.DontDestroyOnLoad(target); }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] string objectName;
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool active = true;
        [NonSerialized] internal bool inScene = true;
        [NonSerialized] internal bool persistent;
        /// <summary>
        /// A plain field that takes any string, whereas Unity's tag setter throws when the tag is
        /// not defined in the project's tag list.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name, params Type[] components)
        {
            objectName = name;
            var t = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            Engine.Attach(this, t);
            Engine.Register(this);
            foreach (var c in components)
                if (c != typeof(RectTransform) && c != typeof(Transform)) AddComponent(c);
        }
        internal GameObject(string name, Transform t) { objectName = name; Engine.Attach(this, t); }

        public override string name { get { return objectName; } set { objectName = value; } }
        public Transform transform { get { Engine.Check(this); return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get
            {
                for (var t = (Transform)components[0]; t != null; t = t.parentT)
                    if (!t.gameObject.active) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            Engine.Check(this);
            if (active == value) return;
            active = value;
            if (value) Engine.Activated(this);
        }

        public T GetComponent<T>()
        {
            Engine.Check(this);
            foreach (var c in components)
                if (c is T t && !c.destroyed) return t;
            return default(T);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            Engine.Attach(this, c);
            Engine.Added(c);
            return c;
        }

        public static GameObject Find(string name) { return Engine.Find(name); }
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var g in Engine.Live(tag)) return g;
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return new List<GameObject>(Engine.Live(tag)).ToArray();
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;
        public GameObject gameObject { get { Engine.Check(this); return owner; } }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        /// <summary>
        /// Setting this only stores the flag; Unity also calls OnEnable or OnDisable on the script
        /// when the value changes on an active object.
        /// </summary>
        public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine((IEnumerator)Engine.Method(GetType(), methodName, 0).Invoke(this, null));
        }
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.InvokeRepeating(this, methodName, time, repeatRate);
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        [NonSerialized] internal Transform parentT;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        /// <summary>
        /// A bad index throws the list's ArgumentOutOfRangeException, where Unity throws a
        /// UnityException for a child out of bounds.
        /// </summary>
        public Transform GetChild(int index) { return children[index]; }

        /// <summary>A child by name, or a path of names; inactive children count.</summary>
        public Transform FindChild(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                t = t.children.Find(c => c.name == part && !c.destroyed);
                if (t == null) return null;
            }
            return t;
        }

        public Vector3 lossyScale { get { return parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale); } }

        public Vector3 position
        {
            get { return parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
            set { localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
            set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }

        /// <summary>Degrees in 0..360, the inverse of Quaternion.Euler (Z, then X, then Y).</summary>
        public Vector3 eulerAngles
        {
            // Only a getter here, while Unity's eulerAngles can also be set.
            get
            {
                Quaternion q = rotation;
                double x = Math.Asin(Math.Max(-1.0, Math.Min(1.0, 2.0 * (q.w * q.x - q.y * q.z))));
                double y = Math.Atan2(2.0 * (q.x * q.z + q.w * q.y), 1.0 - 2.0 * (q.x * q.x + q.y * q.y));
                double z = Math.Atan2(2.0 * (q.x * q.y + q.w * q.z), 1.0 - 2.0 * (q.x * q.x + q.z * q.z));
                Func<double, float> deg = r => (float)((r * 180.0 / Math.PI + 360.0) % 360.0);
                return new Vector3(deg(x), deg(y), deg(z));
            }
        }

        public Transform parent
        {
            get { return parentT; }
            set
            {
                if (parentT == value) return;
                Vector3 p = position, s = lossyScale;
                Quaternion r = rotation;
                if (parentT != null) parentT.children.Remove(this);
                parentT = value;
                if (value != null) value.children.Add(this);
                position = p;
                rotation = r;
                localScale = value == null ? s : Vector3.Divide(s, value.lossyScale);
                if (gameObject.activeInHierarchy) Engine.Activated(gameObject);
            }
        }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            return Vector3.Divide(Quaternion.Inverse(rotation) * (p - position), lossyScale);
        }

        public void LookAt(Vector3 worldPosition)
        {
            var forward = worldPosition - position;
            if (forward.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(forward, Vector3.up);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        }

        /// <summary>Turns the transform about an axis through its own position, in degrees.</summary>
        public void RotateAround(Vector3 axis, float angle) { rotation = Quaternion.AngleAxis(angle, axis) * rotation; }
    }

    public sealed class RectTransform : Transform { }
}
