// Stand-in for the game engine (not the engine itself): objects, components, the transform
// hierarchy and the copying that Instantiate does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        public static implicit operator bool(Object o) => !IsNull(o);
        static bool IsNull(Object o) => o is null || o.destroyed;

        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        internal Object ShallowCopy() => (Object)MemberwiseClone();

        /// <summary>Copies the object's whole hierarchy under parent, keeping local values.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = Copy(source, map);
            copy.name = source.name + "(Clone)";
            foreach (Component c in map.Values.OfType<Component>().Where(c => !(c is Transform)))
            {
                Remap(c, map);
            }
            copy.transform.Attach(parent, false);
            if (copy.activeInHierarchy)
            {
                Engine.Activate(copy);
            }
            return (T)map[original];
        }

        static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source, source.transform.GetType());
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.CopyLocal(source.transform);
            foreach (Component c in source.components.Skip(1))
            {
                Component cc = (Component)c.ShallowCopy();
                cc.Reset(copy);
                copy.components.Add(cc);
                Engine.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children)
            {
                Copy(child.gameObject, map).transform.Attach(copy.transform, false);
            }
            return copy;
        }

        /// <summary>Every field that points into the copied hierarchy points at the matching copy.</summary>
        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(c);
                    if (v is Object o && map.TryGetValue(o, out Object m))
                    {
                        f.SetValue(c, m);
                    }
                    else if (v is Array a)
                    {
                        Array ca = (Array)a.Clone();
                        for (int i = 0; i < ca.Length; i++)
                        {
                            if (ca.GetValue(i) is Object e && map.TryGetValue(e, out Object me))
                            {
                                ca.SetValue(me, i);
                            }
                        }
                        f.SetValue(c, ca);
                    }
                }
            }
        }

        /// <summary>Destroyed at the end of the frame.</summary>
        public static void Destroy(Object obj) { Engine.destroyQueue.Add(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            // Objects that are not at the root are not refused here; the root of their hierarchy
            // is kept instead, unlike Unity, which only accepts root objects and warns for others.
            go.transform.root.gameObject.keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        /// <summary>Only objects active in the hierarchy are found, in the order they were made.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keep;
        bool active = true;

        /// <summary>
        /// Any string is taken as a tag in this stub, unlike Unity, which throws when a tag that is
        /// not defined is set.
        /// </summary>
        public string tag = "Untagged";
        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>A new object at the top of the scene; typeof(RectTransform) makes a UI object.</summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Add(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            Engine.objects.Add(this);
            foreach (Type t in components.Where(t => t != typeof(RectTransform)))
            {
                AddComponent(t);
            }
        }

        internal GameObject(GameObject source, Type transformType)
        {
            name = source.name;
            tag = source.tag;
            active = source.active;
            Add((Transform)Activator.CreateInstance(transformType, true));
            Engine.objects.Add(this);
        }

        void Add(Component c)
        {
            c.Reset(this);
            components.Add(c);
            Engine.components.Add(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        Component AddComponent(Type t)
        {
            foreach (RequireComponent r in t.GetCustomAttributes<RequireComponent>(true))
            {
                foreach (Type needed in r.types.Where(n => GetComponent(n) == null))
                {
                    AddComponent(needed);
                }
            }
            Component c = (Component)Activator.CreateInstance(t, true);
            Add(c);
            if (c is MonoBehaviour && activeInHierarchy && !Engine.building)
            {
                Engine.Activate(this);
            }
            return c;
        }

        Component GetComponent(Type t) => components.FirstOrDefault(c => t.IsInstanceOfType(c) && !c.destroyed);

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            active = value;
            Engine.Changed(this, was);
        }

        public bool CompareTag(string t) => tag == t;
    }

    public class Component : Object
    {
        GameObject owner;

        internal virtual void Reset(GameObject go) { owner = go; destroyed = false; }

        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public override string name { get => owner.name; set => owner.name = value; }
        public string tag => owner.tag;

        public bool CompareTag(string t) => owner.tag == t;
        public T GetComponent<T>() => owner.GetComponent<T>();

        /// <summary>Looks on this object first, then up through its parents.</summary>
        public T GetComponentInParent<T>()
        {
            // Inactive objects are searched too, unlike Unity, whose GetComponentInParent skips
            // inactive objects by default.
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default;
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        Vector3 localPos, scale = Vector3.one;
        Quaternion localRot = Quaternion.identity;

        internal Transform() { }

        internal void CopyLocal(Transform t)
        {
            localPos = t.localPos;
            localRot = t.localRot;
            scale = t.scale;
        }

        public Transform parent { get => parentTransform; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        internal Transform root => parentTransform == null ? this : parentTransform.root;

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Vector3 localScale { get => scale; set => scale = value; }
        internal Vector3 lossyScale => parentTransform == null ? scale : Vector3.Scale(parentTransform.lossyScale, scale);
        /// <summary>
        /// rotation, lossyScale and TransformPoint are internal in this stub, while Unity makes
        /// them public.
        /// </summary>
        internal Quaternion rotation
        {
            get => parentTransform == null ? localRot : parentTransform.rotation * localRot;
            set => localRot = parentTransform == null ? value : parentTransform.rotation.Inverse() * value;
        }

        public Vector3 position
        {
            get => parentTransform == null ? localPos : parentTransform.TransformPoint(localPos);
            set => localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;

        internal Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);

        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale, l = rotation.Inverse() * (p - position);
            return new Vector3(l.x / s.x, l.y / s.y, l.z / s.z);
        }

        public void Rotate(Vector3 eulers) { localRot = localRot * Quaternion.Euler(eulers); }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        /// <summary>Keeps the world position, rotation and scale, as the engine does.</summary>
        public void SetParent(Transform newParent)
        {
            bool was = gameObject.activeInHierarchy;
            Attach(newParent, true);
            Engine.Changed(gameObject, was);
        }

        internal void Attach(Transform newParent, bool keepWorld)
        {
            Vector3 p = position, s = lossyScale;
            Quaternion r = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (keepWorld)
            {
                position = p;
                rotation = r;
                Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
                scale = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
            }
        }
    }

    /// <summary>A UI transform: anchoredPosition is its local x and y.</summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        /// <summary>
        /// No anchors or pivot exist here, so unlike Unity the value never depends on them.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                bool was = isEnabled;
                isEnabled = value;
                if (was != value && this is MonoBehaviour b && gameObject.activeInHierarchy)
                {
                    Engine.Toggle(b, value);
                }
            }
        }
    }
}
