/*
 * Drives the settings popup. It mirrors the saved bgm, sfx and noti options as paired on/off
 * objects, writes each toggle back and saves it, and shows sign-in or sign-out buttons unless the
 * store is the Amazon store. It can also restart the tutorial from the main or play scene, using
 * values passed in the enter parameters. With the cheat profile enabled, holding the About Us
 * control starts a 3 s timer. When it runs out, every package listed on the package scene and all
 * of its levels are saved as unlocked and cleared. Leaving the view or opening About Us stops that
 * timer.
 */
using UnityEngine;

public class SettingPopupHandler : UGUIPopup
{
	/// <summary>
	/// Each array pairs index 0, shown when the option is on, with index 1, shown when it is off;
	/// see Set.
	/// </summary>
	public GameObject[] objMusicArray;
	public GameObject[] objSoundArray;
	public GameObject[] objNotificationArray;

    public GameObject btnChangeConsentStatus;
	
    public UGUIButton btnSignIn;
    public UGUIButton btnSignOut;
    public GameObject lblFacebookLogin;

    private int playSceneGameMode;

    private bool isPlayScene;
    private string __lastPlayPackageName;
    private int __lastPlayLevelIndex;

    private void Start()
    {
        // On the Amazon store, all three login objects stay hidden and UpdateButtonStatus leaves
        // them alone.
        UpdateFacebookLogInOutUIWithStoreType(PriveLio.Context.BMPlatform.storeType);

        this.btnChangeConsentStatus.SetActiveOptimizely(PriveLio.Platform.IsEU());
    }

    public override void DoDataExchange()
    {
        
    }

    public override void OnEscape()
    {
        this.HandleOnClickCloseButton();
    }

    public override void OnLeaveView()
    {        
        this.EndCheckingCheatingMode();
    }

	public override void OnEnterView(UGUIRoot.Parameter enterParameter)
	{
        this.EndCheckingCheatingMode();

        this.Set();

        this.playSceneGameMode = enterParameter.HasKey("playSceneGameMode") ? (int)enterParameter["playSceneGameMode"] : 0;

        // Cast without a HasKey check, so every caller must pass isPlayScene. The other three keys
        // fall back to empty or 0.
        this.isPlayScene = (bool)enterParameter["isPlayScene"];
        this.__lastPlayPackageName = enterParameter.HasKey("lastPlayPackageName") ? enterParameter["lastPlayPackageName"].ToString() : string.Empty;
        this.__lastPlayLevelIndex = enterParameter.HasKey("lastPlayLevelIndex") ? (int)enterParameter["lastPlayLevelIndex"] : 0;

        UpdateButtonStatus();
	}

    void UpdateButtonStatus()
    {
        
        var loginFacebook = false;

        loginFacebook = DataCenter.facebookAuthWithFirebase.Connected;

        // Outside the Amazon store, exactly one of sign-in and sign-out is visible, chosen by the
        // Firebase-linked Facebook connection.
        if (PriveLio.Context.BMPlatform.storeType != PlatformContext.StoreType.AmazonStore)
        {
            btnSignIn.gameObject.SetActiveOptimizely(!loginFacebook);
            btnSignOut.gameObject.SetActiveOptimizely(loginFacebook);
        }

    }
    
	public override void OnShowAnim()
	{		
	}
	
	public override void OnHideAnim()
	{		
	}
	
	public void Set()
	{
		// The saved option is compared with true, so each pair shows exactly one object.
		objMusicArray[0].SetActiveOptimizely(DataContainer<Data.Root>.Data.gameOption.record.bgm == true);
		objMusicArray[1].SetActiveOptimizely(DataContainer<Data.Root>.Data.gameOption.record.bgm != true);
		objSoundArray[0].SetActiveOptimizely(DataContainer<Data.Root>.Data.gameOption.record.sfx == true);
		objSoundArray[1].SetActiveOptimizely(DataContainer<Data.Root>.Data.gameOption.record.sfx != true);
		objNotificationArray[0].SetActiveOptimizely(DataContainer<Data.Root>.Data.gameOption.record.noti == true);
		objNotificationArray[1].SetActiveOptimizely(DataContainer<Data.Root>.Data.gameOption.record.noti != true);
	}
	
	public void HandleOnClickCloseButton()
	{
		this.Close (null);	
	}
	
	public void HandleOnClickMusic(bool isOn)
	{  
        BMSoundHelper.EnableBGM = isOn;

        DataContainer<Data.Root>.Data.gameOption.record.bgm = isOn;
        DataContainer<Data.Root>.Data.gameOption.SaveContext();
		this.Set();

        // Ads are muted whenever background music is off, so ad audio follows the music toggle.
        PriveLio.Context.AdManager.SetAdsMuted(!DataContainer<Data.Root>.Data.gameOption.record.bgm);

        if (isOn)
        {
            // Restarts the track that fits the scene the popup was opened from, since the stored
            // isPlayScene flag is the only record of it.
            string bgmName = (this.isPlayScene) ? Constants.Sound.GetPlaySceneBGMName() : Constants.Sound.GetMainSceneBGMName();
            BMSoundHelper.PlayBGM(bgmName);
        }
	}
	
	public void HandleOnClickSound(bool isOn)
	{
        BMSoundHelper.EnableSFX = isOn;
		DataContainer<Data.Root>.Data.gameOption.record.sfx = isOn;
        DataContainer<Data.Root>.Data.gameOption.SaveContext();

		this.Set();
	}
	
	public void HandleOnClickNotification(bool isOn)
	{
        DataContainer<Data.Root>.Data.gameOption.record.noti = isOn;
        DataContainer<Data.Root>.Data.gameOption.SaveContext();

        this.Set();

        
	}

