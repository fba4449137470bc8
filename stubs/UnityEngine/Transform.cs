// Stand-in of the Unity engine (UnityEngine): Transform (hierarchy, local/world TRS) and RectTransform (anchors, pivot, size, rect).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum Space { Self = 1 }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPos;
        internal Quaternion localRot = Quaternion.identity;
        internal Vector3 localScl = Vector3.one;

        internal Transform() { }

        // ---- hierarchy ----
        public Transform parent { get => parentT; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (t.parentT != null) t = t.parentT; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            for (var t = p; t != null; t = t.parentT)
                if (t == (object)this) { Debug.LogError("SetParent: a transform cannot be its own ancestor"); return; }
            if (p == (object)parentT) return;
            Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
            SetParentRaw(p);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                var ps = p != null ? p.lossyScale : Vector3.one;
                localScl = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            if (gameObjectF != null) Player.RefreshActive(gameObjectF);
        }
        internal void SetParentRaw(Transform p)
        {
            Siblings.Remove(this);
            parentT = p;
            Siblings.Add(this);
        }
        internal List<Transform> Siblings => parentT != null ? parentT.children : Player.roots;
        public int GetSiblingIndex() => Siblings.IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            var s = Siblings; s.Remove(this);
            s.Insert(Math.Max(0, Math.Min(index, s.Count)), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.parentT) if (t == (object)p) return true; return false; }
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        // ---- local and world TRS: world = parent.TransformPoint(local), one model for all ----
        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Quaternion localRotation { get => localRot; set => localRot = value; }
        public Vector3 localScale { get => localScl; set => localScl = value; }
        public Vector3 localEulerAngles { get => localRot.eulerAngles; set => localRot = Quaternion.Euler(value); }
        public Vector3 position
        {
            get => parentT != null ? parentT.TransformPoint(localPos) : localPos;
            set => localPos = parentT != null ? parentT.InverseTransformPoint(value) : value;
        }
        public Quaternion rotation
        {
            get => parentT != null ? parentT.rotation * localRot : localRot;
            set => localRot = parentT != null ? Quaternion.Inverse(parentT.rotation) * value : value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parentT != null ? Vector3.Scale(parentT.lossyScale, localScl) : localScl;
        public void SetPositionAndRotation(Vector3 p, Quaternion r) { position = p; rotation = r; }
        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            var q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRot = localRot * q; else rotation = q * rotation;
        }
        public Vector3 TransformPoint(Vector3 p)
        {
            var q = localPos + localRot * Vector3.Scale(localScl, p);
            return parentT != null ? parentT.TransformPoint(q) : q;
        }
        public Vector3 InverseTransformPoint(Vector3 w)
        {
            var q = parentT != null ? parentT.InverseTransformPoint(w) : w;
            q = Quaternion.Inverse(localRot) * (q - localPos);
            return new Vector3(Div(q.x, localScl.x), Div(q.y, localScl.y), Div(q.z, localScl.z));
        }
        static float Div(float a, float b) => b == 0f ? 0f : a / b;

        internal virtual void CopyLocalTo(Transform t) { t.localPos = localPos; t.localRot = localRot; t.localScl = localScl; }

        // GameObject.AddComponent<RectTransform>: the new transform takes this one's place.
        internal void ReplaceWith(Transform nt)
        {
            CopyLocalTo(nt);
            nt.parentT = parentT;
            var s = Siblings; int i = s.IndexOf(this);
            if (i >= 0) s[i] = nt; else s.Add(nt);
            foreach (var c in children) { c.parentT = nt; nt.children.Add(c); }
            children.Clear();
            destroyed = true;
            Player.all.Remove(this);
        }
    }

    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal = 0, Vertical = 1 }

        Vector2 aMin = new Vector2(0.5f, 0.5f), aMax = new Vector2(0.5f, 0.5f), piv = new Vector2(0.5f, 0.5f);
        Vector2 size = new Vector2(100f, 100f);

        Rect ParentRect => parentT is RectTransform p ? p.rect : new Rect(0, 0, 0, 0);
        // anchoredPosition is the pivot's offset from the anchor reference point (anchors lerped by the pivot) in the parent's rect.
        Vector2 AnchorRef { get { var pr = ParentRect; return pr.position + Vector2.Scale(pr.size, aMin + Vector2.Scale(aMax - aMin, piv)); } }

        public Vector2 anchoredPosition
        {
            get => new Vector2(localPos.x, localPos.y) - AnchorRef;
            set { var p = value + AnchorRef; localPos = new Vector3(p.x, p.y, localPos.z); }
        }
        public Vector2 anchorMin { get => aMin; set { var a = anchoredPosition; aMin = value; anchoredPosition = a; } }
        public Vector2 anchorMax { get => aMax; set { var a = anchoredPosition; aMax = value; anchoredPosition = a; } }
        public Vector2 pivot { get => piv; set { var a = anchoredPosition; piv = value; anchoredPosition = a; } }
        public Vector2 sizeDelta { get => size; set => size = value; }
        Vector2 Size => Vector2.Scale(ParentRect.size, aMax - aMin) + size;
        public Rect rect { get { var s = Size; return new Rect(-piv.x * s.x, -piv.y * s.y, s.x, s.y); } }
        public void SetSizeWithCurrentAnchors(Axis axis, float s)
        {
            int i = (int)axis;
            size[i] = s - ParentRect.size[i] * (aMax[i] - aMin[i]);
        }
        public void GetLocalCorners(Vector3[] corners)
        {
            var r = rect;
            corners[0] = new Vector3(r.xMin, r.yMin); corners[1] = new Vector3(r.xMin, r.yMax);
            corners[2] = new Vector3(r.xMax, r.yMax); corners[3] = new Vector3(r.xMax, r.yMin);
        }
        public void GetWorldCorners(Vector3[] corners)
        {
            GetLocalCorners(corners);
            for (int i = 0; i < 4; i++) corners[i] = TransformPoint(corners[i]);
        }

        internal override void CopyLocalTo(Transform t)
        {
            base.CopyLocalTo(t);
            if (t is RectTransform r) { r.aMin = aMin; r.aMax = aMax; r.piv = piv; r.size = size; }
        }
    }
}
