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
        public Vector3 localPosition { get; set; }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent == null ? value : value - _parent.position; }
        }

        public Vector3 localScale { get; set; } = Vector3.one;

        public Quaternion rotation { get; set; } = Quaternion.identity;

        /// <summary>Moves along the object's own axes.</summary>
        public void Translate(Vector3 translation)
        {
            var turn = new Num.Quaternion(rotation.x, rotation.y, rotation.z, rotation.w);
            var moved = Num.Vector3.Transform(new Num.Vector3(translation.x, translation.y, translation.z), turn);
            position = position + new Vector3(moved.X, moved.Y, moved.Z);
        }

        /// <summary>Rotates by angle degrees about axis, in the object's own space.</summary>
        public void Rotate(Vector3 axis, float angle)
        {
            rotation = rotation * Quaternion.AngleAxis(angle, axis);
        }

        /// <summary>Copies the stored values (not the hierarchy) for Instantiate.</summary>
        internal virtual void CopyValuesFrom(Transform original)
        {
            localPosition = original.localPosition;
            localScale = original.localScale;
            rotation = original.rotation;
        }
        #endregion
    }

    /// <summary>
    /// The transform of every GameObject here, so UI code works everywhere. The layout values are stored, not
    /// laid out; anchoredPosition is the x/y of the local position.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        internal RectTransform()
        {
        }

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        internal override void CopyValuesFrom(Transform original)
        {
            base.CopyValuesFrom(original);
            var rect = (RectTransform)original;
            sizeDelta = rect.sizeDelta;
            anchorMin = rect.anchorMin;
            anchorMax = rect.anchorMax;
            pivot = rect.pivot;
        }
    }
}
