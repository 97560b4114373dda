// Stand-in for Unity's UnityEngine.Transform: the hierarchy and the local and world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        /// <summary>The objects without a parent, in hierarchy order (scene objects and assets).</summary>
        internal static readonly List<Transform> s_roots = new List<Transform>();

        internal Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 _localPosition = Vector3.zero;
        private Quaternion _localRotation = Quaternion.identity;
        private Vector3 _localScale = Vector3.one;

        // ---- Hierarchy ----

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while ((object)t._parent != null)
                {
                    t = t._parent;
                }
                return t;
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        /// <summary>Moves under parent (null: to the root); keeps the world pose if worldPositionStays, else the local values.</summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            for (Transform t = parent; (object)t != null; t = t._parent)
            {
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("Can't parent " + name + " under itself or its own child.");
                    return;
                }
            }
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            SetParentRaw(parent);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = (object)parent == null ? Vector3.one : parent.lossyScale;
                _localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }
            gameObject.Sync();
        }

        private static float Divide(float a, float b)
        {
            return b == 0f ? a : a / b;
        }

        /// <summary>Re-links the hierarchy only: local values kept, no lifecycle message.</summary>
        internal void SetParentRaw(Transform parent)
        {
            if ((object)_parent != null)
            {
                _parent.children.Remove(this);
            }
            else
            {
                s_roots.Remove(this);
            }
            _parent = parent;
            if ((object)parent != null)
            {
                parent.children.Add(this);
            }
            else if (!gameObject._destroyed && !_destroyed)
            {
                s_roots.Add(this);
            }
        }

        /// <summary>Takes the place of another Transform of the same object (AddComponent of a RectTransform).</summary>
        internal void TakeOver(Transform old)
        {
            CopyPose(old);
            _parent = old._parent;
            List<Transform> siblings = (object)_parent != null ? _parent.children : s_roots;
            int index = siblings.IndexOf(old);
            if (index >= 0)
            {
                siblings[index] = this;
            }
            children.AddRange(old.children);
            foreach (Transform child in children)
            {
                child._parent = this;
            }
            old.children.Clear();
        }

        internal void CopyPose(Transform from)
        {
            _localPosition = from._localPosition;
            _localRotation = from._localRotation;
            _localScale = from._localScale;
        }

        private List<Transform> Siblings => (object)_parent != null ? _parent.children : s_roots;

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetSiblingIndex(int index)
        {
            List<Transform> siblings = Siblings;
            siblings.Remove(this);
            siblings.Insert(System.Math.Clamp(index, 0, siblings.Count), this);
        }

        /// <summary>The direct child with this name (or path "a/b"), inactive ones too; else null.</summary>
        public Transform Find(string n)
        {
            Transform at = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in at.children)
                {
                    if (child.gameObject._name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if ((object)next == null)
                {
                    return null;
                }
                at = next;
            }
            return at;
        }

        /// <summary>Enumerates the children by index, as Unity does (changes while enumerating show).</summary>
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < children.Count; i++)
            {
                yield return children[i];
            }
        }

        // ---- Local values ----

        public Vector3 localPosition
        {
            get { return _localPosition; }
            set { _localPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return _localRotation; }
            set { _localRotation = value; }
        }

        public Vector3 localScale
        {
            get { return _localScale; }
            set { _localScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return _localRotation.eulerAngles; }
            set { _localRotation = Quaternion.Euler(value); }
        }

        // ---- World values ----

        public Vector3 position
        {
            get { return (object)_parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
            set { _localPosition = (object)_parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return (object)_parent == null ? _localRotation : _parent.rotation * _localRotation; }
            set { _localRotation = (object)_parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        /// <summary>The world scale, ignoring the skew that rotated parents give (as Unity's lossyScale).</summary>
        public Vector3 lossyScale => (object)_parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);

        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 right => rotation * Vector3.right;

        public Vector3 up => rotation * Vector3.up;

        // ---- Conversions ----

        /// <summary>A point from this transform's local space to world space.</summary>
        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 inParent = _localPosition + _localRotation * Vector3.Scale(_localScale, position);
            return (object)_parent == null ? inParent : _parent.TransformPoint(inParent);
        }

        /// <summary>A point from world space to this transform's local space.</summary>
        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 inParent = (object)_parent == null ? position : _parent.InverseTransformPoint(position);
            Vector3 p = Quaternion.Inverse(_localRotation) * (inParent - _localPosition);
            return new Vector3(Divide(p.x, _localScale.x), Divide(p.y, _localScale.y), Divide(p.z, _localScale.z));
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        public Vector3 InverseTransformDirection(Vector3 direction)
        {
            return Quaternion.Inverse(rotation) * direction;
        }

        // ---- Movement ----

        /// <summary>Turns so that forward points at worldPosition, with up towards the world's up.</summary>
        public void LookAt(Vector3 worldPosition)
        {
            Vector3 direction = worldPosition - position;
            if (direction.sqrMagnitude > 0f)
            {
                rotation = Quaternion.LookRotation(direction, Vector3.up);
            }
        }

        /// <summary>Rotates by Euler angles (degrees) about the local axes.</summary>
        public void Rotate(Vector3 eulers)
        {
            _localRotation = _localRotation * Quaternion.Euler(eulers);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            Rotate(new Vector3(xAngle, yAngle, zAngle));
        }

        /// <summary>Rotates by angle degrees about a local axis.</summary>
        public void Rotate(Vector3 axis, float angle)
        {
            _localRotation = _localRotation * Quaternion.AngleAxis(angle, axis);
        }

        /// <summary>Turns position and rotation by angle degrees about the world axis through point.</summary>
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion turn = Quaternion.AngleAxis(angle, axis);
            position = point + turn * (position - point);
            rotation = turn * rotation;
        }

        /// <summary>Moves by a translation along the local axes.</summary>
        public void Translate(Vector3 translation)
        {
            position = position + TransformDirection(translation);
        }
    }
}
