// Stand-in for Unity's UnityEngine.Transform and RectTransform (not the real engine): the object hierarchy
// (parent, child order, find by name/path) and local/world position, scale and Euler rotation through the
// parent chain. Kept simple: world position = parent.position + parent.lossyScale * localPosition (rotation
// is not applied to positions) and world angles are the sum of the local angles up the chain.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        internal Vector3 localPositionValue;
        internal Vector3 localScaleValue = Vector3.one;
        internal Vector3 localEulerValue;

        internal Transform() { }

        internal override void ResetCopy()
        {
            parentTransform = null;
            children = new List<Transform>();
        }

        // ---- hierarchy ----

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        /// <summary>
        /// An index out of range throws the List's ArgumentOutOfRangeException here, where Unity
        /// throws a UnityException for a child index out of bounds.
        /// </summary>
        public Transform GetChild(int index) { return children[index]; }

        // Unity's SetParent(p) keeps the world position, scale and rotation.
        public void SetParent(Transform newParent)
        {
            if (newParent == this) return;
            if (ReferenceEquals(newParent, parentTransform)) return;
            for (Transform t = newParent; t != null; t = t.parentTransform) if (t == this) return;

            Vector3 worldPos = position, worldScale = lossyScale, worldEuler = WorldEulerRaw;
            bool wasActive = owner.activeInHierarchy;

            if (parentTransform != null) parentTransform.children.Remove(this);
            else PlayerLoop.roots.Remove(owner);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            else PlayerLoop.roots.Add(owner);

            if (newParent != null)
            {
                Vector3 ps = newParent.lossyScale;
                Vector3 d = worldPos - newParent.position;
                localPositionValue = new Vector3(Div(d.x, ps.x, localPositionValue.x), Div(d.y, ps.y, localPositionValue.y), Div(d.z, ps.z, localPositionValue.z));
                localScaleValue = new Vector3(Div(worldScale.x, ps.x, localScaleValue.x), Div(worldScale.y, ps.y, localScaleValue.y), Div(worldScale.z, ps.z, localScaleValue.z));
                localEulerValue = worldEuler - newParent.WorldEulerRaw;
            }
            else
            {
                localPositionValue = worldPos;
                localScaleValue = worldScale;
                localEulerValue = worldEuler;
            }

            bool nowActive = owner.activeInHierarchy;
            if (!wasActive && nowActive) PlayerLoop.Activate(owner);
            else if (wasActive && !nowActive) PlayerLoop.Deactivate(owner);
        }

        static float Div(float a, float b, float fallback) { return Mathf.Abs(b) < 1e-9f ? fallback : a / b; }

        List<Transform> SiblingList()
        {
            if (parentTransform != null) return parentTransform.children;
            return null;
        }

        public void SetAsFirstSibling()
        {
            var list = SiblingList();
            if (list != null) { list.Remove(this); list.Insert(0, this); }
            else { PlayerLoop.roots.Remove(owner); PlayerLoop.roots.Insert(0, owner); }
        }

        public void SetAsLastSibling()
        {
            var list = SiblingList();
            if (list != null) { list.Remove(this); list.Add(this); }
            else { PlayerLoop.roots.Remove(owner); PlayerLoop.roots.Add(owner); }
        }

        // "a/b" walks down by child names (inactive children too); a leading "/" starts at the scene roots.
        public Transform Find(string path)
        {
            if (path == null) return null;
            IEnumerable<Transform> level = children;
            if (path.StartsWith("/"))
            {
                var roots = new List<Transform>();
                foreach (var r in PlayerLoop.roots) roots.Add(r.rect);
                level = roots;
                path = path.Substring(1);
            }
            Transform current = null;
            foreach (string part in path.Split('/'))
            {
                current = null;
                foreach (var t in level)
                    if (!t.owner.destroyed && t.owner.name == part) { current = t; break; }
                if (current == null) return null;
                level = current.children;
            }
            return current;
        }

        public Transform FindChild(string path) { return Find(path); }

        // ---- position, scale, rotation ----

        public Vector3 localPosition
        {
            get { return localPositionValue; }
            set { localPositionValue = value; }
        }

        public Vector3 position
        {
            get
            {
                if (parentTransform == null) return localPositionValue;
                return parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPositionValue);
            }
            set
            {
                if (parentTransform == null) { localPositionValue = value; return; }
                Vector3 ps = parentTransform.lossyScale;
                Vector3 d = value - parentTransform.position;
                localPositionValue = new Vector3(Div(d.x, ps.x, localPositionValue.x), Div(d.y, ps.y, localPositionValue.y), Div(d.z, ps.z, localPositionValue.z));
            }
        }

        public Vector3 localScale
        {
            get { return localScaleValue; }
            set { localScaleValue = value; }
        }

        public Vector3 lossyScale
        {
            get
            {
                if (parentTransform == null) return localScaleValue;
                return Vector3.Scale(parentTransform.lossyScale, localScaleValue);
            }
        }

        internal Vector3 WorldEulerRaw
        {
            get { return parentTransform == null ? localEulerValue : parentTransform.WorldEulerRaw + localEulerValue; }
        }

        public Vector3 localEulerAngles
        {
            get { return NormalizeAngles(localEulerValue); }
            set { localEulerValue = value; }
        }

        public Vector3 eulerAngles
        {
            // The summed angles are returned as stored, wrapped into [0, 360), so setting (190, 0,
            // 0) reads back unchanged. Unity instead derives eulerAngles from the rotation
            // quaternion, so it can return an equivalent triple such as (350, 180, 180).
            get { return NormalizeAngles(WorldEulerRaw); }
            set { localEulerValue = parentTransform == null ? value : value - parentTransform.WorldEulerRaw; }
        }

        public Quaternion rotation
        {
            get { return Quaternion.Euler(WorldEulerRaw); }
            set { eulerAngles = value.euler; }
        }

        internal static Vector3 NormalizeAngles(Vector3 v) { return new Vector3(Norm(v.x), Norm(v.y), Norm(v.z)); }

        static float Norm(float a)
        {
            a %= 360f;
            if (a < 0f) a += 360f;
            if (a >= 360f - 1e-4f) a = 0f;
            return a;
        }
    }

    // Every GameObject's transform is a RectTransform here.
    public class RectTransform : Transform
    {
        internal Vector2 sizeDeltaValue = new Vector2(100f, 100f);

        public Vector2 anchoredPosition
        {
            // Here this is just the x and y of localPosition; anchors, pivot and parent size play
            // no part. In Unity, anchoredPosition differs from localPosition by an offset that
            // depends on the anchors, the pivot and the parent rect.
            get { return new Vector2(localPositionValue.x, localPositionValue.y); }
            set { localPositionValue = new Vector3(value.x, value.y, localPositionValue.z); }
        }

        public Vector3 anchoredPosition3D
        {
            get { return localPositionValue; }
            set { localPositionValue = value; }
        }

        public Vector2 sizeDelta
        {
            get { return sizeDeltaValue; }
            set { sizeDeltaValue = value; }
        }
    }
}
