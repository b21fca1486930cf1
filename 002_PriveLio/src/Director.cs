using UnityEngine;
using Firebase;

// Sits in the "Play" scene: runs the UI coroutines, loads the saved stars, brings the level and package locks up to date and opens the first screen;
// each frame it gives the profile the frame rate (the session report's average FPS).
public class Director : UGUIDirector<Director>
{
	public static DependencyStatus dependencyStatus = DependencyStatus.UnavailableOther;

	public static bool IsAvailableFirebase
	{
		get { return dependencyStatus == DependencyStatus.Available; }
	}

	public static void StopActivityIndicator()
	{
		Handheld.StopActivityIndicator();
	}

	public override void DoDataExchange()
	{
	}

	void Start()
	{
		DataCenter.star.Load();
		DataCenter.levelUnlocker.UpdateLevelLockingStatus();
		DataCenter.packageUnlocker.UpdatePackageLockingStatus();
		if (TutorialManager.IsLaunchableBasicTutorial())
		{
			TutorialManager.BeginBasicTutorial("firstscene", string.Empty, 0, PlaySceneGameMode.PACKAGE);
		}
		else
		{
			MainSceneHandler.MoveToMainScene();
			StopActivityIndicator();
		}

		UGUIRoot.Instance.EnableAndroidEscapeEvent = true;

		if (PriveLio.Context.AdManager != null)
			PriveLio.Context.AdManager.Run();
	}

	void Update()
	{
		PriveLio.Profile.UpdateFPSHistory(1f / Time.unscaledDeltaTime);
	}
}
