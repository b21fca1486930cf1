/// <summary>
/// Integer codes for the play scene's mode: package, daily or event.
/// </summary>
public static class PlaySceneGameMode
{
	public const int PACKAGE = 0;
	public const int DAILY = 1;
	public const int EVENT = 2;
}
