/// <summary>
/// The environment a build was made for. The shipped build is LIVE, and the release build is that
/// same build, so Release is another name for LIVE.
/// </summary>
public enum EnvironmentName
{
	LIVE,
	Release = LIVE
}
