// Stand-in for Unity's UnityEngine.Transform and UnityEngine.RectTransform: the hierarchy (parent, children,
// sibling order) and the stored position, rotation, scale and UI layout values.
using System.Collections.Generic;
using Num = System.Numerics;

namespace UnityEngine
{
    /// <summary>
    /// Position, rotation and scale of a GameObject, and its place in the hierarchy.
    /// Simplified model: a world position is the parent's world position plus the local position (a parent's
    /// rotation and scale are not applied), and `rotation` is the object's own rotation.
    /// </summary>
    public class Transform : Component
    {
        internal readonly List<Transform> Children = new List<Transform>();
        private Transform _parent;
        private Vector3 _localPosition = Vector3.zero;
        private Vector3 _localScale = Vector3.one;
        private Quaternion _rotation = Quaternion.identity;

        internal Transform()
        {
        }

        #region Hierarchy
        public Transform parent
        {
            get { return _parent; }
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        /// <summary>
        /// Moves the object under parent (null: the scene root), as the last child. worldPositionStays keeps the
        /// world position, otherwise the local values are kept. The subtree's behaviours then get
        /// OnEnable/OnDisable (and Awake) as its active state changes.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            for (var ancestor = parent; ancestor != null; ancestor = ancestor._parent)
            {
                if (ancestor == this)
                {
                    return;
                }
            }
            var worldPosition = position;
            Reparent(parent);
            if (worldPositionStays)
            {
                position = worldPosition;
            }
            gameObject.RefreshTree();
        }

        /// <summary>Changes the parent without running any message.</summary>
        internal void Reparent(Transform parent)
        {
            Detach();
            _parent = parent;
            if (parent != null)
            {
                parent.Children.Add(this);
            }
        }

        internal void Detach()
        {
            if (_parent != null)
            {
                _parent.Children.Remove(this);
                _parent = null;
            }
        }

        /// <summary>Moves the object to the front of its parent's children (drawn first).</summary>
        public void SetAsFirstSibling()
        {
            if (_parent != null)
            {
                _parent.Children.Remove(this);
                _parent.Children.Insert(0, this);
            }
        }
        #endregion

        #region Position, rotation, scale
        public Vector3 localPosition
        {
            get { return _localPosition; }
            set { _localPosition = value; }
        }

        public Vector3 position
        {
            get { return _parent == null ? _localPosition : _parent.position + _localPosition; }
            set { _localPosition = _parent == null ? value : value - _parent.position; }
        }

        public Vector3 localScale
        {
            get { return _localScale; }
            set { _localScale = value; }
        }

        public Quaternion rotation
        {
            get { return _rotation; }
            set { _rotation = value; }
        }

        /// <summary>Moves along the object's own axes.</summary>
        public void Translate(Vector3 translation)
        {
            var turn = new Num.Quaternion(_rotation.x, _rotation.y, _rotation.z, _rotation.w);
            var moved = Num.Vector3.Transform(new Num.Vector3(translation.x, translation.y, translation.z), turn);
            position = position + new Vector3(moved.X, moved.Y, moved.Z);
        }

        /// <summary>Rotates by angle degrees about axis, in the object's own space.</summary>
        public void Rotate(Vector3 axis, float angle)
        {
            _rotation = _rotation * Quaternion.AngleAxis(angle, axis);
        }

        /// <summary>Copies the stored values (not the hierarchy) for Instantiate.</summary>
        internal virtual void CopyValuesFrom(Transform original)
        {
            _localPosition = original._localPosition;
            _localScale = original._localScale;
            _rotation = original._rotation;
        }
        #endregion
    }

    /// <summary>
    /// The transform of every GameObject here, so UI code works everywhere. The layout values are stored, not
    /// laid out; anchoredPosition is the x/y of the local position.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        private Vector2 _sizeDelta = new Vector2(100f, 100f);
        private Vector2 _anchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 _anchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 _pivot = new Vector2(0.5f, 0.5f);

        internal RectTransform()
        {
        }

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector2 sizeDelta
        {
            get { return _sizeDelta; }
            set { _sizeDelta = value; }
        }

        public Vector2 anchorMin
        {
            get { return _anchorMin; }
            set { _anchorMin = value; }
        }

        public Vector2 anchorMax
        {
            get { return _anchorMax; }
            set { _anchorMax = value; }
        }

        public Vector2 pivot
        {
            get { return _pivot; }
            set { _pivot = value; }
        }

        internal override void CopyValuesFrom(Transform original)
        {
            base.CopyValuesFrom(original);
            var rect = original as RectTransform;
            if (rect != null)
            {
                _sizeDelta = rect._sizeDelta;
                _anchorMin = rect._anchorMin;
                _anchorMax = rect._anchorMax;
                _pivot = rect._pivot;
            }
        }
    }
}
