// Stand-in for Unity's UnityEngine.Object: names, Unity's null semantics (a destroyed object
// compares equal to null), Instantiate, FindObjectOfType(s) and Destroy (of a GameObject or an asset).
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    /// <summary>
    /// Base class of everything the engine stand-in keeps: GameObjects, components and assets.
    /// </summary>
    public class Object
    {
        private string _name = string.Empty;

        /// <summary>True once the object has been destroyed; it then compares equal to null.</summary>
        internal bool IsDestroyed;

        /// <summary>The object's name; a component shares the name of its GameObject.</summary>
        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName()
        {
            return _name;
        }

        internal virtual void SetName(string value)
        {
            _name = value;
        }

        public override string ToString()
        {
            return string.Format("{0} ({1})", name, GetType().FullName);
        }

        #region Null semantics
        public static bool operator ==(Object x, Object y)
        {
            bool xNull = (object)x == null;
            bool yNull = (object)y == null;
            if (xNull && yNull)
            {
                return true;
            }
            if (yNull)
            {
                return x.IsDestroyed;
            }
            if (xNull)
            {
                return y.IsDestroyed;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return (object)exists != null && !exists.IsDestroyed;
        }
        #endregion

        #region Instantiate
        /// <summary>
        /// Copies a component's GameObject tree and returns the copy of the component. The copy's Awake/OnEnable
        /// run if it is active; see <see cref="SceneCopy"/> for what is copied.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Component
        {
            return (T)SceneCopy.Instantiate(original, null);
        }

        /// <summary>Like <see cref="Instantiate{T}(T)"/>, the copy placed under parent with its local values.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Component
        {
            return (T)SceneCopy.Instantiate(original, parent);
        }
        #endregion

        #region Find
        /// <summary>The first live component of the type on an active GameObject, in creation order.</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var found in FindAll<T>())
            {
                return found;
            }
            return null;
        }

        /// <summary>All live components of the type on active GameObjects, in creation order.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return new List<T>(FindAll<T>()).ToArray();
        }

        private static IEnumerable<T> FindAll<T>() where T : Object
        {
            foreach (var gameObject in Engine.GameObjects.ToArray())
            {
                if (!gameObject.activeInHierarchy)
                {
                    continue;
                }
                foreach (var component in gameObject.Components.ToArray())
                {
                    if (component is T found)
                    {
                        yield return found;
                    }
                }
            }
        }
        #endregion

        #region Destroy
        /// <summary>Destroys the GameObject at the end of the current frame (OnDisable, then OnDestroy).</summary>
        public static void Destroy(GameObject obj)
        {
            if (obj)
            {
                Engine.PendingDestroy.Add(obj);
            }
        }

        /// <summary>Destroys an asset, e.g. a Material copy: it then compares equal to null.</summary>
        public static void Destroy(Object obj)
        {
            if (obj)
            {
                obj.IsDestroyed = true;
            }
        }
        #endregion
    }
}
