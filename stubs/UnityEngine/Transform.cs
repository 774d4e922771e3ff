// Stand-in for UnityEngine's Transform hierarchy and RectTransform (UI layout values as plain fields).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        Vector3 lp;
        Quaternion lr = Quaternion.identity;
        Vector3 ls = Vector3.one;
        Transform p;
        internal List<Transform> children = new List<Transform>();

        static Vector3 Mul(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        static float Div(float a, float b) => b == 0f ? 0f : a / b;
        static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z));

        public Vector3 localPosition { get { return lp; } set { lp = value; } }
        public Quaternion localRotation { get { return lr; } set { lr = value; } }
        public Vector3 localScale { get { return ls; } set { ls = value; } }
        public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }

        // World pose: each level applies scale, then rotation, then translation.
        public Vector3 position
        {
            get { return p == null ? lp : p.TransformPoint(lp); }
            set { lp = p == null ? value : p.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return p == null ? lr : p.rotation * lr; }
            set { lr = p == null ? value : Quaternion.Inverse(p.rotation) * value; }
        }

        public Vector3 eulerAngles => rotation.eulerAngles;
        public Vector3 lossyScale => p == null ? ls : Mul(p.lossyScale, ls);
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 position)
        {
            var v = lp + lr * Mul(ls, position);
            return p == null ? v : p.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            var v = p == null ? position : p.InverseTransformPoint(position);
            return Div(Quaternion.Inverse(lr) * (v - lp), ls);
        }

        // Moves in local space (along the object's own axes, unscaled).
        public void Translate(Vector3 translation) => position += rotation * translation;

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Transform parent { get { return p; } set { SetParent(value, true); } }

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, p)) return;
            for (var t = parent; t != null; t = t.p) if (ReferenceEquals(t, this)) return;
            bool was = gameObject.activeInHierarchy;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            p?.children.Remove(this);
            p = parent;
            parent?.children.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                ls = parent == null ? ws : Div(ws, parent.lossyScale);
            }
            bool now = gameObject.activeInHierarchy;
            if (now && !was) Engine.Enable(gameObject, true);
            else if (was && !now) Engine.Disable(gameObject);
        }

        internal void CopyPose(Transform to) { to.lp = lp; to.lr = lr; to.ls = ls; }

        // Hands pose, parent and children to the RectTransform that replaces this Transform.
        internal void MoveTo(Transform to)
        {
            CopyPose(to);
            to.p = p;
            if (p != null) p.children[p.children.IndexOf(this)] = to;
            to.children = children;
            foreach (var c in children) c.p = to;
            children = new List<Transform>();
            p = null;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// offsetMin and offsetMax are plain fields here, independent of anchoredPosition and
        /// sizeDelta. In Unity they are computed from those values and setting them changes them.
        /// </summary>
        public Vector2 offsetMin;
        public Vector2 offsetMax;

        /// <summary>
        /// Here rect comes from sizeDelta and pivot alone. In Unity it also depends on the anchors
        /// and the parent's rect, so stretched anchors give a different size.
        /// </summary>
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
    }
}
