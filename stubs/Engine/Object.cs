// Stand-in for Unity's UnityEngine.Object: names, instance ids, Unity's null semantics (a destroyed object
// compares equal to null), Instantiate, FindObjectOfType(s) and Destroy.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    /// <summary>
    /// Base class of everything the engine stand-in keeps: GameObjects, components and assets.
    /// </summary>
    public class Object
    {
        private static int _nextInstanceId;

        private int _instanceId = ++_nextInstanceId;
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

        public int GetInstanceID()
        {
            return _instanceId;
        }

        public override string ToString()
        {
            return string.Format("{0} ({1})", name, GetType().FullName);
        }

        public override bool Equals(object other)
        {
            if (other == null)
            {
                return IsDestroyed;
            }
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return _instanceId;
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
        /// Copies a GameObject (with its whole tree) or a component's GameObject tree, or an asset. The copy's
        /// Awake/OnEnable run if it is active; see <see cref="SceneCopy"/> for what is copied.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            return SceneCopy.Instantiate(original, null);
        }

        /// <summary>Like <see cref="Instantiate(Object)"/>, the copy placed under parent with its local values.</summary>
        public static Object Instantiate(Object original, Transform parent)
        {
            return SceneCopy.Instantiate(original, parent);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)SceneCopy.Instantiate(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)SceneCopy.Instantiate(original, parent);
        }
        #endregion

        #region Find
        /// <summary>The first live component of the type on an active GameObject, in creation order.</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (var found in FindAll(type))
            {
                return found;
            }
            return null;
        }

        /// <summary>All live components of the type on active GameObjects, in creation order.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var result = new List<T>();
            foreach (var found in FindAll(typeof(T)))
            {
                result.Add((T)found);
            }
            return result.ToArray();
        }

        private static IEnumerable<Object> FindAll(Type type)
        {
            foreach (var gameObject in Engine.GameObjects.ToArray())
            {
                if (gameObject.IsDestroyed || !gameObject.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(gameObject))
                {
                    yield return gameObject;
                }
                foreach (var component in gameObject.Components.ToArray())
                {
                    if (!component.IsDestroyed && type.IsInstanceOfType(component))
                    {
                        yield return component;
                    }
                }
            }
        }
        #endregion

        #region Destroy
        /// <summary>Destroys the object at the end of the current frame (OnDisable, then OnDestroy).</summary>
        public static void Destroy(Object obj)
        {
            if (obj)
            {
                Engine.PendingDestroy.Add(obj);
            }
        }

        /// <summary>Destroys at once: overridden by GameObject and Component.</summary>
        internal virtual void DestroyNow()
        {
            IsDestroyed = true;
        }

        /// <summary>A copy of an asset (Sprite, Material, ...) for Instantiate.</summary>
        internal virtual Object CloneAsset()
        {
            var copy = (Object)MemberwiseClone();
            copy._instanceId = ++_nextInstanceId;
            copy._name = _name + "(Clone)";
            return copy;
        }
        #endregion
    }
}
