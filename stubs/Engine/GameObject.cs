// Stand-in for Unity's UnityEngine.GameObject: components, the active flag with the OnEnable/OnDisable
// cascade through the hierarchy, and component look-ups.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    /// <summary>
    /// A scene object: a transform (always a RectTransform) plus components. New objects are active and at the
    /// scene root.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        private readonly Transform _transform;
        private bool _activeSelf = true;

        public GameObject(string name)
        {
            this.name = name;
            _transform = new RectTransform();
            _transform.Attach(this);
            Engine.GameObjects.Add(this);
        }

        public Transform transform
        {
            get { return _transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        #region Active state
        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                var parent = _transform.parent;
                return _activeSelf && (parent == null || parent.gameObject.activeInHierarchy);
            }
        }

        /// <summary>
        /// Sets the local active flag. Behaviours of the subtree that become active get Awake (first time) and
        /// OnEnable; those that become inactive get OnDisable.
        /// </summary>
        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }
            _activeSelf = value;
            RefreshTree();
        }

        /// <summary>Copies the flag without running any message (Instantiate sets it before Awake).</summary>
        internal void SetActiveSilently(bool value)
        {
            _activeSelf = value;
        }

        /// <summary>Brings every behaviour of the subtree in line with its active/enabled state.</summary>
        internal void RefreshTree()
        {
            foreach (var gameObject in Subtree(true))
            {
                foreach (var component in gameObject.Components.ToArray())
                {
                    var behaviour = component as MonoBehaviour;
                    if (behaviour != null)
                    {
                        behaviour.Refresh();
                    }
                }
            }
        }

        /// <summary>This object and its descendants, depth first, parents before children.</summary>
        internal List<GameObject> Subtree(bool includeInactive)
        {
            var result = new List<GameObject>();
            AddSubtree(result, includeInactive);
            return result;
        }

        private void AddSubtree(List<GameObject> result, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            result.Add(this);
            foreach (var child in _transform.Children.ToArray())
            {
                child.gameObject.AddSubtree(result, includeInactive);
            }
        }
        #endregion

        #region Components
        /// <summary>
        /// Adds a component (first any [RequireComponent] ones that are missing), fills its empty inspector fields
        /// (<see cref="InspectorWiring"/>), then runs Awake and OnEnable if the object is active in the hierarchy.
        /// </summary>
        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T), new List<Type>());
        }

        internal Component AddComponent(Type componentType, List<Type> typesBeingBuilt)
        {
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(require.m_Type0) == null)
                {
                    AddComponent(require.m_Type0, typesBeingBuilt);
                }
            }
            var component = (Component)Activator.CreateInstance(componentType, true);
            component.Attach(this);
            var chain = new List<Type>(typesBeingBuilt);
            chain.Add(componentType);
            InspectorWiring.Fill(component, chain);
            var behaviour = component as MonoBehaviour;
            if (behaviour != null)
            {
                behaviour.Refresh();
            }
            return component;
        }

        /// <summary>The first component of the type (exact, base type or interface), or null.</summary>
        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (var component in Components)
            {
                if (!component.IsDestroyed && type.IsInstanceOfType(component))
                {
                    return component;
                }
            }
            return null;
        }

        /// <summary>The first match on this object or a descendant, depth first; inactive objects only if asked.</summary>
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (var gameObject in Subtree(includeInactive))
            {
                var component = gameObject.GetComponent(typeof(T));
                if (component != null)
                {
                    return (T)(object)component;
                }
            }
            return default(T);
        }

        /// <summary>All matches on this object and its descendants in hierarchy order; inactive ones only if asked.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var result = new List<T>();
            foreach (var gameObject in Subtree(includeInactive))
            {
                foreach (var component in gameObject.Components)
                {
                    if (!component.IsDestroyed && component is T)
                    {
                        result.Add((T)(object)component);
                    }
                }
            }
            return result.ToArray();
        }
        #endregion

        #region Destroy
        /// <summary>
        /// Destroys the subtree: OnDisable on every enabled behaviour, then OnDestroy on every awoken one, then
        /// the objects are removed from the scene.
        /// </summary>
        internal void DestroyNow()
        {
            if (IsDestroyed)
            {
                return;
            }
            var tree = Subtree(true);
            foreach (var gameObject in tree)
            {
                foreach (var component in gameObject.Components.ToArray())
                {
                    var behaviour = component as MonoBehaviour;
                    if (behaviour != null)
                    {
                        behaviour.Disable();
                    }
                }
            }
            foreach (var gameObject in tree)
            {
                foreach (var component in gameObject.Components.ToArray())
                {
                    var behaviour = component as MonoBehaviour;
                    if (behaviour != null)
                    {
                        behaviour.SendDestroy();
                    }
                }
            }
            foreach (var gameObject in tree)
            {
                foreach (var component in gameObject.Components)
                {
                    component.IsDestroyed = true;
                    var behaviour = component as MonoBehaviour;
                    if (behaviour != null)
                    {
                        Engine.Behaviours.Remove(behaviour);
                    }
                }
                gameObject.IsDestroyed = true;
                Engine.GameObjects.Remove(gameObject);
            }
            _transform.Detach();
        }
        #endregion
    }
}
