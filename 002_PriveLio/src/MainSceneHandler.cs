/*
 * Runs the main menu scene. Each time the scene is entered, it refreshes the play button text, the
 * sign-in buttons and the notification marks, then starts a chain of start-up popups. CheckPopup
 * shows at most one popup per call and passes itself as the close callback, so queued popups, the
 * event popup, the special offer and the seven-day reward appear one after another. The queue is
 * filled from the scene-change parameter "popup". The special-offer flag is reset in
 * OnPreEnterView, so that offer opens at most once per entry. Package buttons store the chosen
 * page in PackageSceneHandler.LastSelectedPage before changing scene.
 */
using System;
using System.Collections.Generic;
using PriveLio;
using TMPro;
using UnityEngine;  
using UnityEngine.UI;  

public class MainSceneHandler : UGUIScene
{
	public RectTransform rtfmBackground;

	public Transform tfmLogoParent;

	public UGUIButton[] btnGoogleOrAppleArray;

	public TextMeshProUGUI lblPlayButton;
	public GameObject dailyButtonMark;

	[Header("NewMark")]
	public GameObject objBasicNewMark;
	public GameObject objPremiumNewMark;
	public GameObject objSixBySixNewMark;
	public GameObject objTwoColorNewMark;

	[Header("SpecialOffer")]
	public GameObject objSpecialOfferMark;
	public Image specialOfferIconImage;
	public Sprite[] giftImages;
	
	
	[Header("A/B Test")]
	public Dropdown dropdown;

	[Header("Google")]
	public GameObject[] objGoogleArray;

	[Header("Apple")]
	public GameObject[] objAppleArray;

	[Header("Editor")]
	public GameObject[] objEditorArray;

	/// <summary>
	/// Set on the first OnEnterView, so the data set buttons are processed only once for each
	/// handler instance.
	/// </summary>
	private bool __isUpdatedDataSetButton = false;
	public GameObject objDataSetA;
	public GameObject objDataSetB;

	/// <summary>
	/// Names of popups waiting to be shown; CheckPopup takes them from the front.
	/// </summary>
	[NonSerialized]
	public List<string> willBeShownPopupList = new List<string>();

	/// <summary>
	/// Stops the special offer from opening again each time CheckPopup reruns within one entry.
	/// </summary>
	[NonSerialized]
	private bool __wasOpenSpecialOffer = false;

	public static void MoveToMainScene()
	{
		UGUIScene.ChangeTo("MainScene");
	}

	public static void MoveToMainSceneWithDailyPuzzlePopup()
	{
		// OnEnterView queues the "popup" value and CheckPopup then opens the daily puzzle popup.
		UGUIScene.ChangeTo("MainScene", new UGUIRoot.Parameter().Set("popup", "DailyPuzzlePopup"));
	}

	public override void OnPreEnterView(UGUIRoot.Parameter enterParameter)
	{
		base.OnPreEnterView(enterParameter);
		__wasOpenSpecialOffer = false;
	}

	#region SceneVersion

	public override GameObject[] GetGoogleOnlyObjectArray()
	{
		return objGoogleArray;
	}

	public override GameObject[] GetAppleOnlyObjectArray()
	{
		return objAppleArray;
	}

	public override GameObject[] GetEditorOnlyObjectArray()
	{
		return objEditorArray;
	}

	public override void DoDataExchange()
	{

	}
	#endregion

	public override void OnEscape()
	{
		// The back key is ignored while a popup is open; otherwise the exit popup is offered.
		if (UGUIPopup.IsOpen())
		{
			return;
		}

		ExitPopupHandler.ShowExitPopup("MainScene", string.Empty);
	}

	public override void OnLeaveView()
	{
		HideDataSetButton();
	}

