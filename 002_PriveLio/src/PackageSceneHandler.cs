/*
 * Runs the package selection scene, entered with a "page" parameter that picks which group of
 * packages the single-page outer scroll shows. On entry it fits the scroll to the screen width,
 * builds or refreshes the scroll, then updates page dots, arrows and the title. Clicking a package
 * clears its notify value and either opens the unlock popup, going to the level scene only on
 * confirm, or goes straight to the level scene. Escape and the back button return to the main
 * scene, though Escape does nothing while a popup is open.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;
using System;


public class PackageSceneHandler : UGUIScene
{
	public SnapScrollRect scrollRoot;
	public ToggleGroup toggleGroup;
	public Toggle original;

	public TextMeshProUGUI lblStarCount;
	public TextMeshProUGUI lblPackageTitle;
	[NonSerialized]public int selectedPage;
	public GameObject objLeftArrow;
	public GameObject objRightArrow;

	[NonSerialized] public static readonly string[] packagePageNameArray = new string[4] { "Basic", "Premium", "6x6 Mode", "2 Color Mode" };
	private string __currentPackageName;
	public List<Toggle> toggleList = new List<Toggle>();

	/**
	 *  last selected package page id
	 */
	public static int LastSelectedPage {
		// Android, iOS에서 프로젝트 빌드시 키 값에는 '.'을 사용해야 한다 "[Playerprefs 에러]키값에 /를 사용시"
		get
		{
			// Returns 0 until a value has been stored.
			if (!PlayerPrefsHelper.HasKey ("key.lastselected.package"))
				return 0;

			return PlayerPrefsHelper.intValue ["key.lastselected.package"];
		}
		set
		{
			PlayerPrefsHelper.intValue ["key.lastselected.package"] = value;
		}
	}

	public static void MoveToPackageScene(int page = 0)
	{
		UGUIScene.ChangeTo ("PackageScene", new UGUIRoot.Parameter ().Set ("page", page));
	}

	public override void DoDataExchange ()
	{
	}

	public override void OnEscape ()
	{
		if (UGUIPopup.IsOpen ())
			return;

		UGUIScene.ChangeTo ("MainScene");
	}

	public override void OnLeaveView ()
	{
	}

	public override void OnEnterView (UGUIRoot.Parameter enterParameter)
	{
		// The parameter must hold an int under "page", or this cast throws.
		selectedPage = (int)enterParameter ["page"];
		// Widths are fitted first so the pages have their final size when the scroll is built.
		FitScroll ();

		RefreshScroll ();
		// Called directly because the page callback is only registered the first time the scroll
		// starts.
		HandleOnPageChanged (0, 1);
		Canvas.ForceUpdateCanvases ();
		lblStarCount.text = DataCenter.star.GetTotalStarCount ().ToString ();
	}

	public override void OnChangedScreenAspect ()
	{
		FitScroll ();
	}

	public void RefreshScroll ()
	{
		// The outer scroll always has exactly one page.
		scrollRoot.infiniteScroll.limited.max = 1;
		if (scrollRoot.infiniteScroll.started == false)
		{
			scrollRoot.infiniteScroll.started = true;
			scrollRoot.infiniteScroll.Set ();
			// Registered only on first start, so entering the scene again does not add a second
			// callback.
			scrollRoot.infiniteScroll.RegisterPageCallback (HandleOnPageChanged);
		}
		else
		{
			scrollRoot.infiniteScroll.Refresh ();
		}
	}

	private void HandleOnPageChanged (int page, int total)
	{
		SelectPageDot (page, total);
		ShowArrow (0, 1);

		Debugger.Assert (page < packagePageNameArray.Length, "packagepage is over page");
		// The title comes from selectedPage, the page passed on entry, not from the page argument.
		lblPackageTitle.text = packagePageNameArray [selectedPage];
	}

	private void FitScroll ()
	{
		// Without the true flag, only active pages are collected and resized.
		PackagePageHandler[] pageArray = scrollRoot.GetComponentsInChildren<PackagePageHandler> ();
		// scroll's width
		float width = SingletonMonoBehaviour<UGUIRoot>.Instance.alwaysOnHandler.rtfmStretchedCameraSpace.rect.width;
		RectTransform rootRtfm = scrollRoot.GetComponent<RectTransform> ();

		Vector2 delta = rootRtfm.sizeDelta;
		rootRtfm.sizeDelta = CBUtility.SetX (delta, width);

		Vector2 pos = rootRtfm.anchoredPosition;
		pos.x = 0;
		rootRtfm.anchoredPosition = pos;

		pos = scrollRoot.content.anchoredPosition;
		pos.x = 0;
		scrollRoot.content.anchoredPosition = pos;

		// Every page gets the same width as the scroll root, so each page fills the visible area.
		CBUtility.SafeArrayForEach (pageArray, (page) => {
			page.SetWidth (width);
		});
	}

	public void SelectPageDot (int page, int total)
	{
		// The dot group is hidden when there is one page or fewer.
		CBUtility.SetActiveOptimizely (toggleGroup.gameObject, total > 1);
		while (toggleList.Count < total)
		{
			// New dots are clones of original, parented under the toggle group.
			Toggle toggle = GameObject.Instantiate<Toggle> (original, toggleGroup.transform);
			CBUtility.SetActiveOptimizely (toggle.gameObject, true);

			toggleList.Add (toggle);
		}

		while (total < toggleList.Count)
		{
			int count = toggleGroup.transform.childCount;
			Toggle removeItem = toggleGroup.transform.GetChild (count - 1).GetComponent<Toggle> ();
			toggleList.RemoveAt (toggleList.Count - 1);
			// DestroyImmediate removes the child at once, so the next pass reads the new last
			// child instead of the same one again.
			GameObject.DestroyImmediate (removeItem.gameObject);
		}

		toggleGroup.SetAllTogglesOff ();
		// page must be below total, or indexing the list fails.
		toggleList [page].isOn = true;
	}

	private void ShowArrow (int page, int total)
	{
		CBUtility.SetActiveOptimizely (objLeftArrow, page > 0);
		// With the fixed (0, 1) call both arrows stay hidden, since 0 > 0 and 0 < 0 are both
		// false.
		CBUtility.SetActiveOptimizely (objRightArrow, page < (total - 1));
	}

	public Data.Package[] GetCurrentPackagePage()
	{
		return DataContainer<Data.Root>.Data.GetPackageByPage (selectedPage);
	}

	public void HandleOnClickPackage (PackageWidgetHandler widgetHandler)
	{
		string packageName = widgetHandler.packageName;
		Debugger.Assert (string.IsNullOrEmpty (packageName) == false);

		Data.Package package = DataContainer<Data.Root>.Data.FindPackage (packageName);
		Debugger.Assert (package != null);

		string key = DataCenter.notifyByMark.MakePackageKey (packageName);
		// The package's notify value is set to 0 and the widget redrawn before any scene change,
		// so its mark updates even if the popup is cancelled.
		PlayerPrefsHelper.intValue [key] = 0;
		widgetHandler.UpdateItem ();

		if (UnlockPackagePopupHandler.IsAvailable (package))
		{
			UnlockPackagePopupHandler.OpenUnlockPackagePopup (package, widgetHandler,
				(bool confirm) => {
					if (confirm)
					{
						LevelSceneHandler.MoveToLevelScene (package.packageName);
					}
				});

			// Returning here keeps the scene from changing until the popup reports confirm.
			return;
		}

		LevelSceneHandler.MoveToLevelScene (packageName);
	}

	public void HandleOnClickBackButton()
	{
		UGUIScene.ChangeTo ("MainScene");
	}
}
