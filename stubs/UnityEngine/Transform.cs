// Stand-in for UnityEngine.Transform and RectTransform: working replacement (hierarchy, siblings, local and world
// position/rotation/scale composed through the parents, the RectTransform layout values src reads and writes).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentField;
        Vector3 localPositionField;
        Quaternion localRotationField = Quaternion.identity;
        Vector3 localScaleField = Vector3.one;
        Vector3 eulerHint; Quaternion eulerHintOf = Quaternion.identity; // the euler angles last set, as Unity keeps them

        internal Transform() { }

        // ---- hierarchy ----
        public Transform parent { get { return parentField; } set { SetParent(value, true); } }
        public Transform root { get { Transform t = this; while (t.parentField != null) t = t.parentField; return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        /// <summary>
        /// The enumerator walks a copy of the child list made when iteration starts, so reparenting
        /// or destroying children inside a foreach still visits each child that was there at the
        /// start; Unity's Transform enumerator reads the live list by index and can skip children
        /// in that case.
        /// </summary>
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == this || (p != null && p.IsChildOf(this))) { Debug.LogError("Cannot make a transform its own descendant's child"); return; }
            SetParentInternal(p, worldPositionStays);
            EngineLoop.RefreshTree(gameObject);
        }

        internal void SetParentInternal(Transform p, bool worldPositionStays)
        {
            if ((object)p != null && p.destroyed) p = null;
            if (p == parentField) return;
            Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
            parentField?.children.Remove(this);
            parentField = p;
            if (p != null)
            {
                p.children.Add(this);
                foreach (GameObject g in gameObject.SelfAndDescendants()) { g.dontDestroy = p.gameObject.dontDestroy; g.isAsset = p.gameObject.isAsset; }
            }
            if (worldPositionStays)
            {
                Vector3 ps = p != null ? p.lossyScale : Vector3.one;
                localScaleField = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
                rotation = wr;
                position = wp;
            }
        }
        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.parentField) if (t == p) return true; return false; }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                t = t.children.FirstOrDefault(c => c.gameObject.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public int GetSiblingIndex() { return parentField != null ? parentField.children.IndexOf(this) : EngineLoop.RootIndex(gameObject); }
        public void SetSiblingIndex(int index)
        {
            // A root transform keeps its place here, because SetSiblingIndex does nothing without
            // a parent; Unity's Transform moves a root object to that index among the scene's root
            // objects.
            if (parentField == null) return;
            List<Transform> s = parentField.children;
            s.Remove(this);
            s.Insert(Math.Max(0, Math.Min(index, s.Count)), this);
        }

        // ---- local values ----
        public Vector3 localPosition { get { return localPositionField; } set { localPositionField = value; } }
        public Vector3 localScale { get { return localScaleField; } set { localScaleField = value; } }
        public Vector3 localEulerAngles
        {
            get { return localRotationField.Equals(eulerHintOf) ? eulerHint : localRotationField.eulerAngles; }
            set
            {
                localRotationField = Quaternion.Euler(value);
                eulerHintOf = localRotationField;
                eulerHint = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z));
            }
        }
        static float Wrap(float a) { a %= 360f; return a < 0f ? a + 360f : a; }

        // ---- world values ----
        public Vector3 position
        {
            get { return parentField == null ? localPositionField : parentField.TransformPoint(localPositionField); }
            set { localPositionField = parentField == null ? value : parentField.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parentField == null ? localRotationField : parentField.rotation * localRotationField; }
            set { localRotationField = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value; }
        }
        public Vector3 eulerAngles
        {
            get { return parentField == null ? localEulerAngles : rotation.eulerAngles; }
            set { if (parentField == null) localEulerAngles = value; else rotation = Quaternion.Euler(value); }
        }
        public Vector3 lossyScale { get { return parentField == null ? localScaleField : Vector3.Scale(parentField.lossyScale, localScaleField); } }

        /// <summary>A point in this transform's local space to world space (scale, then rotation, then position, up the parents).</summary>
        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = localRotationField * Vector3.Scale(localScaleField, p) + localPositionField;
            return parentField == null ? v : parentField.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = parentField == null ? p : parentField.InverseTransformPoint(p);
            v = Quaternion.Inverse(localRotationField) * (v - localPositionField);
            return new Vector3(Div(v.x, localScaleField.x), Div(v.y, localScaleField.y), Div(v.z, localScaleField.z));
        }

        internal virtual void CopyLocalFrom(Transform src)
        {
            localPositionField = src.localPositionField;
            localRotationField = src.localRotationField;
            localScaleField = src.localScaleField;
            eulerHint = src.eulerHint; eulerHintOf = src.eulerHintOf;
        }
    }

    /// <summary>Unity's layout rule: localPosition = the anchor reference point in the parent's rect + anchoredPosition;
    /// rect size = the parent's size times (anchorMax - anchorMin) + sizeDelta.</summary>
    public sealed class RectTransform : Transform
    {
        Vector2 anchorMinField = new Vector2(0.5f, 0.5f), anchorMaxField = new Vector2(0.5f, 0.5f), pivotField = new Vector2(0.5f, 0.5f);
        Vector2 sizeDeltaField = new Vector2(100f, 100f);

        internal RectTransform() { }

        Vector2 ParentSize { get { return parent is RectTransform p ? p.Size : Vector2.zero; } }
        Vector2 Size { get { Vector2 ps = ParentSize; return new Vector2(ps.x * (anchorMaxField.x - anchorMinField.x), ps.y * (anchorMaxField.y - anchorMinField.y)) + sizeDeltaField; } }
        Vector2 AnchorReference
        {
            get
            {
                if (!(parent is RectTransform p)) return Vector2.zero;
                Vector2 ps = p.Size;
                Vector2 min = new Vector2(-p.pivotField.x * ps.x, -p.pivotField.y * ps.y);
                return new Vector2(min.x + ps.x * (anchorMinField.x + (anchorMaxField.x - anchorMinField.x) * pivotField.x),
                                   min.y + ps.y * (anchorMinField.y + (anchorMaxField.y - anchorMinField.y) * pivotField.y));
            }
        }

        public Vector2 anchoredPosition
        {
            get { Vector3 lp = localPosition; return new Vector2(lp.x, lp.y) - AnchorReference; }
            set { Vector2 r = AnchorReference; localPosition = new Vector3(r.x + value.x, r.y + value.y, localPosition.z); }
        }
        public Vector2 sizeDelta { get { return sizeDeltaField; } set { sizeDeltaField = value; } }
        public Vector2 anchorMin { get { return anchorMinField; } set { Vector2 a = anchoredPosition; anchorMinField = value; anchoredPosition = a; } }
        public Vector2 anchorMax { get { return anchorMaxField; } set { Vector2 a = anchoredPosition; anchorMaxField = value; anchoredPosition = a; } }
        public Vector2 pivot { get { return pivotField; } set { Vector2 a = anchoredPosition; pivotField = value; anchoredPosition = a; } }
        public Rect rect { get { Vector2 s = Size; return new Rect(-pivotField.x * s.x, -pivotField.y * s.y, s.x, s.y); } }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(sizeDeltaField, pivotField); }
            set
            {
                Vector2 d = value - offsetMin;
                sizeDeltaField -= d;
                anchoredPosition += Vector2.Scale(d, Vector2.one - pivotField);
            }
        }
        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(sizeDeltaField, Vector2.one - pivotField); }
            set
            {
                Vector2 d = value - offsetMax;
                sizeDeltaField += d;
                anchoredPosition += Vector2.Scale(d, pivotField);
            }
        }

        internal override void CopyLocalFrom(Transform src)
        {
            base.CopyLocalFrom(src);
            if (src is RectTransform r)
            {
                anchorMinField = r.anchorMinField; anchorMaxField = r.anchorMaxField; pivotField = r.pivotField; sizeDeltaField = r.sizeDeltaField;
            }
        }
    }
}
