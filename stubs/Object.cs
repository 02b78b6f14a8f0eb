// A stand-in for the Unity engine: the object model (Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform, RectTransform), written from the calls in src/. Messages and the frame loop are in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName = "";
        public virtual string name { get => objectName; set => objectName = value; }

        /// <summary>
        /// Two different destroyed objects compare equal here, since both count as null. Unity
        /// compares their instance IDs, so they are unequal there. A destroyed object still equals
        /// null, as in Unity.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aDead = a is null || a.destroyed, bDead = b is null || b.destroyed;
            if (aDead || bDead) return aDead && bDead;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        /// <summary>
        /// Equals is plain reference equality in this stub, so a destroyed object does not Equals
        /// null. Unity's Equals uses the same null check as ==, under which it does.
        /// </summary>
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => Instantiate(original, (position, rotation));

        static T Instantiate<T>(T original, (Vector3, Quaternion)? place) where T : Object
        {
            // Only a GameObject or a Component can be cloned here; any other Object type fails
            // this cast with an InvalidCastException, while Unity's Instantiate copies any Object.
            GameObject source = original is Component oc ? oc.gameObject : (GameObject)(Object)original;
            var map = new Dictionary<Object, Object>();
            GameObject copy = source.CloneTree(null, map);
            copy.name = source.name + "(Clone)";
            if (place.HasValue)
            {
                copy.transform.localPosition = place.Value.Item1;
                copy.transform.localRotation = place.Value.Item2;
            }
            else
            {
                copy.transform.localPosition = source.transform.position;
                copy.transform.localRotation = source.transform.rotation;
            }
            copy.transform.localScale = source.transform.localScale;
            foreach (var pair in map)
                if (pair.Value is Component c && !(c is Transform)) Cloner.Remap(c, map);
            Engine.Introduce(copy);
            return (T)map[original];
        }

        public static void Destroy(Object obj)
        {
            if (obj) Engine.destroyQueue.Add(obj);
        }

        internal object ShallowCopy() => MemberwiseClone();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeField = true;
        internal bool isPrefab;
        public int layer;
        public Transform transform { get; private set; }
        public GameObject gameObject => this;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            isPrefab = Engine.buildingPrefabs;
            transform = Array.IndexOf(types, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.Created(this);
            foreach (Type t in types)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        GameObject(bool clone) { }

        public bool activeSelf => activeField;
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (!t.gameObject.activeField) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (value == activeField || destroyed) return;
            bool was = activeInHierarchy;
            activeField = value;
            bool now = activeInHierarchy;
            if (was != now)
            {
                if (now) Engine.Activate(this); else Engine.Deactivate(this);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            Cloner.FillSerialized(c);
            components.Add(c);
            Engine.Attach(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t) return t;
            return default;
        }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        /// <summary>
        /// The starting object is searched even when inactive, and Collect below does the same for
        /// GetComponentsInChildren. Unity, with includeInactive false, returns components only from
        /// active GameObjects, so on an inactive object it finds nothing.
        /// </summary>
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T found = GetComponent<T>();
            if (found != null) return found;
            foreach (Transform child in transform.children)
            {
                if (!includeInactive && !child.gameObject.activeField) continue;
                found = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null) return found;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }

        internal void Collect<T>(List<T> list, bool includeInactive)
        {
            foreach (Component c in components)
                if (c is T t) list.Add(t);
            foreach (Transform child in transform.children)
                if (includeInactive || child.gameObject.activeField) child.gameObject.Collect(list, includeInactive);
        }

        /// <summary>
        /// Parents are searched whatever their active state. Unity's GetComponentInParent without
        /// includeInactive returns a component only from an active GameObject.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        /// <summary>Pre-order list of this object and its descendants.</summary>
        internal void Tree(List<GameObject> list, bool activeOnly)
        {
            if (activeOnly && !activeField) return;
            list.Add(this);
            foreach (Transform child in transform.children) child.gameObject.Tree(list, activeOnly);
        }

        internal GameObject CloneTree(Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(true) { activeField = activeField, layer = layer, isPrefab = Engine.buildingPrefabs };
            copy.name = name;
            map[this] = copy;
            foreach (Component c in components)
            {
                Component cc;
                if (c is Transform t)
                {
                    Transform nt = t is RectTransform ? new RectTransform() : new Transform();
                    nt.localPosition = t.localPosition;
                    nt.localRotation = t.localRotation;
                    nt.localScale = t.localScale;
                    if (t is RectTransform rt) ((RectTransform)nt).sizeDelta = rt.sizeDelta;
                    copy.transform = nt;
                    cc = nt;
                }
                else cc = (Component)c.ShallowCopy();
                // ShallowCopy copies every field, serialized or not, so private runtime state
                // carries over into the clone. Unity's Instantiate copies only serialized fields
                // and leaves the rest at their initial values.
                cc.gameObject = copy;
                cc.destroyed = false;
                if (cc is MonoBehaviour mb) mb.ResetState();
                copy.components.Add(cc);
                map[c] = cc;
            }
            Engine.Created(copy);
            if (parent != null)
            {
                copy.transform.parent_ = parent;
                parent.children.Add(copy.transform);
            }
            foreach (Transform child in transform.children) child.gameObject.CloneTree(copy.transform, map);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        bool enabledField = true;
        public bool enabled
        {
            get => enabledField;
            set
            {
                if (value == enabledField) return;
                enabledField = value;
                if (this is MonoBehaviour mb && !destroyed && gameObject.activeInHierarchy && mb.awoken)
                {
                    if (value) Engine.Enable(mb); else Engine.Disable(mb);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enableCalled;
        internal List<Coroutine> coroutines;

        internal void ResetState()
        {
            awoken = started = enableCalled = false;
            coroutines = null;
        }

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopAllCoroutines()
        {
            if (coroutines != null) foreach (var c in coroutines) c.done = true;
        }
    }

    public class Transform : Component
    {
        internal Transform parent_;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;

        public Transform parent { get => parent_; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform GetChild(int i) => children[i];
        public Transform root { get { Transform t = this; while (t.parent_ != null) t = t.parent_; return t; } }

        public Vector3 localPosition { get => localPos; set { localPos = value; Moved(); } }
        public Quaternion localRotation { get => localRot; set => localRot = value; }
        public Vector3 localScale { get => localScl; set { localScl = value; Moved(); } }
        public Vector3 localEulerAngles { get => localRot.eulerAngles; set => localRot = Quaternion.Euler(value); }

        /// <summary>
        /// Scales multiply axis by axis with rotation ignored. Unity's lossyScale takes parent
        /// rotation into account, so under a rotated, non-uniformly scaled parent the two differ,
        /// and so do TransformPoint and InverseTransformPoint, which are built on it.
        /// </summary>
        public Vector3 lossyScale => parent_ == null ? localScl : Vector3.Scale(parent_.lossyScale, localScl);
        public Quaternion rotation
        {
            get => parent_ == null ? localRot : parent_.rotation * localRot;
            set => localRot = parent_ == null ? value : Quaternion.Inverse(parent_.rotation) * value;
        }
        public Vector3 eulerAngles => rotation.eulerAngles;
        public Vector3 position
        {
            get => parent_ == null ? localPos : parent_.TransformPoint(localPos);
            set { localPos = parent_ == null ? value : parent_.InverseTransformPoint(value); Moved(); }
        }

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale, q = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(q.x / s.x, q.y / s.y, q.z / s.z);
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 TransformDirection(float x, float y, float z) => rotation * new Vector3(x, y, z);

        public void Rotate(Vector3 euler) => localRot = localRot * Quaternion.Euler(euler);
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
        public void LookAt(Transform target) => LookAt(target.position);
        public void LookAt(Vector3 point)
        {
            Vector3 d = point - position;
            if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d);
        }

        public void SetParent(Transform newParent) => SetParent(newParent, true);
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == parent_) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool wasActive = gameObject.activeInHierarchy;
            parent_?.children.Remove(this);
            parent_ = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                rotation = rot;
                Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
                localScl = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
                localPos = newParent == null ? pos : newParent.InverseTransformPoint(pos);
            }
            Moved();
            bool nowActive = gameObject.activeInHierarchy;
            if (wasActive != nowActive && !gameObject.isPrefab)
            {
                if (nowActive) Engine.Activate(gameObject); else Engine.Deactivate(gameObject);
            }
        }

        void Moved()
        {
            if (gameObject != null && !gameObject.isPrefab) PhysicsWorld.Moved(gameObject);
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }
        public Vector2 sizeDelta;
        /// <summary>
        /// Writes the size straight into sizeDelta. In Unity, sizeDelta equals the size only when
        /// the anchors coincide; otherwise the anchored span is subtracted.
        /// </summary>
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal) sizeDelta.x = size; else sizeDelta.y = size;
        }
    }

    /// <summary>What Instantiate and AddComponent do to fields, as the engine's serializer would.</summary>
    static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> serialized = new Dictionary<Type, FieldInfo[]>();

        static FieldInfo[] Serialized(Type type)
        {
            if (serialized.TryGetValue(type, out var fields)) return fields;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)))
                        list.Add(f);
            return serialized[type] = list.ToArray();
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        public static void FillSerialized(Component c)
        {
            foreach (var f in Serialized(c.GetType()))
            {
                if (f.GetValue(c) != null) continue;
                Type t = f.FieldType;
                if (t == typeof(string)) f.SetValue(c, "");
                else if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                else if (IsList(t) || t == typeof(Events.UnityEvent)) f.SetValue(c, Activator.CreateInstance(t));
            }
        }

        static readonly Dictionary<Type, FieldInfo[]> references = new Dictionary<Type, FieldInfo[]>();

        /// <summary>The serialized fields that can hold a reference to remap or a collection to copy.</summary>
        static FieldInfo[] References(Type type)
        {
            if (!references.TryGetValue(type, out var fields))
                references[type] = fields = Array.FindAll(Serialized(type), f => !f.FieldType.IsPrimitive && !f.FieldType.IsEnum
                    && f.FieldType != typeof(string) && f.FieldType != typeof(Vector3) && f.FieldType != typeof(Color));
            return fields;
        }

        public static void Remap(Component c, Dictionary<Object, Object> map)
        {
            foreach (var f in References(c.GetType()))
            {
                object v = f.GetValue(c);
                if (v == null) continue;
                object nv = Copy(v, map);
                if (!ReferenceEquals(nv, v)) f.SetValue(c, nv);
            }
        }

        static object Copy(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case Array a:
                    var na = (Array)a.Clone();
                    if (typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
                        for (int i = 0; i < na.Length; i++) if (na.GetValue(i) != null) na.SetValue(Copy(na.GetValue(i), map), i);
                    return na;
                case IList l when IsList(v.GetType()):
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object e in l) nl.Add(e == null ? null : Copy(e, map));
                    return nl;
                case Events.UnityEvent ev:
                    return ev.Remapped(map);
                // Any other reference, such as an instance of a serializable class, is shared with
                // the original here. Unity's Instantiate gives the clone its own deserialized
                // copy.
                default:
                    return v;
            }
        }
    }
}
