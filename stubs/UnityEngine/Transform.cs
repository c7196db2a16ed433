// Stand-in for the Unity engine's Transform (UnityEngine): a parent/child tree with composed local/world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal Transform par;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 lp, ls = Vector3.one;
        Quaternion lr = Quaternion.identity;
        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 position { get => par is null ? lp : par.TransformPoint(lp); set => lp = par is null ? value : par.InverseTransformPoint(value); }
        public Quaternion rotation { get => par is null ? lr : par.rotation * lr; set => lr = par is null ? value : Quaternion.Inverse(par.rotation) * value; }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        /// <summary>
        /// lossyScale here multiplies parent and local scale axis by axis and ignores rotation,
        /// whereas Unity takes it from the world matrix, so under a rotated parent with unequal
        /// axis scales the two give different results.
        /// </summary>
        public Vector3 lossyScale => par is null ? ls : Vector3.Scale(par.lossyScale, ls);

        public Vector3 TransformPoint(Vector3 p) { p = lp + lr * Vector3.Scale(ls, p); return par is null ? p : par.TransformPoint(p); }
        public Vector3 InverseTransformPoint(Vector3 w)
        {
            var p = Quaternion.Inverse(lr) * ((par is null ? w : par.InverseTransformPoint(w)) - lp);
            static float D(float a, float b) => b == 0f ? 0f : a / b;
            return new Vector3(D(p.x, ls.x), D(p.y, ls.y), D(p.z, ls.z));
        }

        public Transform parent { get => par; set => SetParent(value, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, par)) return;
            Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
            bool was = go.activeInHierarchy;
            par?.children.Remove(this);
            par = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                // The kept world scale is restored by dividing per axis by the new parent's
                // lossyScale, so it ignores rotation in the same way lossyScale does here.
                if (p != null) { var s = p.lossyScale; static float D(float a, float b) => b == 0f ? 0f : a / b; ls = new Vector3(D(ws.x, s.x), D(ws.y, s.y), D(ws.z, s.z)); }
                else ls = ws;
            }
            Engine.ActiveChanged(go, was);
        }
        public Transform root { get { var t = this; while (t.par != null) t = t.par; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int i) => children[i];
        public Transform Find(string path)
        {
            var t = this;
            foreach (var n in path.Split('/')) { t = t.children.FirstOrDefault(c => c.name == n); if (t is null) return null; }
            return t;
        }

        public void Rotate(Vector3 euler, Space space = Space.Self) => Rotate(Quaternion.Euler(euler), space);
        void Rotate(Quaternion q, Space space) { if (space == Space.Self) lr = lr * q; else rotation = q * rotation; }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }
}
