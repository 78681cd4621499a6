// Stands in for UnityEngine.UI's auto layout: LayoutElement, the layout groups and ContentSizeFitter, run once a frame.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class RectOffset
    {
        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }
        public int horizontal { get { return left + right; } }
        public int vertical { get { return top + bottom; } }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class LayoutElement : UIBehaviour
    {
        public bool ignoreLayout { get; set; }
        public float minWidth { get; set; } = -1;
        public float minHeight { get; set; } = -1;
        public float preferredHeight { get; set; } = -1;
    }

    // the min, preferred and flexible size (x, y, z) of a layout item on an axis, as LayoutUtility reckons them
    static class LayoutSizes
    {
        internal static Vector3 Of(RectTransform rt, int axis)
        {
            float min = 0, pref = 0, flex = 0;
            foreach (var c in rt.GetComponents<UIBehaviour>())
            {
                if (!c.isActiveAndEnabled) continue;
                var g = c as LayoutGroup;
                if (g != null) { var t = g.Totals(axis); min = Mathf.Max(min, t.x); pref = Mathf.Max(pref, t.y); flex = Mathf.Max(flex, t.z); }
                var img = c as Image;
                if (img != null) pref = Mathf.Max(pref, axis == 0 ? img.preferredWidth : img.preferredHeight);
                var txt = c as Text;
                if (txt != null) pref = Mathf.Max(pref, axis == 0 ? txt.preferredWidth : txt.preferredHeight);
            }
            var le = rt.GetComponent<LayoutElement>();
            if (le != null && le.isActiveAndEnabled)
            {
                float m = axis == 0 ? le.minWidth : le.minHeight;
                if (m >= 0) min = m;
                if (axis == 1 && le.preferredHeight >= 0) pref = le.preferredHeight;
            }
            return new Vector3(min, Mathf.Max(min, pref), flex);
        }
        internal static bool Ignored(RectTransform rt)
        {
            var le = rt.GetComponent<LayoutElement>();
            return !rt.gameObject.activeInHierarchy || (le != null && le.isActiveAndEnabled && le.ignoreLayout);
        }
        // puts the child at pos from the parent's left (x) or top (y) edge, with the given size
        internal static void Place(RectTransform child, int axis, float pos, float size)
        {
            child.SetInsetAndSizeFromParentEdge(axis == 0 ? RectTransform.Edge.Left : RectTransform.Edge.Top, pos, size);
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        public TextAnchor childAlignment { get; set; }
        public RectOffset padding { get; set; } = new RectOffset();
        protected float Padding(int axis) { return axis == 0 ? padding.horizontal : padding.vertical; }
        protected RectTransform rectTransform { get { return (RectTransform)transform; } }
        protected System.Collections.Generic.List<RectTransform> Children()
        {
            var list = new System.Collections.Generic.List<RectTransform>();
            foreach (Transform t in transform) { var rt = t as RectTransform; if (rt != null && !LayoutSizes.Ignored(rt)) list.Add(rt); }
            return list;
        }
        // where children of total size `used` (padding left out) start on the axis, as childAlignment places them
        protected float StartOffset(int axis, float used)
        {
            float align = axis == 0 ? ((int)childAlignment % 3) * 0.5f : ((int)childAlignment / 3) * 0.5f;
            return (axis == 0 ? padding.left : padding.top) + (rectTransform.rect.size[axis] - used - Padding(axis)) * align;
        }
        internal abstract Vector3 Totals(int axis);
        protected abstract void Arrange();
        void LateUpdate() { Arrange(); }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
        public bool childForceExpandWidth { get; set; } = true;
        public bool childForceExpandHeight { get; set; } = true;
        protected abstract int MainAxis { get; }

        Vector3 ChildSizes(RectTransform child, int axis)
        {
            var s = LayoutSizes.Of(child, axis);
            if (axis == 0 ? childForceExpandWidth : childForceExpandHeight) s.z = Mathf.Max(s.z, 1);
            return s;
        }
        internal override Vector3 Totals(int axis)
        {
            var total = Vector3.zero;
            var children = Children();
            foreach (var c in children)
            {
                var s = ChildSizes(c, axis);
                total = axis == MainAxis ? total + s : Vector3.Max(total, s);
            }
            float extra = Padding(axis) + (axis == MainAxis ? spacing * Mathf.Max(0, children.Count - 1) : 0);
            total.x += extra; total.y = Mathf.Max(total.x, total.y + extra);
            return total;
        }
        protected override void Arrange()
        {
            float[] size = { rectTransform.rect.width, rectTransform.rect.height };
            var children = Children();
            for (int axis = 0; axis < 2; axis++)
            {
                if (axis != MainAxis)
                {
                    foreach (var c in children)
                    {
                        var s = ChildSizes(c, axis);
                        float inner = size[axis] - Padding(axis), space = Mathf.Clamp(inner, s.x, s.z > 0 ? size[axis] : s.y);
                        LayoutSizes.Place(c, axis, StartOffset(axis, space), space);
                    }
                    continue;
                }
                var t = Totals(axis);
                float pos = axis == 0 ? padding.left : padding.top, flexMul = 0, surplus = size[axis] - t.y;
                if (surplus > 0) { if (t.z == 0) pos = StartOffset(axis, t.y - Padding(axis)); else flexMul = surplus / t.z; }
                float lerp = t.x != t.y ? Mathf.Clamp01((size[axis] - t.x) / (t.y - t.x)) : 0;
                foreach (var c in children)
                {
                    var s = ChildSizes(c, axis);
                    float childSize = Mathf.Lerp(s.x, s.y, lerp) + s.z * flexMul;
                    LayoutSizes.Place(c, axis, pos, childSize);
                    pos += childSize + spacing;
                }
            }
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { protected override int MainAxis { get { return 0; } } }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { protected override int MainAxis { get { return 1; } } }

    // cells of cellSize, filled row by row from the upper left
    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { Flexible = 0, FixedColumnCount = 1, FixedRowCount = 2 }
        readonly Vector2 cellSize = new Vector2(100, 100), spacing = Vector2.zero;
        public Constraint constraint { get; set; }
        public int constraintCount { get; set; } = 2;

        int Columns(int n)
        {
            if (constraint == Constraint.FixedColumnCount) return Mathf.Max(1, constraintCount);
            if (constraint == Constraint.FixedRowCount) return Mathf.Max(1, Mathf.CeilToInt(n / (float)Mathf.Max(1, constraintCount)));
            return Mathf.Max(1, Mathf.FloorToInt((rectTransform.rect.width - padding.horizontal + spacing.x + 0.001f) / (cellSize.x + spacing.x)));
        }
        internal override Vector3 Totals(int axis)
        {
            int n = Children().Count, cols = Columns(n), count = axis == 0 ? Mathf.Min(n, cols) : Mathf.CeilToInt(n / (float)cols);
            float s = count * cellSize[axis] + Mathf.Max(0, count - 1) * spacing[axis];
            return new Vector3(s + Padding(axis), s + Padding(axis), 0);
        }
        protected override void Arrange()
        {
            var children = Children();
            int cols = Columns(children.Count);
            float x0 = StartOffset(0, Totals(0).y - padding.horizontal), y0 = StartOffset(1, Totals(1).y - padding.vertical);
            for (int i = 0; i < children.Count; i++)
            {
                LayoutSizes.Place(children[i], 0, x0 + (i % cols) * (cellSize.x + spacing.x), cellSize.x);
                LayoutSizes.Place(children[i], 1, y0 + (i / cols) * (cellSize.y + spacing.y), cellSize.y);
            }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained = 0, MinSize = 1, PreferredSize = 2 }
        public FitMode horizontalFit { get; set; }
        public FitMode verticalFit { get; set; }

        void LateUpdate()
        {
            var rt = (RectTransform)transform;
            for (int axis = 0; axis < 2; axis++)
            {
                var fit = axis == 0 ? horizontalFit : verticalFit;
                if (fit == FitMode.Unconstrained) continue;
                var s = LayoutSizes.Of(rt, axis);
                rt.SetSizeWithCurrentAnchors((RectTransform.Axis)axis, fit == FitMode.MinSize ? s.x : s.y);
            }
        }
    }
}
