using System.Collections.Generic;
using UnityEngine;

// Keeps which background music and looping effects play and logs every change; there is no
// audio device, so nothing is heard. Disabled music or effects are not started; both start as the saved
// options (GameOption's record) set them.
public static class BMSoundHelper
{
	static bool __enableBGM = DataContainer<Data.Root>.Data.gameOption.record.bgm;
	static bool __enableSFX = DataContainer<Data.Root>.Data.gameOption.record.sfx;
	static string __bgm;
	static readonly List<string> __loops = new List<string>();

	public static bool EnableBGM
	{
		set
		{
			__enableBGM = value;
			if (!value)
				StopBGMAll(false);
		}
	}

	public static bool EnableSFX
	{
		set
		{
			__enableSFX = value;
			if (!value)
				__loops.Clear();
		}
	}

	public static void Play(string name, bool loop = false, float volume = 1f)
	{
		if (!__enableSFX)
			return;
		if (loop && !__loops.Contains(name))
			__loops.Add(name);
		Debug.Log("[Sound] play " + name + (loop ? " (loop)" : string.Empty));
	}

	public static void Stop(string name)
	{
		__loops.Remove(name);
		Debug.Log("[Sound] stop " + name);
	}

	public static void PlayBGM(string name, int channel = 0, bool loop = true, bool restart = false)
	{
		if (!__enableBGM || (name == __bgm && !restart))
			return;
		__bgm = name;
		Debug.Log("[Sound] bgm " + name);
	}

	public static void StopBGMAll(bool fade)
	{
		if (__bgm == null)
			return;
		__bgm = null;
		Debug.Log("[Sound] bgm stopped");
	}
}
