// Stand-in for Unity's UnityEngine.Object, GameObject and Component (not the real engine): names, Unity's
// "destroyed objects compare equal to null", Instantiate as a deep copy of a GameObject tree, deferred Destroy,
// active state, and component look-up.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other)
        {
            if (other == null) return destroyed;
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>
        /// The type part here is the short name, as in Panel (GameObject); Unity prints the full
        /// name, as in Panel (UnityEngine.GameObject).
        /// </summary>
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        // the game instantiates GameObjects only
        public static T Instantiate<T>(T original) where T : Object
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            // In this stub, a Component passed here fails the cast to GameObject with an
            // InvalidCastException; Unity clones the component's whole GameObject and returns the
            // matching component of the copy.
            return (T)(Object)Cloner.CloneTree((GameObject)(Object)original);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = Instantiate(original);
            Transform t = ((GameObject)(Object)copy).transform;
            t.position = position;
            t.rotation = rotation;
            return copy;
        }

        // Unity destroys at the end of the frame; so does this (see PlayerLoop).
        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            PlayerLoop.ScheduleDestroy(obj, t);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal RectTransform rect;
        internal bool activeSelfValue = true;

        public GameObject(string name)
        {
            this.name = name;
            // Every GameObject made with this constructor gets a RectTransform as its transform;
            // in Unity a new GameObject gets a plain Transform.
            rect = new RectTransform();
            rect.owner = this;
            components.Add(rect);
            PlayerLoop.roots.Add(this);
        }

        // for Instantiate: the transform is copied in by the cloner
        internal GameObject(string name, bool bare) { this.name = name; }

        public Transform transform { get { return rect; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfValue; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !activeSelfValue) return false;
                Transform p = rect.parentTransform;
                return p == null || p.owner.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value || destroyed) return;
            bool was = activeInHierarchy;
            activeSelfValue = value;
            bool now = activeInHierarchy;
            if (!was && now) PlayerLoop.Activate(this);
            else if (was && !now) PlayerLoop.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return rect;
            var c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            components.Add(c);
            if (c is MonoBehaviour mb)
            {
                PlayerLoop.behaviours.Add(mb);
                if (activeInHierarchy) PlayerLoop.SendAwakeAndEnable(mb);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t && !c.destroyed) return t;
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            var list = new List<T>();
            Collect(this, list, false, true);
            return list.Count > 0 ? list[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, list, includeInactive, false);
            return list.ToArray();
        }

        // depth first: the object's own components, then its children in order
        static bool Collect<T>(GameObject go, List<T> list, bool includeInactive, bool firstOnly)
        {
            if (!includeInactive && !go.activeInHierarchy) return false;
            foreach (var c in go.components)
            {
                if (c is T t && !c.destroyed)
                {
                    list.Add(t);
                    if (firstOnly) return true;
                }
            }
            foreach (var child in go.rect.children.ToArray())
                if (Collect(child.owner, list, includeInactive, firstOnly) && firstOnly) return true;
            return false;
        }

        // the first active object with that name, depth first from the scene roots, as in Unity (no paths:
        // the game finds only "SystemNotify")
        public static GameObject Find(string name)
        {
            foreach (var root in PlayerLoop.roots.ToArray())
                foreach (var t in root.GetComponentsInChildren<Transform>())
                    if (t.owner.name == name) return t.owner;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner == null ? null : owner.rect; } }

        public override string name
        {
            get { return owner == null ? base.name : owner.name; }
            set { if (owner == null) base.name = value; else owner.name = value; }
        }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return owner.GetComponentsInChildren<T>(includeInactive); }

        internal Component ShallowCopy() { return (Component)MemberwiseClone(); }

        // called on a fresh copy made by Instantiate, before references are re-pointed
        internal virtual void ResetCopy() { }
    }

    // Instantiate's deep copy of a GameObject tree.
    internal static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static GameObject CloneTree(GameObject original)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copies = new List<Component>();
            GameObject root = CopyObject(original, null, map, copies);
            root.name = original.name + "(Clone)";
            PlayerLoop.roots.Add(root);
            foreach (var c in copies) RemapFields(c, map);
            foreach (var c in copies) if (c is MonoBehaviour mb) PlayerLoop.behaviours.Add(mb);
            if (root.activeInHierarchy) PlayerLoop.Activate(root);
            return root;
        }

        static GameObject CopyObject(GameObject src, Transform parent, Dictionary<object, object> map, List<Component> copies)
        {
            var go = new GameObject(src.name, true);
            go.activeSelfValue = src.activeSelfValue;
            map[src] = go;
            foreach (var c in src.components)
            {
                if (c.destroyed) continue;
                // MemberwiseClone copies every field, private and non-serialized ones included, so
                // the copy keeps state that Unity's Instantiate would not carry over, since Unity
                // copies only serialized fields.
                Component copy = c.ShallowCopy();
                copy.owner = go;
                copy.destroyed = false;
                copy.ResetCopy();
                go.components.Add(copy);
                map[c] = copy;
                copies.Add(copy);
                if (copy is RectTransform rt) go.rect = rt;
            }
            go.rect.parentTransform = parent;
            if (parent != null) parent.children.Add(go.rect);
            foreach (var child in src.rect.children)
                if (!child.owner.destroyed) CopyObject(child.owner, go.rect, map, copies);
            return go;
        }

        static FieldInfo[] FieldsOf(Type type)
        {
            if (fieldCache.TryGetValue(type, out var cached)) return cached;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                if (t == typeof(Transform) || t == typeof(RectTransform) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) continue;
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
            }
            return fieldCache[type] = list.ToArray();
        }

        static void RemapFields(Component c, Dictionary<object, object> map)
        {
            foreach (var f in FieldsOf(c.GetType()))
            {
                object value = f.GetValue(c);
                if (value == null || value is ValueType || value is string) continue;
                object mapped = Remap(value, map);
                if (!ReferenceEquals(mapped, value)) f.SetValue(c, mapped);
            }
        }

        internal static object Remap(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var m) ? m : o;
                case Array array:
                    {
                        var copy = (Array)array.Clone();
                        Type et = array.GetType().GetElementType();
                        if (!et.IsPrimitive && et != typeof(string))
                            for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                        return copy;
                    }
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    {
                        var copy = (IList)Activator.CreateInstance(value.GetType());
                        foreach (var item in list) copy.Add(Remap(item, map));
                        return copy;
                    }
                case IEnumerable items when value.GetType().IsGenericType && value.GetType().Namespace == "System.Collections.Generic":
                    {
                        // other collections (Dictionary, HashSet, Queue, Stack) get their own copy, not re-pointed
                        Type gt = value.GetType().GetGenericTypeDefinition();
                        if (gt == typeof(Stack<>))
                        {
                            var elements = new List<object>();
                            foreach (var item in items) elements.Insert(0, item);
                            var copy = Activator.CreateInstance(value.GetType());
                            var push = value.GetType().GetMethod("Push");
                            foreach (var item in elements) push.Invoke(copy, new[] { item });
                            return copy;
                        }
                        try { return Activator.CreateInstance(value.GetType(), value); }
                        catch (Exception) { return value; }
                    }
                case UnityEngine.Events.UnityEventBase e:
                    return e.CopyFor(map);
                case Delegate d:
                    return RemapDelegate(d, map);
                default:
                    return value;
            }
        }

        // a listener that is a method of a copied object is re-pointed to the copy (like a persistent listener)
        internal static Delegate RemapDelegate(Delegate d, Dictionary<object, object> map)
        {
            if (d == null) return null;
            Delegate result = null;
            foreach (var single in d.GetInvocationList())
            {
                Delegate s = single;
                if (single.Target != null && map.TryGetValue(single.Target, out var target))
                    s = Delegate.CreateDelegate(single.GetType(), target, single.Method);
                result = Delegate.Combine(result, s);
            }
            return result;
        }
    }
}
