using UnityEngine.SceneManagement;
using System.Collections.Generic;
using FSG.Util.Helpers;
using UnityEngine;
using MEC;

/// <summary>
/// Handles any logic when loading a new scene directly from the actual scene using a delay. Simple util.
/// </summary>
public class WaitThenLoad : MonoBehaviour
{
	public SceneConstants.BuildSceneName SceneToLoad;
	public float TimeToWait = 3.0f;
	private CoroutineHandle? _waitThenLoadCoroutineHandle;

	private void Start()
	{
	    _waitThenLoadCoroutineHandle = Timing.RunCoroutine(WaitThenLoadScene_Coroutine());
	}

	private void OnDestroy()
	{
	    // Killing the coroutine stops a pending load from firing after this object is gone.
	    TimingHelpers.CleanlyKillCoroutine(ref _waitThenLoadCoroutineHandle);
	}

	/// <sumary>
	/// Loads the specified scene after a delay
	/// </sumary>
	private IEnumerator<float> WaitThenLoadScene_Coroutine()
	{
		yield return Timing.WaitForSeconds(TimeToWait);

	    // The handle is cleared before loading, so OnDestroy during the scene change has nothing
	    // left to kill.
	    _waitThenLoadCoroutineHandle = null;
	    // The scene is loaded by the enum member's name, so it must match a scene name in the
	    // build.
	    SceneManager.LoadScene(SceneToLoad.ToString());
	}
}
