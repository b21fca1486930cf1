// The sound player under its other name.
public static class IxneTix
{
	public static void Play(string name, bool loop)
	{
		BMSoundHelper.Play(name, loop);
	}
}
