/// <summary>
/// Names shared by the scenes of the build.
/// </summary>
public static class SceneConstants
{
	/// <summary>
	/// The scenes of the build. Each name is passed to SceneManager.LoadScene as it is, so it must
	/// equal the scene's name; the value is the scene's build index.
	/// </summary>
	public enum BuildSceneName
	{
		Splash = 0,
		Game = 1
	}
}
