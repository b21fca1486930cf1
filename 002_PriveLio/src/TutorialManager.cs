/// <summary>
/// 튜토리얼 발생 조건을 체크합니다.
/// </summary>
public class TutorialManager
{
    /// <summary>
    /// Delegates to the shared instance held in DataCenter.tutorialManager.
    /// </summary>
    public static bool IsLaunchableBasicTutorial()
    {
        return DataCenter.tutorialManager.IsLaunchableBasicTutorialInternal();
    }

    /// <summary>
    /// The tutorial counts as shown once the key exists, whatever its value; BeginTwoColorTutorial
    /// is what creates it.
    /// </summary>
    public static bool IsLaunchableTwoColorTutorial()
    {
        // 튜토리얼 중복 방지
        bool hasTutorial = PlayerPrefsHelper.HasKey("key.tutorial.twocolor");
        if (hasTutorial) return false;
        return true;
    }

    private bool IsLaunchableBasicTutorialInternal()
    {
        // 이미 실행된 경우는 표시하지 않음.
        if (BasicTutorialSceneHandler.IsExecuted == true) return false;

        // A LastStep of -2 blocks the launch, as a finished run does.
        if (BasicTutorialSceneHandler.LastStep == -2) return false;

        return true;
    }

    /// <summary>
    /// Performs no launch check of its own.
    /// </summary>
    public static void BeginBasicTutorial(string zone, string lastPackageName, int lastLevelIndex, int gameMode)
    {
        DataCenter.tutorialManager.BeginBasicTutorialInternal(zone, lastPackageName, lastLevelIndex, gameMode);
    }

    /// <summary>
    /// Marks the tutorial as shown and returns true only the first time; it changes no scene, so
    /// the caller acts on the result.
    /// </summary>
    public static bool BeginTwoColorTutorial()
    {
        if (IsLaunchableTwoColorTutorial() == false) return false;

        // 튜토리얼 표시 불가..
        PlayerPrefsHelper.intValue["key.tutorial.twocolor"] = 1;
        return true;
    }

    private void BeginBasicTutorialInternal(string zone, string lastPackageName, int lastLevelIndex, int gameMode)
    {
        // The tutorial always starts at Lesson level 0, step 0, game mode 0; the caller's zone,
        // package, level index and game mode go along under the last* keys.
        UGUIRoot.Parameter param = new UGUIRoot.Parameter()
            .Set("gameMode", 0)
            .Set("levelData", null)
            .Set("package", "Lesson")
            .Set("level", 0)
            .Set("startStep", 0)
                .Set("zone", zone)
                .Set("lastPackageName", lastPackageName)
                .Set("lastLevelIndex", lastLevelIndex)
                .Set("lastGameMode", gameMode);

        UGUIScene.ChangeTo("BasicTutorialScene", param);
    }
}
