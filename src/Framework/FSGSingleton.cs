using UnityEngine;

/// <summary>
/// Base of the scene-wide managers. Instance is the one component of type T in the scene: the one
/// registered by Awake, or, before any Awake has run, the one found in the scene. It never creates
/// an object, so it is null when the scene holds none, for example while the scene is torn down.
/// </summary>
public abstract class FSGSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	#region Member Variables
	/// <summary>
	/// Compared with Unity's null semantics, so a destroyed instance counts as unset.
	/// </summary>
	private static T _instance;
	#endregion

	#region Properties
	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<T>();
			}

			return _instance;
		}
	}
	#endregion

	#region Unity methods
	/// <summary>
	/// Registers this component as the instance. A second component, while the first is still
	/// alive, is left unregistered with a warning; the subclass's own Awake still runs after this.
	/// </summary>
	protected virtual void Awake()
	{
		if (_instance == null)
		{
			_instance = this as T;
		}
		else if (_instance != this)
		{
			FSG.Log.FSGDebug.LogWarningFormat("Duplicate {0} on '{1}' ignored; the instance stays on '{2}'.",
				typeof(T).Name, name, _instance.name);
		}
	}
	#endregion
}
