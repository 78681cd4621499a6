// Stands in for UnityEngine.Transform and RectTransform: hierarchy, stored positions composed through parents.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();
        Vector3 localPos = Vector3.zero, localScl = Vector3.one;
        Quaternion localRot = Quaternion.identity;

        public virtual Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }
        public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Vector3 position
        {
            get { return parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
            set { localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parentT == null ? localRot : parentT.rotation * localRot; }
            set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale { get { return parentT == null ? localScl : Vector3.Scale(parentT.lossyScale, localScl); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Vector3 TransformPoint(Vector3 p)
        {
            var v = localPosition + localRot * Vector3.Scale(localScl, p);
            return parentT == null ? v : parentT.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parentT != null) p = parentT.InverseTransformPoint(p);
            return Div(Quaternion.Inverse(localRot) * (p - localPosition), localScl);
        }
        static Vector3 Div(Vector3 v, Vector3 s) { return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z); }

        public void Rotate(Vector3 eulers) { localRotation = localRot * Quaternion.Euler(eulers); }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }

        // hierarchy
        public Transform parent { get { return parentT; } set { SetParent(value, true); } }
        public bool IsChildOf(Transform p) { for (var a = this; a != null; a = a.parentT) if (a == p) return true; return false; }
        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentT) return;
            for (var a = p; a != null; a = a.parentT) if (a == this) { Debug.LogError("Cannot parent a transform to itself or its child."); return; }
            Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
            bool wasActive = go.activeInHierarchy;
            if (parentT != null) parentT.children.Remove(this);
            else if (p != null) Engine.MoveRoot(go, -1);
            int oldScene = root.go.sceneHandle;
            parentT = p;
            if (p != null) p.children.Add(this);
            else { go.sceneHandle = oldScene; Engine.MoveRoot(go, int.MaxValue); }
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                var ps = parentT == null ? Vector3.one : parentT.lossyScale;
                localScale = Div(ws, ps);
            }
            bool nowActive = go.activeInHierarchy;
            if (nowActive && !wasActive) Engine.Activate(go);
            else if (wasActive && !nowActive) Engine.Deactivate(go);
            Engine.ParentChanged(this);
        }
        public Transform root { get { var t = this; while (t.parentT != null) t = t.parentT; return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count) throw new UnityException("Transform child out of bounds");
            return children[index];
        }
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                t = part == ".." ? t.parentT : t.children.FirstOrDefault(c => c.go.name == part);
                if (t == null) return null;
            }
            return t;
        }
        [Obsolete] public Transform FindChild(string n) { return Find(n); }
        public void SetSiblingIndex(int index)
        {
            if (parentT == null) { Engine.MoveRoot(go, index); return; }
            var list = parentT.children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        internal virtual void CopyFrom(Transform o) { localPos = o.localPosition; localRot = o.localRot; localScl = o.localScl; }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal = 0, Vertical = 1 }
        public enum Edge { Left = 0, Right = 1, Top = 2, Bottom = 3 }

        Vector2 aMin = new Vector2(0.5f, 0.5f), aMax = new Vector2(0.5f, 0.5f), piv = new Vector2(0.5f, 0.5f), size = new Vector2(100f, 100f);

        Vector2 anchored = Vector2.zero;
        float posZ;
        public Vector2 anchorMin { get { return aMin; } set { aMin = value; } }
        public Vector2 anchorMax { get { return aMax; } set { aMax = value; } }
        public Vector2 pivot { get { return piv; } set { piv = value; } }
        public Vector2 sizeDelta { get { return size; } set { size = value; } }
        public Vector2 anchoredPosition { get { return anchored; } set { anchored = value; } }
        public Vector3 anchoredPosition3D { get { return new Vector3(anchored.x, anchored.y, posZ); } set { anchored = new Vector2(value.x, value.y); posZ = value.z; } }
        public override Vector3 localPosition
        {
            get { var a = AnchorRef; return new Vector3(anchored.x + a.x, anchored.y + a.y, posZ); }
            set { var a = AnchorRef; anchored = new Vector2(value.x - a.x, value.y - a.y); posZ = value.z; }
        }

        Vector2 ParentSize { get { var p = parentT as RectTransform; return p == null ? Vector2.zero : p.rect.size; } }
        // where the anchors put the pivot in the parent's space
        Vector2 AnchorRef
        {
            get
            {
                var p = parentT as RectTransform;
                if (p == null) return Vector2.zero;
                var r = p.rect;
                return new Vector2(r.xMin + r.width * (aMin.x + (aMax.x - aMin.x) * piv.x), r.yMin + r.height * (aMin.y + (aMax.y - aMin.y) * piv.y));
            }
        }
        public Rect rect
        {
            get
            {
                var ps = ParentSize;
                float w = size.x + ps.x * (aMax.x - aMin.x), h = size.y + ps.y * (aMax.y - aMin.y);
                return new Rect(-piv.x * w, -piv.y * h, w, h);
            }
        }
        public Vector2 offsetMin
        {
            get { var a = anchoredPosition; return new Vector2(a.x - size.x * piv.x, a.y - size.y * piv.y); }
            set
            {
                var o = offsetMin; float dx = value.x - o.x, dy = value.y - o.y; var a = anchoredPosition;
                size = new Vector2(size.x - dx, size.y - dy);
                anchoredPosition = new Vector2(a.x + dx * (1 - piv.x), a.y + dy * (1 - piv.y));
            }
        }
        public Vector2 offsetMax
        {
            get { var a = anchoredPosition; return new Vector2(a.x + size.x * (1 - piv.x), a.y + size.y * (1 - piv.y)); }
            set
            {
                var o = offsetMax; float dx = value.x - o.x, dy = value.y - o.y; var a = anchoredPosition;
                size = new Vector2(size.x + dx, size.y + dy);
                anchoredPosition = new Vector2(a.x + dx * piv.x, a.y + dy * piv.y);
            }
        }
        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            var r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0); fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0); fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0);
        }
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            GetLocalCorners(fourCornersArray);
            for (int i = 0; i < 4; i++) fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
        }
        public void SetSizeWithCurrentAnchors(Axis axis, float s)
        {
            var ps = ParentSize;
            sizeDelta = axis == Axis.Horizontal ? new Vector2(s - ps.x * (aMax.x - aMin.x), size.y) : new Vector2(size.x, s - ps.y * (aMax.y - aMin.y));
        }
        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float s)
        {
            bool vertical = edge == Edge.Top || edge == Edge.Bottom, end = edge == Edge.Top || edge == Edge.Right;
            float anchor = end ? 1f : 0f, pv = vertical ? piv.y : piv.x;
            float pos = end ? -inset - s * (1 - pv) : inset + s * pv;
            var a = anchoredPosition;
            if (vertical) { aMin.y = aMax.y = anchor; size.y = s; a.y = pos; } else { aMin.x = aMax.x = anchor; size.x = s; a.x = pos; }
            anchoredPosition = a;
        }
        internal override void CopyFrom(Transform o)
        {
            var r = o as RectTransform;
            base.CopyFrom(o);
            if (r != null) { aMin = r.aMin; aMax = r.aMax; piv = r.piv; size = r.size; anchored = r.anchored; posZ = r.posZ; }
            else localPosition = o.localPosition;
        }
    }

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
    }
}
