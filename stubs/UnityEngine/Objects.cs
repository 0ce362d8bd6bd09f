// A stand-in for Unity's objects that lets the scripts run here: Object, GameObject, components and the Transform hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("example")]

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";
        internal bool destroyed;
        public virtual string name { get => objectName; set => objectName = value; }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && IsNull(this);
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// Gives the bare name in this stub, unlike Unity, which also adds the type in brackets.
        /// </summary>
        public override string ToString() => name;

        public static void Destroy(Object obj) { if (!IsNull(obj)) { Host.destroys.Add(obj); } }

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Host.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null, false);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // The copy is woken first, so when the scene is loaded its Awake and OnEnable run
            // before this position and rotation are set, unlike Unity, which places the copy
            // before Awake.
            T copy = Instantiate(original, null, false);
            Transform t = ((GameObject)(Object)copy).transform;
            t.position = position;
            t.rotation = rotation;
            return copy;
        }

        static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            // Anything that is not a GameObject throws an InvalidCastException in this stub,
            // unlike Unity, which can clone any Object.
            GameObject source = (GameObject)(Object)original;
            var map = new Dictionary<Object, Object>();
            foreach (GameObject g in source.transform.Tree())
            {
                // MemberwiseClone copies every field, private runtime state included, whereas
                // Unity's Instantiate copies only serialized fields.
                map[g] = (Object)g.MemberwiseClone();
                foreach (Component c in g.components) { map[c] = (Object)c.MemberwiseClone(); }
            }
            foreach (Object copy in map.Values) { CopyFields(copy, map); }
            GameObject root = (GameObject)map[source];
            root.name = source.name + "(Clone)";
            root.transform.parentTransform = null;
            root.transform.SetParent(parent, worldPositionStays);
            foreach (GameObject g in root.transform.Tree()) { Host.Register(g); }
            foreach (Component c in root.transform.Tree().SelectMany(g => g.components)) { c.awoken = c.started = false; }
            if (Host.loaded) { Host.Wake(root); }
            else { Host.pending.AddRange(root.transform.Tree().SelectMany(g => g.components)); }
            return (T)(Object)root;
        }

        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) { yield return f; }
            }
        }

        static void CopyFields(object copy, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(copy.GetType())) { f.SetValue(copy, CopyValue(f.GetValue(copy), map)); }
        }

        // A copy points at the copy's own objects, and holds its own arrays, lists and serializable data.
        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case Array a:
                    Array array = (Array)a.Clone();
                    for (int i = 0; i < array.Length; i++) { array.SetValue(CopyValue(array.GetValue(i), map), i); }
                    return array;
                case IList l when value.GetType().IsGenericType:
                    IList list = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in l) { list.Add(CopyValue(item, map)); }
                    return list;
            }
            Type type = value.GetType();
            if (type.IsClass && Serializer.IsSerializableClass(type))
            {
                object copy = Activator.CreateInstance(type, true);
                foreach (FieldInfo f in Fields(type)) { f.SetValue(copy, CopyValue(f.GetValue(value), map)); }
                return copy;
            }
            return value;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        /// <summary>
        /// Any string is accepted in this stub, unlike Unity, which throws for a tag that is not
        /// defined in the project.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            var t = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(t);
            foreach (Type type in components.Where(c => c != typeof(RectTransform))) { AddComponent(type); }
            Host.Register(this);
        }

        public GameObject gameObject => this;
        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// SetActive(false) sends no OnDisable, and SetActive(true) only wakes components that were
        /// never awoken, so unlike Unity no OnEnable is sent again.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
            if (value && Host.loaded) { Host.Wake(this); }
        }

        void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes<RequireComponent>(true))
            {
                if (GetComponent(r.m_Type0) == null) { AddComponent(r.m_Type0); }
            }
            var c = (Component)Activator.CreateInstance(type);
            Attach(c);
            if (!Host.loaded) { Host.pending.Add(c); }
            else if (activeInHierarchy) { Host.Wake(c); }
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public static GameObject Find(string name) => Host.objects.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.GetComponent<T>();
                if (c != null) { return c; }
            }
            return default;
        }

        internal bool awoken, started;
        // The host's part of waking a built-in component.
        internal virtual void OnWake() { }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field in this stub, so changing it sends neither OnEnable nor OnDisable as Unity
        /// does.
        /// </summary>
        public bool enabled = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// An empty body in this stub, unlike Unity, which stops every coroutine running on this
        /// behaviour.
        /// </summary>
        public void StopAllCoroutines() { }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            T asset = Activator.CreateInstance<T>();
            Host.assets.Add(asset);
            // Before the first Host.Step, Awake waits until that step, and OnEnable is never sent,
            // unlike Unity, which sends both during CreateInstance.
            if (Host.loaded) { Host.WakeAsset(asset); }
            return asset;
        }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        Vector3 local;
        Quaternion localRot = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => parentTransform; set => SetParent(value, true); }
        public Transform root => parent == null ? this : parent.root;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            if (worldPositionStays) { position = pos; rotation = rot; }
        }

        public Vector3 localPosition { get => local; set => local = value; }
        public Quaternion localRotation { get => localRot; set => localRot = value; }
        Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        public Vector3 position
        {
            get => parent == null ? local : parent.position + parent.rotation * Vector3.Scale(parent.lossyScale, local);
            set
            {
                if (parent == null) { local = value; return; }
                Vector3 s = parent.lossyScale, d = Quaternion.Inverse(parent.rotation) * (value - parent.position);
                local = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
            }
        }

        public Quaternion rotation
        {
            get => parent == null ? localRot : parent.rotation * localRot;
            set => localRot = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
        public void Translate(Vector3 translation) { position += rotation * translation; }

        public void LookAt(Transform target) { if (target != null) { LookAt(target.position); } }

        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 d = worldPosition - position;
            if (d != Vector3.zero) { rotation = Quaternion.LookRotation(d, worldUp); }
        }

        internal IEnumerable<GameObject> Tree() => new[] { gameObject }.Concat(children.SelectMany(c => c.Tree()));
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin, anchorMax, pivot, sizeDelta;
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
    }

    // The serializer's part: empty values for the serialized fields Unity never leaves null.
    static class Serializer
    {
        internal static bool IsSerializableClass(Type t) =>
            t.IsClass && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
            && t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");

        static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField)));

        internal static void Fill(object target, int depth = 0)
        {
            if (depth > 7) { return; }
            foreach (FieldInfo f in Object.Fields(target.GetType()).Where(IsSerialized))
            {
                Type type = f.FieldType;
                object value = f.GetValue(target);
                if (value == null)
                {
                    if (type.IsArray) { value = Array.CreateInstance(type.GetElementType(), 0); }
                    else if (type == typeof(string)) { value = ""; }
                    else if ((type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) || IsSerializableClass(type)) { value = Activator.CreateInstance(type, true); }
                    f.SetValue(target, value);
                }
                if (value is IEnumerable items && !(value is string))
                {
                    foreach (object item in items) { if (item != null && IsSerializableClass(item.GetType())) { Fill(item, depth + 1); } }
                }
                else if (value != null && IsSerializableClass(value.GetType())) { Fill(value, depth + 1); }
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute { public string menuName { get; set; } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