	public override void OnEnterView(UGUIRoot.Parameter enterParameter = null)
	{
		if (__isUpdatedDataSetButton == false)
		{
			__isUpdatedDataSetButton = true;
			ShowDataSetButton();
		}

		if (enterParameter != null && enterParameter.HasKey("popup"))
		{
			var popupName = enterParameter["popup"].ToString();

			if (string.IsNullOrEmpty(popupName) == false)
			{
				willBeShownPopupList.Add(popupName);
			}
		}

		UGUIResourceLinker.Instance.GetLogoResource(tfmLogoParent).transform.localPosition = Vector3.zero;

		SetLastPlayStatus();

		// In the editor the sign-in buttons are always non-interactable; on devices they follow
		// the authentication state.
		if (DefineHelper.IsEditor)
		{
			UpdateButtonStatus(false);
		}
		else
		{
			UpdateButtonStatus();
		}

		UpdateMark();

		// Runs after the marks and buttons are refreshed, so popups open over an up-to-date scene.
		CheckPopup();
	}

	private void SetLastPlayStatus()
	{
		var nextPlayLevel = DataCenter.nextPlayLevel.Load();

		// With no saved progress, the first level of the first package on page 0 becomes the next
		// level and is read back, so nextPlayLevel is non-null below; page 0 must hold a package
		// with at least one level.
		if (nextPlayLevel == null)
		{
			var packageArray = DataContainer<Data.Root>.Data.GetPackageByPage(0);
			DataCenter.nextPlayLevel.SetNextLevel(true, packageArray[0], packageArray[0].levelArray[0]);
			nextPlayLevel = DataCenter.nextPlayLevel.Load();
		}

		// The button shows the level one-based, e.g. levelIndex 0 in package X reads "Play" above
		// "(X 1)".
		lblPlayButton.text = string.Format("<size=40>Play</size>\n({0} {1})", nextPlayLevel.packageName, (nextPlayLevel.levelIndex + 1));
	}

	// 사용하는 scene이 여기밖에 없기 때문에 이 스크립트에만 만들기로.
	public void CheckPopup()
	{
		if (willBeShownPopupList.Count > 0)
		{
			var firstPopup = willBeShownPopupList[0];

			// A queued daily puzzle popup is opened with no close callback, so the chain stops
			// there for this entry.
			if (firstPopup.Equals("DailyPuzzlePopup"))
			{
				willBeShownPopupList.RemoveAt(0);
				DailyPuzzlePopupHandler.OpenDailyPuzzlePopup();
				return;
			}

			// The name is removed before the popup is shown, so the CheckPopup call made on close
			// moves on to the next name.
			willBeShownPopupList.RemoveAt(0);
			UGUIPopup.ShowPopup(firstPopup, null, (parameter) => 
			{
                CheckPopup();
            });

			return;
		}

		// A true result ends this call; the CheckPopup passed in carries the chain on later.
		if (EventPopupHandler.OpenEventPopup(CheckPopup) == true)
		{
			return;
		}

		if (SpecialOfferPopupHandler.IsAvailable() && __wasOpenSpecialOffer == false)
		{
			// The flag is set before the check below, so when CBUtility.IsCellBlockProgrammer()
			// returns true the offer is skipped, is not tried again, and the chain stops for this
			// entry.
			__wasOpenSpecialOffer = true;

			if (CBUtility.IsCellBlockProgrammer())
				return;
			
			SpecialOfferPopupHandler.Open(CheckPopup);
			return;
		}

		// Reached once no earlier step has shown a popup in this call; attendance is initialized
		// and visited, which fills its willBeReceived field, before the reward popup is asked to
		// show.
		DataCenter.attendance.Initialize();
		DataCenter.attendance.Visit(out DataCenter.attendance.willBeReceived);
		if (SevenDayRewardPopupHandler.ShowSevenDayRewardPopup(CheckPopup) == true)
		{
			return;
		}
	}

	// GoogleOnlyRoot 및 AppleOnlyRoot 내에서 설정
	public void HandleOnClickDailyPuzzleButton()
	{
		CBUtility.ClickButton("MainScene.DailyPuzzle");

		// The mark is flagged as clicked before UpdateMark, so the refresh takes the click into
		// account.
		DataCenter.notifyByMark.SetDailyMarkAsClicked();
		UpdateMark();

		DailyPuzzlePopupHandler.OpenDailyPuzzlePopup();
	}

	public void HandleOnClickSpecialOfferButton()
	{
		CBUtility.ClickButton("MainScene.SpecialOffer");

		DataCenter.notifyByMark.SetSpecialOfferMarkAsClicked();
		UpdateMark();

		// The empty callback means that closing an offer opened from the button does not restart
		// the popup chain.
		SpecialOfferPopupHandler.Open(() => { });
	}

