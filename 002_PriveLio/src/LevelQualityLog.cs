// How a level went, sent each time the player leaves it.
public static class LevelQualityLog
{
	public static void SendLeveQualityLog(bool isClear, string packageName, int levelIndex, int moveCount, int refreshCount)
	{
		LogManager.Log("LevelQuality", isClear ? "1" : "0", packageName, levelIndex.ToString(), moveCount.ToString(), refreshCount.ToString());
	}
}
