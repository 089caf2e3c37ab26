// Stand-in for Unity's Transform (UnityEngine): position, rotation and scale of a GameObject in a
// parent/child hierarchy; only what the game's scripts call. Setting parent keeps the world pose,
// as Unity's `parent =` does. Enumerating a Transform gives its children.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Stores a local position, rotation and scale for each object and derives the world pose by
    /// walking up the _parent chain, applying each ancestor's TransformPoint or rotation in turn.
    /// The parent setter captures the world pose, relinks the object, then writes that pose back as
    /// local values.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal Vector3 _localPosition;
        internal Quaternion _localRotation = Quaternion.identity;
        internal Vector3 _localScale = Vector3.one;
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();

        internal Transform() { }

        public Transform parent
        {
            get { return _parent; }
            set
            {
                if (ReferenceEquals(value, _parent)) return;
                Vector3 p = position, s = lossyScale;
                Quaternion r = rotation;
                // This internal relink keeps the local values, unlike Unity's public SetParent,
                // which keeps the world pose by default; the lines after it restore the world
                // pose.
                SetParent(value);
                position = p;
                rotation = r;
                Vector3 ps = (object)_parent == null ? Vector3.one : _parent.lossyScale;
                _localScale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
                Engine.Refresh(_gameObject);
            }
        }

        // Relinks without touching the local pose or sending messages.
        internal void SetParent(Transform p)
        {
            if ((object)_parent != null) _parent._children.Remove(this);
            _parent = p;
            if ((object)p != null) p._children.Add(this);
        }

        public Vector3 position
        {
            get { return (object)_parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
            set { _localPosition = (object)_parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }

        public Quaternion rotation
        {
            get { return (object)_parent == null ? _localRotation : _parent.rotation * _localRotation; }
            set { _localRotation = (object)_parent == null ? Unit(value) : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Quaternion localRotation { get { return _localRotation; } set { _localRotation = Unit(value); } }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        public Vector3 localEulerAngles
        {
            get { return _localRotation.eulerAngles; }
            set { _localRotation = Quaternion.Euler(value); }
        }

        public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }

        // Scale in the world, ignoring the skew that rotated, unevenly scaled parents would add.
        public Vector3 lossyScale
        {
            get { return (object)_parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = _localPosition + _localRotation * Vector3.Scale(_localScale, point);
            return (object)_parent == null ? p : _parent.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = (object)_parent == null ? point : _parent.InverseTransformPoint(point);
            Vector3 d = Quaternion.Inverse(_localRotation) * (p - _localPosition);
            return new Vector3(Div(d.x, _localScale.x), Div(d.y, _localScale.y), Div(d.z, _localScale.z));
        }

        public void Rotate(Vector3 eulerAngles, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self) _localRotation = _localRotation * Quaternion.Euler(eulerAngles);
            else rotation = Quaternion.Euler(eulerAngles) * rotation;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle)); }

        // Turns position and rotation by angle degrees around the world axis through point.
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void LookAt(Transform target)
        {
            Vector3 d = target.position - position;
            if (d.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(d, Vector3.up);
        }

        public IEnumerator GetEnumerator() { return _children.ToArray().GetEnumerator(); }

        private static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        // Unit length; the all-zero default quaternion becomes the identity.
        private static Quaternion Unit(Quaternion q) { return Quaternion.identity * q; }
    }
}
