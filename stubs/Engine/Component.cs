// Stand-in for Unity's UnityEngine.Component and UnityEngine.Behaviour: the link to the owning GameObject,
// look-ups forwarded to it, and the enabled flag.
using UnityEngine.StandIn;

namespace UnityEngine
{
    /// <summary>
    /// Something attached to a GameObject.
    /// </summary>
    public class Component : Object
    {
        private GameObject _gameObject;

        public GameObject gameObject
        {
            get { return _gameObject; }
        }

        public Transform transform
        {
            get { return _gameObject.transform; }
        }

        internal override string GetName()
        {
            return _gameObject.name;
        }

        internal override void SetName(string value)
        {
            _gameObject.name = value;
        }

        /// <summary>Puts the component on the object (no messages run).</summary>
        internal void Attach(GameObject owner)
        {
            _gameObject = owner;
            owner.Components.Add(this);
            var behaviour = this as MonoBehaviour;
            if (behaviour != null)
            {
                Engine.Behaviours.Add(behaviour);
            }
        }

        public T GetComponent<T>()
        {
            return _gameObject.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return _gameObject.GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return _gameObject.GetComponentsInChildren<T>(includeInactive);
        }
    }

    /// <summary>
    /// A component that can be switched on and off. Toggling a MonoBehaviour on an active object runs
    /// OnEnable/OnDisable.
    /// </summary>
    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                {
                    return;
                }
                _enabled = value;
                var behaviour = this as MonoBehaviour;
                if (behaviour != null)
                {
                    behaviour.Refresh();
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return _enabled && gameObject.activeInHierarchy; }
        }

        /// <summary>Copies the flag without running any message (Instantiate).</summary>
        internal void SetEnabledSilently(bool value)
        {
            _enabled = value;
        }
    }
}