	// GoogleOnlyRoot 및 AppleOnlyRoot 내에서 설정
	public void HandleOnClickPlayButton()
	{
		CBUtility.ClickButton("MainScene.PlayDirectly");
		
		var nextPlayLevel = DataCenter.nextPlayLevel.Load();
		var package = DataContainer<Data.Root>.Data.FindPackage(nextPlayLevel.packageName);
		// The assert does not stop execution: LastSelectedPage is updated only when the package is
		// found, and the scene changes either way.
		Debugger.Assert(package != null, "recent play level is not in package");
		var level = DataContainer<Data.Root>.Data.FindLevel(nextPlayLevel.packageName, nextPlayLevel.levelIndex);

		if (package != null)
		{
			PackageSceneHandler.LastSelectedPage = package.page;
		}

		PlaySceneHandler.MoveToPlayScene(PlaySceneGameMode.PACKAGE, nextPlayLevel.packageName, nextPlayLevel.levelIndex);
	}

	public void HandleOnClickBasicPackageButton()
	{
		CBUtility.ClickButton("MainScene.PlayBasic");

		// Pages 0 to 3 match the indexes that UpdateMark passes to ExistsNewLevels for the basic,
		// premium, six-by-six and two-color marks. LastSelectedPage must be set before
		// HandleOnClickPackageButton, which reads it.
		PackageSceneHandler.LastSelectedPage = 0;
		DataCenter.notifyByMark.MarkPackageButtonAsClicked(0);
		HandleOnClickPackageButton();
	}

	public void HandleOnClickPremiumPackageButton()
	{
		CBUtility.ClickButton("MainScene.PlayPremium");

		PackageSceneHandler.LastSelectedPage = 1;
		DataCenter.notifyByMark.MarkPackageButtonAsClicked(1);
		HandleOnClickPackageButton();
	}

	public void HandleOnClickSixBySixPackageButton()
	{
		CBUtility.ClickButton("MainScene.SixBySix");

		PackageSceneHandler.LastSelectedPage = 2;
		DataCenter.notifyByMark.MarkPackageButtonAsClicked(2);
		HandleOnClickPackageButton();
	}

	public void HandleOnClickTwoColorPackageButton()
	{
		CBUtility.ClickButton("MainScene.TwoColor");

		PackageSceneHandler.LastSelectedPage = 3;
		DataCenter.notifyByMark.MarkPackageButtonAsClicked(3);
		HandleOnClickPackageButton();
	}

	private void HandleOnClickPackageButton()
	{
		// Refreshes the marks after the caller has flagged its package as clicked, then opens the
		// stored page.
		UpdateMark();
		PackageSceneHandler.MoveToPackageScene(PackageSceneHandler.LastSelectedPage);
	}

	public void HandleOnClickChangeSceneButton()
	{
		// The editing scene switches only work in the editor; elsewhere the click does nothing.
		if(DefineHelper.IsEditor)
			UGUIScene.ChangeTo("EditScene");
	}

	public void HandleOnClickPackageEditScene()
	{
		if (DefineHelper.IsEditor)
			UGUIScene.ChangeTo("PackageEditScene");
	}

	public void HandleOnClickSettingButton()
	{
		CBUtility.ClickButton("MainScene.Setting");

		UGUIPopup.ShowPopup(
			"SettingPopup",
			new UGUIRoot.Parameter()
				.Set("isPlayScene", false)
		);
	}

	public void HandleOnClickReviewButton()
	{
		CBUtility.ClickButton("MainScene.Review");

		LogManager.Log("HandleClickedReviewButton", "mainscene");
		Debugger.Log("clicked review from mainscene", "[DEBUG]");

		PriveLio.Store.UncleBill.OpenStore(null, true);
	}

	public void HandleOnClickStoreButton()
	{
		CBUtility.ClickButton("MainScene.StorePopup");

		UGUIPopup.ShowPopup("StorePopup");
	}

