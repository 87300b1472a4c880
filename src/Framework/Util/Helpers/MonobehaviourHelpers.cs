using UnityEngine;

namespace FSG.Util.Helpers
{
	/// <summary>
	/// Checks of the references a behaviour needs, each logging an error that names the owner when
	/// one is missing.
	/// </summary>
	public static class MonobehaviourHelpers
	{
		/// <summary>
		/// The owner's component of type T, or null with an error logged.
		/// </summary>
		public static T CheckComponentExists<T>(this MonoBehaviour owner) where T : Component
		{
			T component = owner.GetComponent<T>();
			if (component == null)
			{
				FSG.Log.FSGDebug.LogErrorFormat("{0} on '{1}' is missing its {2} component.", owner.GetType().Name, owner.name, typeof(T).Name);
			}

			return component;
		}

		/// <summary>
		/// Fills an unset field with the owner's component of type T; logs an error if there is none.
		/// </summary>
		public static void CheckComponentExists<T>(this MonoBehaviour owner, ref T field) where T : Component
		{
			if (field == null)
			{
				field = owner.CheckComponentExists<T>();
			}
		}

		/// <summary>
		/// Logs an error if an Inspector reference is unset. A destroyed object counts as unset.
		/// </summary>
		public static void CheckReferenceSet(this MonoBehaviour owner, object reference)
		{
			if (IsUnset(reference))
			{
				FSG.Log.FSGDebug.LogErrorFormat("{0} on '{1}' has an Inspector reference that is not set.", owner.GetType().Name, owner.name);
			}
		}

		/// <summary>
		/// Logs an error if the array, or any element of it, is unset.
		/// </summary>
		public static void CheckArrayReferenceSet(this MonoBehaviour owner, Object[] references)
		{
			if (references == null)
			{
				owner.CheckReferenceSet(null);
				return;
			}

			for (int i = 0; i < references.Length; i++)
			{
				if (references[i] == null)
				{
					FSG.Log.FSGDebug.LogErrorFormat("{0} on '{1}' has an Inspector array whose element {2} is not set.", owner.GetType().Name, owner.name, i);
				}
			}
		}

		/// <summary>
		/// A Unity object is compared with Unity's null semantics, anything else (an array) with null.
		/// </summary>
		private static bool IsUnset(object reference)
		{
			if (reference is Object unityObject)
			{
				return unityObject == null;
			}

			return reference == null;
		}
	}
}