    public void HandleOnClickSupport()
    {
        LogManager.Log("HandleClickedSupportButton");

        SeltaVex.Share.SendFeedback();
    }

    public void HandleOnClickTutorial()
    {
        // The tutorial starts from the close callback, after the popup is gone. In the play scene,
        // the current level is left first, and the tutorial gets the last package, level and game
        // mode given on entry.
        this.Close(null, dummyParam =>
        {
            var tutorialScene = this.isPlayScene ? "playscene" : "mainscene";
            if (this.isPlayScene)
            {
                var playSceneHandler = SingletonMonoBehaviour<UGUIRoot>.Instance.FindSceneByKey("PlayScene") as PlaySceneHandler;
                playSceneHandler.LeaveLevel(false, true);
            }
            TutorialManager.BeginBasicTutorial(tutorialScene, this.__lastPlayPackageName, this.__lastPlayLevelIndex, playSceneGameMode);
        });
    }

    public void HandleOnPointerDownAboutUs()
    {
        if (PriveLio.Profile.IsEnableCheat == false)
        {
            return;
        }

        this.StartCheckingCheatingMode();
    }

    void StartCheckingCheatingMode()
    {
        if (PriveLio.Profile.IsEnableCheat == false)
        {
            return;
        }

        // Stopping first ensures at most one timer runs, so a second press restarts the 3 s count.
        this.EndCheckingCheatingMode();
        // Started by name so that StopCoroutine with the same string can stop it; the string must
        // match the method name.
        this.StartCoroutine("CoCheckCheatingMode");
    }

    System.Collections.IEnumerator CoCheckCheatingMode()
    {
        if (PriveLio.Profile.IsEnableCheat == false)
        {
            yield break;
        }

        yield return new WaitForSeconds(3.0f);

        
        // Input is locked and a wait indicator shown for the whole pass over the data, including
        // the 1 s pauses around it.
        this.LockImpl();

        SingletonMonoBehaviour<UGUIRoot>.Instance.ShowIndicatorWithMessage("Wait...", true);
        yield return new WaitForSeconds(1.0f);
        for (int i = 0; i < DataContainer<Data.Root>.Data.packageArray.Length; i++)
        {
            // Packages not listed on the package scene are left untouched, along with their
            // levels.
            if (DataContainer<Data.Root>.Data.packageArray[i].listedOnPackageScene == false)
            {
                continue;
            }

            DataContainer<Data.Root>.Data.packageArray[i].record.isLocked = false;
            DataContainer<Data.Root>.Data.packageArray[i].record.isCleared = true;
            // Each package and level saves its own context as soon as it changes.
            DataContainer<Data.Root>.Data.packageArray[i].SaveContext();

            Data.Level[] levelArray = DataContainer<Data.Root>.Data.packageArray[i].levelArray;
            for (int j = 0; j < levelArray.Length; j++)
            {
                levelArray[j].record.isLocked = false;
                levelArray[j].record.isReceivedGift = true;
                levelArray[j].record.isCleared = true;
                levelArray[j].SaveContext();
            }
        }
        yield return new WaitForSeconds(1.0f);
        this.UnlockImpl();
        SingletonMonoBehaviour<UGUIRoot>.Instance.HideIndicatorWithMessage();
    }

    void EndCheckingCheatingMode()
    {
        this.StopCoroutine("CoCheckCheatingMode");
    }

    public void HandleOnClickAboutUs()
    {
        UGUIPopup.ShowPopup("AboutUsPopup", new UGUIRoot.Parameter().Set("isPlayScene", this.isPlayScene));
        // Opening About Us cancels the hold timer, so the data changes only happen if 3 s pass
        // before this handler runs.
        this.EndCheckingCheatingMode();
    }

    public void HandleOnClickChangeConsentStatus()
    {
        BMConsent.ShowOptOutAdsSetting();
    }

    public void HandleOnClickFacebookLoginButton()
    {
        LogManager.Log("Button.datasync", "loginfacebook_try");
        // The sign-in buttons are refreshed when the sync popup calls back, since the connection
        // state may have changed.
        DataSyncPopupHandler.Open(delegate()
        {
            UpdateButtonStatus();
        });
    }

    public void HandleOnClickFacebookLogoutButton()
    {
        LogManager.Log("Button.datasync", "logoutfacebook_try");
        DataSyncDisconnectPopupHandler.Open(delegate (bool disconnect)
        {
            if (disconnect)
            {
                // Without Firebase, only local data is removed and the method returns before
                // UpdateButtonStatus, so the buttons keep their current state.
                if (Director.IsAvailableFirebase == false)
                {
                    DataCenter.facebookAuthWithFirebase.RemoveLocalData();
                    Debugger.Assert(false, "HandleOnClickFacebookLogoutButton is called from signout. but didn't login");
                    return;
                }

                DataCenter.facebookAuthWithFirebase.LogOut();
                UpdateButtonStatus();

                LogManager.Log("Button.datasync", "logoutfacebook_success");
            }
            else
            {
                LogManager.Log("Button.datasync", "logoutfacebook_canceled");
            }
        });
    }

    private void UpdateFacebookLogInOutUIWithStoreType(PlatformContext.StoreType type)
    {
        var isAmazonStore = type == PlatformContext.StoreType.AmazonStore;
        this.btnSignIn.gameObject.SetActiveOptimizely(!isAmazonStore);
        this.btnSignOut.gameObject.SetActiveOptimizely(!isAmazonStore);
        this.lblFacebookLogin.SetActiveOptimizely(!isAmazonStore);
    }
}