	private void UpdateMark()
	{
		DataCenter.notifyByMark.UpdateDailyButtonMark(dailyButtonMark);
        DataCenter.notifyByMark.UpdateSpecialOfferButtonMark(objSpecialOfferMark);

		CBUtility.SetActiveOptimizely(objBasicNewMark, DataCenter.notifyByMark.ExistsNewLevels(0));
		CBUtility.SetActiveOptimizely(objPremiumNewMark, DataCenter.notifyByMark.ExistsNewLevels(1));
		CBUtility.SetActiveOptimizely(objSixBySixNewMark, DataCenter.notifyByMark.ExistsNewLevels(2));
		CBUtility.SetActiveOptimizely(objTwoColorNewMark, DataCenter.notifyByMark.ExistsNewLevels(3));

        // The icon is swapped only when the image object itself is active (activeSelf ignores its
        // parents). Months 12, 1 and 2 pick giftImages[0], 3 to 5 pick [1], 6 to 8 pick [2] and 9
        // to 11 pick [3], e.g. July picks giftImages[2]; the array therefore needs four entries.
        if (specialOfferIconImage.gameObject.activeSelf == true)
        {
            switch (DateTime.Now.Month)
            {
                case 1:
                case 2:
                case 12:
                    specialOfferIconImage.sprite = giftImages[0];
                    break;
                case 3:
                case 4:
                case 5:
                    specialOfferIconImage.sprite = giftImages[1];
                    break;
                case 6:
                case 7:
                case 8:
                    specialOfferIconImage.sprite = giftImages[2];
                    break;
                case 9:
                case 10:
                case 11:
                    specialOfferIconImage.sprite = giftImages[3];
                    break;
                default:
                    specialOfferIconImage.sprite = giftImages[0];
                    break;
            }
        }
    }

	// google 및 apple 버튼들의 상호작용을 조절. 로그인 상태이면 버튼을 비활성화한다.
	void UpdateButtonStatus(bool? setValue = null)
	{
		// With no argument, the buttons are interactable only while the platform is not
		// authenticated. An explicit value overrides that, e.g. false after a successful sign-in.
		var value = setValue == null ? PriveLio.Context.SocialPlatformBase.Authenticated == false : setValue.Value;

		CBUtility.SafeArrayForEach(btnGoogleOrAppleArray, button => 
		{
			button.ChangeInteractableTo(value);
		});
	}

    public void HandleOnClickGoogleOrAppleButton(ParameterizedButton parameter)
	{
		// Checks Unity's Social.localUser rather than SocialPlatformBase; if the user is already
		// signed in, the buttons are only disabled.
		if (Social.localUser.authenticated == true)
		{
			Debugger.Log("Social.localUser.authenticated == true", "[DEBUG]");
			UpdateButtonStatus(false);
		}
		else
		{
			// Input is locked and a loading indicator is shown until the Authenticate callback
			// runs, and that callback undoes both.
			LockImpl(string.Empty);

			UGUIRoot.Instance.ShowIndicatorWithMessage("Loading...");

			PriveLio.Context.SocialPlatformBase.Authenticate(success =>
			{
				if (success == true)
				{
					Debugger.Log("SocialInit success", "[DEBUG]");
				}
				else
				{
					Debugger.LogWarning("SocialInit Fail", "[DEBUG]");
				}

				// The buttons become interactable again only if sign-in failed, so the user can
				// retry.
				UpdateButtonStatus(!success);
				UGUIRoot.Instance.HideIndicatorWithMessage();
				UnlockImpl();
			});
		}
	}

	private void ShowDataSetButton()
	{
		// Only hides both data set buttons, so entering the scene, leaving it and choosing a data
		// set all leave them hidden.
		HideDataSetButton();
	}

	private void HideDataSetButton()
	{
		objDataSetA.SetActive(false);
		objDataSetB.SetActive(false);
	}

	public void OnClickDataSetA()
	{
		// The postfix is set first so that the Reload that follows uses it.
		DataContainer<Data.Root>.SetPostfix("A");
		DataContainer<Data.Root>.Reload();
		ShowDataSetButton();
	}

	public void OnClickDataSetB()
	{
		DataContainer<Data.Root>.SetPostfix("B");
		DataContainer<Data.Root>.Reload();
		ShowDataSetButton();
	}
	public void HandleOnClickABTestButton()
	{

	}
}
