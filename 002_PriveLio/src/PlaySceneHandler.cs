/*
 * Runs the puzzle play screen. It picks a level from the enter parameters according to the game
 * mode, loads it into the puzzle and minimap controllers and applies board, dot and line colors.
 * It keeps move, hint and replay counters, which are logged when a level starts and ends. A hint
 * comes from simulating the solution on the current board, and the step it returns is shown only
 * while it is within lastHintIndexPossibleToShow. On clear, the puzzle controller calls back here:
 * progress is saved, a line-shine effect plays, and per-mode popups then replay, advance or leave.
 * Initialize, called from OnPreEnterView, must run before OnEnterView so that the clear and step
 * callbacks are wired before a level loads.
 */
using PriveLio;
using PriveLio.GameUI;
using SeltaVex;
using Data;
using Firebase.Analytics;
using HighlightingSystem;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The same handler instance is reused across levels, since MoveToPlayScene re-enters it when it is
/// already current. Any per-level state must therefore be reset in LoadLevel or LeaveLevel.
/// </summary>
public class PlaySceneHandler : UGUIScene
{
	/// <summary>
	/// The interactive board. Its clear and step callbacks are assigned once in Initialize.
	/// </summary>
	public PuzzleCtrl puzzleCtrl;
	/// <summary>
	/// Extra transforms that ScalePuzzleTo scales in the same sequence as the puzzle, so that
	/// attached UI follows the zoom.
	/// </summary>
	public Transform[] tfmPuzzleCtrlTrackerArray;
	public MiniCtrl minimapCtrl;

	/// <summary>
	/// Highest hint step index that may be shown, where -1 means none. Each spent hint raises it to
	/// the solver's current step plus SHOW_HINT_NUMBER - 1, clamped to the hint list. LoadLevel and
	/// LeaveLevel reset it.
	/// </summary>
	[System.NonSerialized]
	public int lastHintIndexPossibleToShow = -1;
	/// <summary>
	/// Index of the level being played. The package clear flow advances it before showing the clear
	/// popup.
	/// </summary>
	[System.NonSerialized]
	public int currentLevelIndex = 0;
	/// <summary>
	/// Whether the hint button may be clicked. It is false while a hint for the current board is
	/// already showing or after a wallet update finds no hints. Cheat mode overrides it in
	/// UpdateHintButtonStatus.
	/// </summary>
	public bool isEnabledClickHint = true;
	/// <summary>
	/// Maps a dropdown option position to the color index it shows. ConfigureColor fills it in the
	/// same order as AddOption, so realDropdownIndex[dropdown.Value] yields the color.
	/// </summary>
	[System.NonSerialized]
	public List<int> realDropdownIndex = new List<int>();

	/// <summary>
	/// Pointer move tweens from CoShowHint. Each restart completes the queued ones so that an old
	/// tween stops driving the pointer.
	/// </summary>
	private Queue<Tweener> tweenerQueue  = new Queue<Tweener>();

	/// <summary>
	/// Keeps Initialize to a single run, so the controller callbacks are assigned only on the first
	/// entry.
	/// </summary>
	private bool __isInitScene = false;
	/// <summary>
	/// Set in HandleOnClearLevel when a gift hint was granted, so that the package clear flow shows
	/// the hint popup before the clear popup.
	/// </summary>
	private bool __receivedGift;

	/// <summary>
	/// Moves made in the current level. It survives replays, because LoadLevel with refresh skips
	/// the reset, and on clear it is passed as the starCount argument of EndStageEvent.
	/// </summary>
	private int   __moveCount = 0;
	private int   __useHintCount = 0;
	private int   __refreshCount = 0;
	/// <summary>
	/// Time.time when the level was first loaded. EndStageEvent logs the seconds elapsed since
	/// then, so the figure includes any replays.
	/// </summary>
	private float __clearTime = 0f;
	/// <summary>
	/// Moves since the last LeaveLevel, which zeroes it after sending the quality log. Unlike
	/// __moveCount, it restarts on replay.
	/// </summary>
	private int   __moveCountForOneSession = 0;

	//버튼
	public UGUIButton btnReplay;
	public UGUIButton btnUndo;
	public UGUIButton btnNext;
	public UGUIButton btnHint;
	public TMPro.TextMeshProUGUI lblStarCount;
	public TMPro.TextMeshProUGUI lblHintCount;


	//힌트 버튼 통통 튀는 효과
	private Tweener __hintButtonTweener = null;
	// 퍼즐의 확대 여부
	private bool __zoomIn;
	public UGUIButton btnZoomIn;
	public UGUIButton btnZoomOut;

	/// <summary>
	/// Kept so that the next ScaleMiniPuzzleTo call can complete it before starting a new one.
	/// </summary>
	private Tweener  __scaleMiniPuzzleTweener = null;
	/// <summary>
	/// Scales the puzzle and its companions together. It is killed rather than completed when
	/// replaced, so a new zoom starts from the current mid-tween scale.
	/// </summary>
	private Sequence __scalePuzzleTweener = null;

	public Transform tfmMiniCtrlPivot;
	/// <summary>
	/// Parents for the puzzle's event trigger after a zoom-out and after a zoom-in. The completion
	/// callback in ScalePuzzleTo moves the trigger between them.
	/// </summary>
	public Transform tfmEventTriggerScaleDown;
	public Transform tfmEventTriggerScaleUp;

	/// <summary>
	/// Last board skin index applied. SetBoardColor swaps the sprite only when the requested color
	/// differs from this value.
	/// </summary>
	private int __prevColor;

	//퍼즐판 파일자원
	public Sprite[] sprBoardSkinResourceArray;
	/// <summary>
	/// Its sprite is taken from sprBoardSkinResourceArray, indexed by the board color.
	/// </summary>
	public Image sprBoardSkin;

	//색상 변경 UI 들
	[Header("Ingame Inventory")]
	public Camera submenuCamera;
	/// <summary>
	/// Item picker shown in single-color levels and hidden in two-color levels.
	/// </summary>
	public IngameItemRoot ingameItemRoot;
	public GameObject ingameItemRootBack;

	/// <summary>
	/// Color dropdown shown in two-color levels, holding one option per level color.
	/// </summary>
	public IngameLineSelectRoot ingameLineSelectRoot;
	public GameObject ingameLineSelectRootBack;//tutorial


	Coroutine coLoadLevel = null;
	/// <summary>
	/// Parent of the hint pointer. HintPointer fetches the pointer under this transform, and
	/// showing or hiding a hint toggles both objects.
	/// </summary>
	public GameObject objHintParent;

	/// <summary>
	/// Draws the two hint lines from each source dot to the destination. LeaveLevel resets it and
	/// HideHint hides it.
	/// </summary>
	public HintShadow hintShadow;//추가 해설 오브젝트야


	public GameObject objPlaySceneTutorialParent;//튜토리얼 ose2 와 ose3에에서 자막,화살표 가이드 표시

	public RectTransform rtfmBackground;
	public GameObject objTopBoard;
	public Transform tfmClearEffectParent;
	/// <summary>
	/// Fade of the clear backdrop. It is killed before each new fade so that fade-in and fade-out
	/// never run at once.
	/// </summary>
	private Tweener __clearTween = null;
	public Image sprClearEffectBackground;
	public RectTransform rtfmBoardBackground;
	public TMPro.TextMeshProUGUI lblLevelText;

	/// <summary>
	/// One of PlaySceneGameMode PACKAGE, EVENT or DAILY, parsed from the enter parameters. It
	/// selects the level lookup, the back navigation, the exit popup target and the clear flow.
	/// </summary>
	[System.NonSerialized]
	public int gameMode;
	protected Data.Level _currentLevel;
	/// <summary>
	/// Package of the current level. Stage names, logs and level lookups all read it, and it
	/// changes when the clear flow moves on to another package.
	/// </summary>
	protected string _currentPackageName = "Test";
	private bool __isInitializedBackground;
	/// <summary>
	/// One-based number of the last started level, sent with the clear event. It stays null until a
	/// level starts, and EndAFEvent sends nothing while it is null.
	/// </summary>
	private int? __lastPlayLevelNumber;

	public const string TUTORIAL_OBJECT_PREFIX = "[Tutorial]";
	private GameObject __objBackground1;

	/// <summary>
	/// Line-shine effects and their tweens, created by BuildNextDots. ClearSequences abandons the
	/// effects, completes the tweens, then empties all three lists.
	/// </summary>
	private List<LineShineEffect> __effectList = new List<LineShineEffect>();
	private List<Sequence> __sequenceList = new List<Sequence>();
	private List<Tweener> __tweenList = new List<Tweener>();

	Animator __hintAnimator;
	/// <summary>
	/// Fetched from the hint pointer on first access and cached afterwards.
	/// </summary>
	public Animator HintAnimator
	{
		get
		{
			if (__hintAnimator == null)
			{
				__hintAnimator = HintPointer.GetComponent<Animator>();
			}

			return __hintAnimator;
		}
	}

	TrailRenderer __trailRenderer;
	/// <summary>
	/// Taken from the pointer's children on first access and cached afterwards. CoShowHint toggles
	/// it so the trail appears only while the pointer moves.
	/// </summary>
	public TrailRenderer HintTrailRenderer
	{
		get
		{
			if (__trailRenderer == null)
			{
				__trailRenderer = HintPointer.GetComponentInChildren<TrailRenderer>();
			}

			return __trailRenderer;
		}
	}


	/// <summary>
	/// Editor-only shortcut: pressing H shows a hint without spending a wallet item. It widens the
	/// hint window the same way HandleOnClickHintButton does.
	/// </summary>
	private void Update()
	{
		// Editor에서 테스트 용으로 2번에 걸친 힌트 기능~

		if (DefineHelper.IsEditor && Input.GetKeyDown(KeyCode.H))
		{
			
			int currentHintDataIndex =  PreCalculateHintDataIndex();
			// Example: with the solver at step 3 and a SHOW_HINT_NUMBER of 2, the window becomes
			// at least 4. Max keeps any wider window already granted.
			lastHintIndexPossibleToShow = Mathf.Max(lastHintIndexPossibleToShow, currentHintDataIndex + Constants.PlayScene.SHOW_HINT_NUMBER - 1);
			// The clamp keeps the window inside hintDataList, so later lookups by index stay in
			// range.
			lastHintIndexPossibleToShow = Mathf.Clamp(lastHintIndexPossibleToShow, 0, puzzleCtrl.solution.hintDataList.Count - 1);
			ProcessUseHint(true);

		}
	}
	/// <summary>
	/// Tutorial sequences. CompleteAllTween dequeues and completes them before each tutorial step
	/// starts its own.
	/// </summary>
	private Queue<Sequence> __tweenQueue = new Queue<Sequence>();

	/// <summary>
	/// Dots of the last hint shown, reused by ShowHintAgain. They are overwritten each time a new
	/// hint is displayed.
	/// </summary>
	private Dot __lastShownHintDot1 = null;
	private Dot __lastShownHintDot2 = null;
	private Dot __lastShownHintDotDst = null;

	/// <summary>
	/// Resolved through the resource linker on every access, using objHintParent's transform.
	/// </summary>
	public GameObject HintPointer
	{
		get { return SingletonMonoBehaviour<UGUIResourceLinker>.Instance.GetHintPointer(objHintParent.transform); }
	}

	public GameObject PlaySceneTutorialPointer
	{
		get { return SingletonMonoBehaviour<UGUIResourceLinker>.Instance.GetPlaySceneHintPointer(objPlaySceneTutorialParent.transform); }
	}

	/// <summary>
	/// Packs mode, package and level into parameters. If the play scene is already current, it runs
	/// the leave, pre-enter and enter sequence on the existing instance instead of changing scenes,
	/// so the old level is left and logged before the new one loads.
	/// </summary>
	public static void MoveToPlayScene(int gameMode, string packageName, int levelIndex)
	{
		UGUIRoot.Parameter param = new UGUIRoot.Parameter()
								 .Set("gameMode", gameMode)
								 .Set("package", packageName)
								 .Set("level", levelIndex);

		if (UGUIViewController.currentHandler != null && UGUIViewController.currentHandler.ObjCached.name.Equals("PlayScene"))
		{
			PlaySceneHandler instance = SingletonMonoBehaviour<UGUIRoot>.Instance.GetPlayScene();
			instance.OnLeaveView();
			instance.OnPreEnterView(param);
			instance.OnEnterView(param);
		}
		else
		{
			ChangeTo("PlayScene", param);
		}
	}

	/// <summary>
	/// The order of the calls matters: the cursor receives the puzzle controller only after that
	/// controller is initialized. HideHint at the end starts the pointer hidden.
	/// </summary>
	void Initialize()
	{
		if (__isInitScene)
		{
			return;
		}

		__isInitScene = true;

		puzzleCtrl.Initialize(sceneMainCamera);
		puzzleCtrl.handleOnClear = this.HandleOnClearLevel;
		puzzleCtrl.handleOnStep = this.HandleOnStep;
		puzzleCtrl.cursor.Initialize(sceneMainCamera, sceneMainCanvas, puzzleCtrl);

		minimapCtrl.Initialize(sceneMainCamera);
		HideHint();
	}

	public override void DoDataExchange()
	{
	}

	/// <summary>
	/// Initialization happens here so that the controller callbacks exist before OnEnterView loads
	/// the level.
	/// </summary>
	public override void OnPreEnterView(UGUIRoot.Parameter enterParameter)
	{
		base.OnPreEnterView(enterParameter);
		Initialize();
	}

	/// <summary>
	/// Switches the music, resolves the level for the mode and loads it. PACKAGE and EVENT look the
	/// level up by package and index, and DAILY takes the daily puzzle's current level. Any other
	/// mode asserts and returns before loading or subscribing.
	/// </summary>
	public override void OnEnterView(UGUIRoot.Parameter enterParameter)
	{
		BMSoundHelper.StopBGMAll(true);
		BMSoundHelper.PlayBGM(Constants.Sound.GetPlaySceneBGMName(), 0, true, true);

		_currentPackageName = (string)enterParameter["package"];

		Data.Level level = null;

		// The value is read through ToString, so both a boxed int and a string parse.
		gameMode = int.Parse(enterParameter["gameMode"].ToString());
		switch (gameMode)
		{
			case PlaySceneGameMode.PACKAGE:
			case PlaySceneGameMode.EVENT:
				int levelIndex = int.Parse(enterParameter["level"].ToString());
				level = DataContainer<Data.Root>.Data.FindLevel(_currentPackageName, levelIndex);
				break;
			case PlaySceneGameMode.DAILY:
				level = DataCenter.dailyPuzzle.currentLevel;
				break;
			default:
				Debugger.Assert(false, "invalid game mode");
				return;
		}

		LoadLevel(level);
		// Stops a post-clear flow still running from an earlier level on this reused instance.
		StopCoroutine("CoPostProcessShowingClearedLevel");

		// OnLeaveView removes this subscription, so each enter needs a matching leave.
		PriveLio.Wallet.itemChangedCallback += HandleOnChangedWalletItem;
	}
	
	/// <summary>
	/// Refreshes the buttons when the wallet changes. A change to hints enables the hint button
	/// while at least one remains; other items only refresh the shared button state.
	/// </summary>
	private void HandleOnChangedWalletItem(PriveLio.InventoryItem item, int count)
	{
		if (item == null)
		{
			return;
		}

		switch (item.name)
		{
			case "hint":
				int hintCount = PriveLio.Wallet.GetItemCount("hint");
				isEnabledClickHint = hintCount > 0;
				UpdateHintButtonStatus(isEnabledClickHint);
				break;
		}

		CheckButtonStatus(PuzzleCtrl.ActionType.NORMAL);
	}

	/// <summary>
	/// Clears pooled line, dot and effect objects and stops listening to the wallet. It then leaves
	/// the level without a stage end event and restores the main music.
	/// </summary>
	public override void OnLeaveView()
	{
		LineObject.ClearAll(true);
		DotObject.ClearAll(true);
		LineShineEffect.ClearAll(true);

		PriveLio.Wallet.itemChangedCallback -= HandleOnChangedWalletItem;

		// Both flags false: only the quality log is sent, and no stage end event.
		LeaveLevel(false, false);
		BMSoundHelper.StopBGMAll(true);
		BMSoundHelper.PlayBGM(Constants.Sound.GetMainSceneBGMName(), 0, true, true);
	}

	/// <summary>
	/// Back-key handler. It does nothing while a popup is open or while the two-color tutorial step
	/// is anything but -1. Otherwise it shows an exit popup with a scene name chosen by mode and
	/// LeaveLevel as the confirm action.
	/// </summary>
	public override void OnEscape()
	{
		if (UGUIPopup.IsOpen())
		{
			return;
		}

		if (twoColorTutorialStep != -1)
		{
			return;
		}

		string reservedSceneName = string.Empty;

		switch (gameMode)
		{
			case PlaySceneGameMode.PACKAGE:
				reservedSceneName = "PlayScene";
				break;
			case PlaySceneGameMode.DAILY:
				reservedSceneName = "Daily";
				break;
			case PlaySceneGameMode.EVENT:
				reservedSceneName = "Event";
				break;
		}

		ExitPopupHandler.ShowExitPopup(reservedSceneName, _currentPackageName, delegate { LeaveLevel(); });
	}

	/// <summary>
	/// This and the next three toggles ignore a null reference, so scenes without the picker, the
	/// dropdown or their backdrops still work.
	/// </summary>
	public void ActiveItemRoot(bool active)
	{
		if (ingameItemRoot == null)
		{
			return;
		}

		ingameItemRoot.ObjCached.SetActiveOptimizely(active);
	}

	public void ActiveItemRootBack(bool active)
	{
		if (ingameItemRootBack == null)
		{
			return;
		}

		ingameItemRootBack.SetActiveOptimizely(active);
	}

	public void ActiveLineSelectRoot(bool active)
	{
		if (ingameLineSelectRoot == null)
		{
			return;
		}

		ingameLineSelectRoot.ObjCached.SetActiveOptimizely(active);
	}

	public void ActiveLineSelectRootBack(bool active)
	{
		if (ingameLineSelectRootBack == null)
		{
			return;
		}

		ingameLineSelectRootBack.SetActiveOptimizely(active);
	}

	/// <summary>
	/// Converts the inventory slot to a color index and optionally saves the slot. It then recolors
	/// every existing line object and finally sets the controller and cursor color so that new
	/// lines match.
	/// </summary>
	public virtual void SetLineColor(int inventoryIndex, bool updateInventory = true)
	{
		int colorIndex = Constants.LineColor.ConvertInventoryIndexToColorIndex(inventoryIndex);

		if (updateInventory)
		{
			DataCenter.inventory.SetLineFromInventory(inventoryIndex);
		}

		puzzleCtrl.board.allLineList.ForEach(delegate(Line line)
		{
			if (line != null && line.lineObject != null)
			{
				line.lineObject.SetItemInfo(colorIndex);
			}
		});

		puzzleCtrl.currentColorIndex = colorIndex;
		puzzleCtrl.cursor.colorIndex = colorIndex;
		puzzleCtrl.cursor.UpdateLineColor();
	}

	/// <summary>
	/// Applies the dot skin to both the normal and the fixed dot object of every board cell,
	/// skipping missing objects, then updates the dot cursor.
	/// </summary>
	public virtual void SetDotColor(int color, bool updateInventory = true)
	{
		if (updateInventory)
		{
			DataCenter.inventory.SetDotFromInventory(color);
		}
		puzzleCtrl.board.dotArray.ForEach2D<Dot>(delegate(Dot dot)
		{
			if (dot.dotObject != null)
			{
				dot.dotObject.SetItemInfo(color);
			}

			if (dot.fixedDotObject != null)
			{
				dot.fixedDotObject.SetItemInfo(color);
			}
		});

		puzzleCtrl.cursor.UpdateDotCursor(color);
	}

	/// <summary>
	/// The inventory is saved even when the color is unchanged; only the sprite swap is skipped.
	/// The color indexes sprBoardSkinResourceArray directly, so it must be within that array.
	/// </summary>
	public virtual void SetBoardColor(int color, bool updateInventory = true)
	{
		if (updateInventory)
		{
			DataCenter.inventory.SetBoardFromInventory(color);
		}

		if (__prevColor != color)
		{
			__prevColor = color;
			sprBoardSkin.sprite = sprBoardSkinResourceArray[color];
		}
	}

	/// <summary>
	/// Two-color levels force the default board and dot skins, list each level color in the
	/// dropdown, select the first, and may start the tutorial. Other levels show the item picker
	/// and apply the saved board, dot and line choices.
	/// </summary>
	private void ConfigureColor()
	{
		if (puzzleCtrl.board.loadedLevel.IsTwoColor())
		{
			// Passing false leaves the player's saved inventory choices untouched.
			SetBoardColor(Constants.BoardColor.DEFAULT, false);
			SetDotColor(Constants.DotColor.DEFAULT, false);

			List<int> colorIndexList = puzzleCtrl.board.loadedLevel.GetColorIndexList();
			if (ingameLineSelectRoot != null)
			{
				ActiveLineSelectRoot(true);
				ActiveLineSelectRootBack(false);
				ActiveItemRoot(false);
				ActiveItemRootBack(false);
				ingameLineSelectRoot.ClearOption();
				realDropdownIndex.Clear();

				// Option i maps to colorIndexList[i]. For example, colors {3, 5} give
				// realDropdownIndex [3, 5], and option 0 selects color 3.
				for (int i = 0; i < colorIndexList.Count; i++)
				{
					Debugger.Assert(i < Constants.LineColor.COLOR_NAME_ARRAY.Length, "invalid color index!!");
					realDropdownIndex.Add(colorIndexList[i]);
					ingameLineSelectRoot.AddOption(colorIndexList[i], i);
				}

				ingameLineSelectRoot.Value = 0;
				int ingameLineSelectOptionValue = realDropdownIndex[0];
				HandleOnChangedColorInTwoColorMode(ingameLineSelectOptionValue);
			}
			// Step1 runs only when BeginTwoColorTutorial has just set the step to 0.
			if (TutorialManager.BeginTwoColorTutorial() == true)
			{
				BeginTwoColorTutorial();
				TwoColorTutorialStep1();
			}
		}
		else
		{
			if (ingameLineSelectRoot != null)
			{
				ActiveLineSelectRoot(false);
				ActiveLineSelectRootBack(false);
				ActiveItemRoot(true);
				ActiveItemRootBack(false);

				ingameItemRoot.SetAllItem();
				ingameItemRoot.UpdateAllItem();
			}

			SetBoardColor(DataCenter.inventory.GetBoardFromInventoryInSingleColorMode());
			SetDotColor(DataCenter.inventory.GetDotFromInventoryInSingleColorMode());

			int lineColor = DataCenter.inventory.GetLineFromInventoryInSingleColorMode();
			SetLineColor(lineColor);

			// Saved line slot 0 means a rotating color. randomColorIndex is applied, the inventory
			// steps to its next slot, and the static counter advances, so each such load gets the
			// next color.
			if (lineColor == 0)
			{
				DataCenter.inventory.StepLineToNext();
				realDropdownIndex.Clear();
				realDropdownIndex.Add(randomColorIndex);
				puzzleCtrl.currentColorIndex = randomColorIndex;
				puzzleCtrl.cursor.colorIndex = randomColorIndex;
				puzzleCtrl.cursor.UpdateLineColor();
				randomColorIndex += 1;
				// After RANDOM_COLOR_MAX has been used once, the next load restarts at
				// RANDOM_COLOR_MIN.
				if (randomColorIndex > Constants.LineColor.RANDOM_COLOR_MAX)
				{
					randomColorIndex = Constants.LineColor.RANDOM_COLOR_MIN;
				}
			}

			else
			{
				// A nonzero slot is used directly as the controller and cursor color index,
				// without ConvertInventoryIndexToColorIndex.
				int actualLineColor = lineColor;
				realDropdownIndex.Clear();
				realDropdownIndex.Add(actualLineColor);
				puzzleCtrl.currentColorIndex = actualLineColor;
				puzzleCtrl.cursor.colorIndex = actualLineColor;
				puzzleCtrl.cursor.UpdateLineColor();
			}
		}
	}

	/// <summary>
	/// Loads a level into the puzzle and minimap under an input lock. With refresh true (a replay
	/// of the same level), the counters, clear timer and stage start event are kept and the
	/// post-load step animates. The hint window is always reset here; HandleOnClickReplayButton
	/// restores it afterwards.
	/// </summary>
	public void LoadLevel(Data.Level level, bool refresh = false)
	{
		_currentLevel = level;
		lastHintIndexPossibleToShow = -1;

		if (!refresh)
		{
			__moveCountForOneSession = 0;
			__moveCount = 0;
			__useHintCount = 0;
			__refreshCount = 0;
			__clearTime = Time.time;
		}

		// PostProcessOfLoadLevel releases this lock right away only when refresh is false. On the
		// animated path the lock is still held when this method returns.
		LockImpl(string.Empty);

		Debugger.Log("level is loaded : " + level.key + "(" + level.levelIndex + ")", "[DEBUG]");

		puzzleCtrl.LoadLevel(level, refresh);		// 퍼즐(선 그리기 가능)에 대한 처리
		minimapCtrl.LoadLevel(level, refresh);		// 미니맵
		// Colors are set after both loads because they recolor the board's new line and dot
		// objects.
		ConfigureColor();
		puzzleCtrl.cursor.UpdateLineColor();

		isEnabledClickHint = true;
		CheckButtonStatus(PuzzleCtrl.ActionType.NORMAL);

		// Forces a layout pass so that the dot screen positions cached in PostProcessOfLoadLevel
		// use final rect sizes.
		Canvas.ForceUpdateCanvases();

		PostProcessOfLoadLevel(refresh);
		currentLevelIndex = level.levelIndex;

		if (!refresh)
		{
			StartStageEvent(level);
		}

		SetLevelText(level);
		ResetZoom();
		HideHint();

		// In a listed package, an uncleared level is recorded as the next level to play.
		Data.Package bundle = DataContainer<Data.Root>.Data.FindPackage(_currentPackageName);

		if (bundle != null && bundle.listedOnPackageScene && !level.@record.isCleared)
		{
			DataCenter.nextPlayLevel.SetNextLevel(true, bundle, level);
		}
	}

	/// <summary>
	/// Sends the start event and a level start log. The log carries the stage name (package_number,
	/// one-based) and the level's position among all listed packages.
	/// </summary>
	void StartStageEvent(Data.Level level)
	{
		StartAFEvent(level);

		string stageName = MakeStageName(level);
		int totalLevelIndex = MakeTotalLevelIndex(level);

		LogManager.Log(new LevelStartLogCreator(stageName, _currentPackageName, _currentLevel.levelIndex, totalLevelIndex));

		if (DefineHelper.IsEditor)
		{
			Debugger.Log("[flow][stage:" + stageName + "], [start]", "[DEBUG]");
		}
	}

	/// <summary>
	/// state tells whether the level was cleared, and starCount defaults to -1. The clear time runs
	/// from __clearTime, so it spans any replays of the same level.
	/// </summary>
	protected void EndStageEvent(bool state, int starCount = -1)
	{
		EndAFEvent();

		string stageName = MakeStageName(_currentLevel);
		int totalLevelIndex = MakeTotalLevelIndex(_currentLevel);
		float clearTime = Time.time - __clearTime;

		LogManager.Log(new LevelEndLogCreator(
						stageName,
						_currentPackageName,
						_currentLevel.levelIndex,
						__useHintCount,
						__refreshCount,
						clearTime,
						__moveCount,
						state,
						starCount,
						totalLevelIndex));

		LogManager.Log(new ClearLevelDayByDayLogCreator());

		if (DefineHelper.IsEditor)
		{
			Debugger.Log("flow:" + string.Format("[stage:{0}], [clear:{1}], [usehint:{2}], [refreshcount:{3}], [cleartime:{4}], [movecount:{5}]", PriveLio.Profile.LastStageName, state ? "O" : "X", __useHintCount, __refreshCount, clearTime, __moveCount), "[DEBUG]");
		}
	}

	/// <summary>
	/// Stores the one-based number for EndAFEvent, which sends it together with the package name
	/// current at that time.
	/// </summary>
	void StartAFEvent(Data.Level level)
	{
		__lastPlayLevelNumber = level.levelIndex + 1;
		AFLogSender.SendStartEvent(_currentPackageName, level.levelIndex + 1);
	}

	void EndAFEvent()
	{
		if (!__lastPlayLevelNumber.HasValue)
		{
			return;
		}

		AFLogSender.SendClearEvent(_currentPackageName, __lastPlayLevelNumber.Value);
	}

	/// <summary>
	/// Daily levels show the daily puzzle name looked up by the difficulty in the package name.
	/// Other levels show "level" and the one-based index on two lines; for example, index 4 shows
	/// level and 5.
	/// </summary>
	protected virtual void SetLevelText(Data.Level level)
	{
		if (gameMode == PlaySceneGameMode.DAILY)
		{
			string stageNameForDailyPuzzle = GetStageNameIfDailyPuzzle();
			lblLevelText.text = stageNameForDailyPuzzle;
		}
		else
		{
			lblLevelText.text = string.Format("level\n{0}", level.levelIndex + 1);
		}
	}

	/// <summary>
	/// Counts levels across listed packages in array order until it reaches the current package's
	/// level with this levelIndex. Example: listed packages of 20 and 30 levels, current is the
	/// second, index 4, so 20 + 4 = 24. If nothing matches it returns 0, the same value as the very
	/// first level.
	/// </summary>
	int MakeTotalLevelIndex(Data.Level level)
	{
		int totalLevelIndex = 0;

		for (int i = 0; i < DataContainer<Data.Root>.Data.packageArray.Length; ++i)
		{
			Data.Package package = DataContainer<Data.Root>.Data.packageArray[i];

			if (!package.listedOnPackageScene)
			{
				continue;
			}

			for (int l = 0; l < package.levelArray.Length; ++l)
			{
				if (package.packageName.Equals(_currentPackageName) && package.levelArray[l].levelIndex == level.levelIndex)
				{
					return totalLevelIndex;
				}
				else
				{
					totalLevelIndex += 1;
				}
			}
		}

		return 0;
	}

	/// <summary>
	/// For example, package "Test" with index 0 gives "Test_1".
	/// </summary>
	string MakeStageName(Data.Level level)
	{
		return string.Format("{0}_{1}", _currentPackageName, level.levelIndex + 1);
	}

	/// <summary>
	/// The minimap never animates. Screen positions are cached after post-processing and the puzzle
	/// meter is measured from them; the lock is released here only when there is no animation.
	/// </summary>
	void PostProcessOfLoadLevel(bool animation = false)
	{
		puzzleCtrl.PostProcessOfLoadLevel(animation);
		minimapCtrl.PostProcessOfLoadLevel(false);

		puzzleCtrl.CachingDotScreenPos();
		minimapCtrl.CachingDotScreenPos();

		ReCalculatePuzzleMeter();

		if (!animation)
		{
			UnlockImpl();
			return;
		}
	}

	/// <summary>
	/// Stores the screen distance between dot cells [0,0] and [0,1] as the global PUZZLE_METER. If
	/// the board or the first dot object is missing, it returns early and the old value stays.
	/// </summary>
	void ReCalculatePuzzleMeter()
	{
		if (puzzleCtrl.board.dotArray == null || puzzleCtrl.board.dotArray[0, 0].dotObject == null)
		{
			return;
		}

		Vector3 dotA = puzzleCtrl.board.dotArray[0, 0].dotObject.cachedScreenSpacePos;
		Vector3 dotB = puzzleCtrl.board.dotArray[0, 1].dotObject.cachedScreenSpacePos;

		Constants.PlayScene.PUZZLE_METER = Vector2.Distance(dotA, dotB);
	}

	/// <summary>
	/// Sends the quality log, resets the session move count and hint window, clears the hint shadow
	/// and tears down both controllers. The stage end event is sent only when sendStageEvent is
	/// true: a clear passes the move count as starCount, anything else passes -1.
	/// </summary>
	public virtual void LeaveLevel(bool isClear = false, bool sendStageEvent = true)
	{
		LevelQualityLog.SendLeveQualityLog(isClear, _currentPackageName, _currentLevel.levelIndex, __moveCountForOneSession, __refreshCount);

		__moveCountForOneSession = 0;
		lastHintIndexPossibleToShow = -1;

		hintShadow.Reset();

		puzzleCtrl.ProcessLeaveOrClear();
		minimapCtrl.ProcessLeaveOrClear();

		if (sendStageEvent)
		{
			EndStageEvent(isClear, isClear ? __moveCount : -1);
		}
	}

	/// <summary>
	/// Clears the cursor, then opens settings with the package, level and mode needed to come back
	/// to this level.
	/// </summary>
	public void HandleOnClickSettingButton()
	{
		puzzleCtrl.ClearCursor();

		Debugger.Log("HandleOnClickSettingButton", "[DEBUG]");
		UGUIPopup.ShowPopup("SettingPopup",
							new UGUIRoot.Parameter()
							.Set("isPlayScene", true)
							.Set("lastPlayPackageName", _currentPackageName)
							.Set("lastPlayLevelIndex", currentLevelIndex)
							.Set("playSceneGameMode", gameMode));
	}

	/// <summary>
	/// The hint is hidden first because the board changes. ColorChangeCallback keeps the two-color
	/// dropdown in step with the undone line's color.
	/// </summary>
	public void HandleOnClickUndoButton()
	{
		puzzleCtrl.ClearCursor();
		HideHint();
		puzzleCtrl.Undo(ColorChangeCallback);
	}

	/// <summary>
	/// Only for two-color levels: selects the dropdown option holding this color and applies it to
	/// the controller.
	/// </summary>
	void ColorChangeCallback(int colorIndex)
	{
		if (!puzzleCtrl.IsTwoColorLevel())
		{
			return;
		}

		//Real index of color code for 2 color play level
		//Since each color have realIndex = colorIndex+1, we only send color code rather than index code
		int optionIndex = ingameLineSelectRoot.IndexOf(colorIndex);
		ingameLineSelectRoot.Value = optionIndex;
		HandleOnChangedColorInTwoColorMode(colorIndex);
	}

	void HandleOnEarnHint()
	{
		CBUtility.Gain("hint", 1, "VideoButton");
	}

	void HandleOnEarnHintInEvent(int count)
	{
		CBUtility.Gain("hint", count, "EventVideoButton");
	}

	/// <summary>
	/// Counts a refresh and reloads the same level as a replay. It then restores the hint window
	/// saved before the reload, so hints already paid for stay usable. ProcessUseHint(false) shows
	/// the hint again if the fresh board's step falls inside that window.
	/// </summary>
	public void HandleOnClickReplayButton()
	{
		__refreshCount++;
		// Saved here because LeaveLevel and LoadLevel both reset the window to -1.
		int lastHintIndexTemp = lastHintIndexPossibleToShow;
		puzzleCtrl.ClearCursor();
		HideHint();
		Debugger.Log("HandleOnClickReplayButton", "[DEBUG]");
		LockImpl();
		LeaveLevel(false, false);

		Data.Level level = null;
		// Package and event levels are looked up by package and index; daily levels come from the
		// daily puzzle.
		if (gameMode == PlaySceneGameMode.PACKAGE || gameMode == PlaySceneGameMode.EVENT)
		{
			level = DataContainer<Data.Root>.Data.FindLevel(_currentPackageName, currentLevelIndex);
		}
		else
		{
			level = DataCenter.dailyPuzzle.currentLevel;
		}

		LoadLevel(level, true);

		BMSoundHelper.Play("13_refresh");

		CheckButtonStatus(PuzzleCtrl.ActionType.NORMAL);
		lastHintIndexPossibleToShow = lastHintIndexTemp;
		ProcessUseHint(false);
	}

	/// <summary>
	/// Unless cheats are on, an empty wallet opens the store and a failed spend stops here. A spent
	/// hint opens a window of SHOW_HINT_NUMBER steps from the solver's current step and shows the
	/// first step. The button stays disabled until the next move.
	/// </summary>
	public void HandleOnClickHintButton()
	{
		BMSoundHelper.Play("10_hint_use");
		bool isEnableCheat = PriveLio.Profile.IsEnableCheat;
		if (isEnableCheat == false)
		{
			if (PriveLio.Wallet.GetItemCount("hint") < 1)
			{
				UGUIPopup.ShowPopup("StorePopup");
				return;
			}
			else
			{
				// UseHint both spends and saves. If either fails, nothing is shown or counted.
				if (UseHint() == false)
				{
					return;
				}
			}
		}

		__useHintCount++;

		isEnabledClickHint = false;
		CheckButtonStatus(PuzzleCtrl.ActionType.NORMAL);

		int currentHintDataIndex = PreCalculateHintDataIndex();
		lastHintIndexPossibleToShow = Mathf.Max(lastHintIndexPossibleToShow, currentHintDataIndex + Constants.PlayScene.SHOW_HINT_NUMBER - 1);
		lastHintIndexPossibleToShow = Mathf.Clamp(lastHintIndexPossibleToShow, 0, puzzleCtrl.solution.hintDataList.Count - 1);
		ProcessUseHint(true);
	}

	/// <summary>
	/// Returns the puzzle and minimap to scale one, passing a duration of -1, and shows the zoom-in
	/// button.
	/// </summary>
	protected virtual void ResetZoom()
	{
		__zoomIn = false;
		btnZoomIn.gameObject.SetActiveOptimizely(true);
		btnZoomOut.gameObject.SetActiveOptimizely(false);
		ScalePuzzleTo(false, Vector3.one, -1f);
		ScaleMiniPuzzleTo(Vector3.one, -1.0f);
	}

	/// <summary>
	/// The scale is 1.5 capped by how many times the board fits the screen width. For example, a
	/// screen 10 wide and a board 8 wide give a cap of 1.25, so the scale is 1.25; a cap of 2
	/// leaves the scale at 1.5.
	/// </summary>
	public void HandleOnClickZoomInButton()
	{
		CBUtility.ClickButton("PlayScene.ZoomIn");
		__zoomIn = true;
		btnZoomIn.gameObject.SetActiveOptimizely(false);
		btnZoomOut.gameObject.SetActiveOptimizely(true);

		Vector3[] boardCornerArray = new Vector3[4];
		rtfmBoardBackground.GetWorldCorners(boardCornerArray);
		float boardLength = Mathf.Abs(boardCornerArray[2].x - boardCornerArray[0].x);

		Vector3[] screenCornerArray = UGUIRoot.Instance.GetScreenWorldCornerCameraSpace();
		float screenLength = Mathf.Abs(screenCornerArray[2].x - screenCornerArray[0].x);

		float max = screenLength / boardLength;
		float scale = Mathf.Clamp(1.5f, 1f, max);

		ScalePuzzleTo(true, new Vector3(scale, scale, 1.0f), 0.3f);
		// The minimap pivot shrinks by the inverse scale, so 1.25 gives 0.8.
		ScaleMiniPuzzleTo(new Vector3(1f / scale, 1f / scale, 1.0f), 0.3f);
	}

	public void HandleOnClickZoomOutButton()
	{
		CBUtility.ClickButton("PlayScene.ZoomOut");
		__zoomIn = false;
		btnZoomIn.gameObject.SetActiveOptimizely(true);
		btnZoomOut.gameObject.SetActiveOptimizely(false);

		ScalePuzzleTo(false, Vector3.one, 0.3f);
		ScaleMiniPuzzleTo(Vector3.one, 0.3f);
	}

	/// <summary>
	/// Returns the solver's next hint step for the current board, or 0 when the board can no longer
	/// be cleared. In that case the window starts at step 0.
	/// </summary>
	private int PreCalculateHintDataIndex()
	{
		int hintDataIndex = -1;
		bool enableSolution = false;

		enableSolution = puzzleCtrl.solution.Simulation(puzzleCtrl.board, out hintDataIndex); //HintData index is returned.
		if (enableSolution == false)
		{
			return 0;
		}

		return hintDataIndex;
	}
	/// <summary>
	/// Shows the hint for the current board when its step is inside the window, and returns false
	/// when the step is outside it. If the board can no longer reach the solution, a false argument
	/// returns false. A true argument undoes to a solvable state, shows the hint there and returns
	/// true.
	/// </summary>
	public bool ProcessUseHint(bool undoIfIsImpossibleToClear = true)
	{
		puzzleCtrl.ClearCursor();
		HideHint();

		int hintDataIndex = -1;
		bool enableSolution = false;

		enableSolution = puzzleCtrl.solution.Simulation(puzzleCtrl.board, out hintDataIndex); //HintData index is returned.
		if (enableSolution == false)
		{
			// Hint를 사용하려한 상황인데 클리어가 되지 않는 경우에는 Hint를 엄청나게 사용했을 가능성이 있으니 중립적인 장치를 둡니다.
			if (undoIfIsImpossibleToClear == false)
			{
				return false;
			}

			ProcessUndoAndShowHint();
			return true;
		}
		else
		{
			// possible to clear indicates that hint can be shown properly.
			if (IsPossibleToShowHint(hintDataIndex) == false)
			{
				return false;
			}

			// Hint dot indexes are row-major: x = index % width and y = index / width. For
			// example, width 5 and index 12 give cell (2, 2).
			int boardWidth = puzzleCtrl.board.width;
			HintData hintData = puzzleCtrl.solution.hintDataList[hintDataIndex];

			__lastShownHintDot1 = puzzleCtrl.board[hintData.srcDotIndex1 % boardWidth, hintData.srcDotIndex1 / boardWidth];
			__lastShownHintDot2 = puzzleCtrl.board[hintData.srcDotIndex2 % boardWidth, hintData.srcDotIndex2 / boardWidth];
			__lastShownHintDotDst = puzzleCtrl.board[hintData.dstDotIndex % boardWidth, hintData.dstDotIndex / boardWidth];

			ShowHint(__lastShownHintDot1, __lastShownHintDot2, __lastShownHintDotDst);
			// In two-color levels, the dropdown switches to the color the hinted line needs.
			ChangeColorByHint(hintData.color);
		}

		return true;
	}

	/// <summary>
	/// Does nothing unless a two-color level is loaded and the hinted color differs from the
	/// current one.
	/// </summary>
	private void ChangeColorByHint(int color)
	{
		if (puzzleCtrl.board.loadedLevel == null)
		{
			return;
		}

		if (puzzleCtrl.board.loadedLevel.IsTwoColor() == false)
		{
			return;
		}

		if (puzzleCtrl.currentColorIndex == color)
		{
			return;
		}
		//Real index of color code for 2 color play level
		int optionIndex = ingameLineSelectRoot.IndexOf(color);
		ingameLineSelectRoot.Value = optionIndex;
		HandleOnChangedColorInTwoColorMode(color);
	}

	/// <summary>
	/// A step can be shown only when it lies in 0..lastHintIndexPossibleToShow. With the window at
	/// -1, nothing is shown.
	/// </summary>
	private bool IsPossibleToShowHint(int currentHintDataIndex)
	{
		if (currentHintDataIndex < 0)
		{
			return false;
		}

		if (currentHintDataIndex > lastHintIndexPossibleToShow)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Undo everything and shows the hint of the optimal solution if possible.
	/// </summary>
	void ProcessUndoAndShowHint()
	{
		// Input stays locked while the undo runs. The completion callback refreshes the buttons.
		LockImpl();

		System.Action handleOnComplete = delegate
		{
			CheckButtonStatus(PuzzleCtrl.ActionType.NORMAL);
		};
		// The window is widened from the step reached after undoing, since the earlier window was
		// computed while the board was unsolvable.
		System.Action<int> handleShowHint = delegate(int hintDataIndex)
		{
			int possibleToShowHintDataIndex = hintDataIndex;

			lastHintIndexPossibleToShow = Mathf.Max(lastHintIndexPossibleToShow, possibleToShowHintDataIndex + Constants.PlayScene.SHOW_HINT_NUMBER - 1);
			lastHintIndexPossibleToShow = Mathf.Clamp(lastHintIndexPossibleToShow, 0, puzzleCtrl.solution.hintDataList.Count - 1);
			if (IsPossibleToShowHint(hintDataIndex) == false)
			{
				return;
			}

			int boardWidth = puzzleCtrl.board.width;
			HintData hintData = puzzleCtrl.solution.hintDataList[hintDataIndex];

			__lastShownHintDot1 = puzzleCtrl.board[hintData.srcDotIndex1 % boardWidth, hintData.srcDotIndex1 / boardWidth];
			__lastShownHintDot2 = puzzleCtrl.board[hintData.srcDotIndex2 % boardWidth, hintData.srcDotIndex2 / boardWidth];
			__lastShownHintDotDst = puzzleCtrl.board[hintData.dstDotIndex % boardWidth, hintData.dstDotIndex / boardWidth];

			ShowHint(__lastShownHintDot1, __lastShownHintDot2, __lastShownHintDotDst);
			ChangeColorByHint(hintData.color);
		};

		puzzleCtrl.UndoWithoutAnimation(handleOnComplete, handleShowHint);
	}

    /// <summary>
    /// Replays the last hint. ShowHint ignores the call if any stored dot is null or has lost its
    /// object.
    /// </summary>
    public void ShowHintAgain()
    {
        ShowHint(__lastShownHintDot1, __lastShownHintDot2, __lastShownHintDotDst);

    }

    /// <summary>
    /// The pointer starts at the midpoint of the two source dots and moves to the destination; for
    /// example, sources at x 0 and 2 start at x 1. The shadow draws both source-to-destination
    /// lines, and any running pointer loop is restarted.
    /// </summary>
    public void ShowHint(Dot dot1, Dot dot2, Dot dotDst)
	{
		if (dot1 == null || dot1.dotObject == null)
		{
			return;
		}

		if (dot2 == null || dot2.dotObject == null)
		{
			return;
		}

		if (dotDst == null || dotDst.dotObject == null)
		{
			return;
		}

		Vector3 src3D = dot1.dotObject.TfmCached.position + dot2.dotObject.TfmCached.position;
		src3D *= 0.5f;
		Vector3 dst3D = dotDst.dotObject.TfmCached.position;

		var param = new UGUIRoot.Parameter() { paramMap = new Dictionary<string, object> {
													{ "dst", dst3D },
													{ "src", src3D } } };

		hintShadow.Show(new Line(0, dot1, dotDst, puzzleCtrl.board), new Line(0, dot2, dotDst, puzzleCtrl.board), dotDst, puzzleCtrl);
		// String-based StopCoroutine stops only coroutines started by name, which is why the start
		// below also uses the name.
		StopCoroutine("CoShowHint");
		StartCoroutine("CoShowHint", param);
	}

	/// <summary>
	/// Loops until stopped. Each cycle resets the pointer to src, plays the animation and tweens to
	/// dst over one second with the trail on, then waits half a second with the trail off.
	/// </summary>
	IEnumerator CoShowHint(UGUIRoot.Parameter parameter)
	{
		var dst = (Vector3)parameter["dst"];
		var src = (Vector3)parameter["src"];

		// Old tweens are completed first so none of them moves the pointer after it is
		// repositioned.
		while (tweenerQueue.Count > 0)
		{
			Tweener t = tweenerQueue.Dequeue();
			t.Complete();
		}
		objHintParent.SetActiveOptimizely(true);
		HintPointer.SetActiveOptimizely(true);
        Transform tfmTarget = HintPointer.transform;
        tfmTarget.position = src;

        yield return null; // 강제로 다음 프레임을 기다려줌. 강제로 tween을 돌리면 현위치를 기준으로 애니메이션이 일어나기 때문에.

		// 메인 루틴
		var duration = 1f;
		while (true)
		{
			HintTrailRenderer.enabled = true;

			HintAnimator.Play("play", 0, 0f);

			tfmTarget.position = src;

            // Each cycle's tween is queued so that the next restart can complete it.
            tweenerQueue.Enqueue(HOTween.To(tfmTarget, duration, new TweenParms().Prop("position", dst)));
			yield return new WaitForSeconds(duration);

			HintTrailRenderer.enabled = false;
			yield return new WaitForSeconds(0.5f);
		}
	}

	/// <summary>
	/// Short-circuits, so Save runs only after Use succeeds. The result is true only when both
	/// succeed.
	/// </summary>
	private bool UseHint()
	{
		return PriveLio.Wallet.Use("hint", 1) && PriveLio.Wallet.Save();
	}

	/// <summary>
	/// Besides hiding the objects, stops the pointer loop and hides the shadow lines.
	/// </summary>
	public virtual void HideHint()
	{
		objHintParent.SetActiveOptimizely(false);
		HintPointer.SetActiveOptimizely(false);
		StopCoroutine("CoShowHint");
		hintShadow.Hide();
	}

	/// <summary>
	/// Leaves with a stage end event, then navigates by mode. Package levels go back to their level
	/// list and daily levels to main with the daily popup; event mode does no navigation here.
	/// </summary>
	public void HandleOnClickBackButton()
	{
		puzzleCtrl.ClearCursor();
		LeaveLevel();
		if (gameMode == PlaySceneGameMode.PACKAGE)
		{
			LevelSceneHandler.MoveToLevelScene(_currentPackageName);
		}
		else if (gameMode == PlaySceneGameMode.EVENT)
		{
			//Nothing to do
		}
		else
		{
			MainSceneHandler.MoveToMainSceneWithDailyPuzzlePopup();
		}
	}

	/// <summary>
	/// Called by the puzzle controller after each action, and only NORMAL actions count as moves.
	/// The hint button is re-enabled unless the hint for the new board is shown at once because its
	/// step is still inside the window. Only NORMAL actions may then start the bounce.
	/// </summary>
	public void HandleOnStep(PuzzleCtrl.ActionType actionType)
	{
        if (actionType == PuzzleCtrl.ActionType.NORMAL)
		{
			__moveCount += 1;
			__moveCountForOneSession += 1;
		}

		HideHint();
		isEnabledClickHint = true;

		// With false, an unsolvable board makes this return false instead of undoing, so a wrong
		// move never triggers an automatic undo.
		if (ProcessUseHint(false))
		{ 
		 	isEnabledClickHint = false;
		}
		
		CheckButtonStatus(actionType);

		if (actionType == PuzzleCtrl.ActionType.NORMAL)
		{
            // 판을 채운 경우에만 HintTongTon을 시도함. 자동으로 지우는 경우에는 발동되어서는 안됨.
            HintTongTong();
        }
	}

	/// <summary>
	/// Undo and replay are enabled only while the command stack holds entries. The star total and
	/// the hint button are refreshed at the same time.
	/// </summary>
	public virtual void CheckButtonStatus(PuzzleCtrl.ActionType actionType)
	{

		btnUndo.ChangeInteractableTo(puzzleCtrl.commandStack.Count > 0);
		btnReplay.ChangeInteractableTo(puzzleCtrl.commandStack.Count > 0);
		lblStarCount.text = DataCenter.star.GetTotalStarCount().ToString();
		UpdateHintButtonStatus(isEnabledClickHint);
	}

	/// <summary>
	/// Cheat mode forces the button on. The label shows the hint count, or "+" when it is below
	/// one.
	/// </summary>
	public virtual void UpdateHintButtonStatus(bool enableHintButton)
	{
		bool isEnableCheat = PriveLio.Profile.IsEnableCheat;
		if (isEnableCheat == true)
		{
			enableHintButton = true;
		}

		int itemCount = PriveLio.Wallet.GetItemCount("hint");
		lblHintCount.text = itemCount < 1 ? "+" : itemCount.ToString();
		btnHint.ChangeInteractableTo(enableHintButton);
	}

	/// <summary>
	/// Strips "Daily" from the package name and parses the rest as the difficulty that indexes
	/// dailyPuzzle; for example, "Daily2" gives index 2. A name that does not parse returns an
	/// empty string.
	/// </summary>
	private string GetStageNameIfDailyPuzzle()
	{
		int difficulty = 0;

		string removedPackageName = _currentPackageName.Replace("Daily", string.Empty);

		if (int.TryParse(removedPackageName, out difficulty) == false)
		{
			// invalid case
			return string.Empty;
		}

		return DataContainer<Data.Root>.Data.dailyPuzzle[difficulty].dailyPuzzleName;
	}

	/// <summary>
	/// Parses the package name the same way, returning -1 for a name that does not parse.
	/// </summary>
	private int GetDifficultyIfDailyPuzzle()
	{
		int difficulty = 0;
		string removedPackageName = _currentPackageName.Replace("Daily", string.Empty);

		if (int.TryParse(removedPackageName, out difficulty) == false)
		{
			// invalid case
			return -1;
		}

		return difficulty;
	}

	/// <summary>
	/// Daily and event clears go straight to the clear effect, and their saving happens in
	/// CoPostProcessShowingClearedLevel. Package clears save the level, unlock and record the next
	/// level, grant a one-time gift hint and update unlocks, achievements and leaderboards. They
	/// sync remotely when connected, then start the effect.
	/// </summary>
	public virtual void HandleOnClearLevel()
	{
		StopHintTongTong();
		puzzleCtrl.ClearCursor();

		if (gameMode == PlaySceneGameMode.DAILY || gameMode == PlaySceneGameMode.EVENT)
		{
			StopCoroutine("CoShowClearedEffect");
			StartCoroutine("CoShowClearedEffect");
			return;
		}

		_currentLevel.@record.isCleared = true;
		_currentLevel.SaveContext();
		CheckButtonStatus(PuzzleCtrl.ActionType.NORMAL);

		Data.Package package = DataContainer<Data.Root>.Data.FindPackage(_currentPackageName);
		// For example, a 20-level package cleared at index 19 has no next level.
		bool hasNextLevel = currentLevelIndex + 1 < package.levelArray.Length;
		if (hasNextLevel)
		{
			UnlockNextLevel(package, currentLevelIndex + 1);			// 다음 레벨을 해금시킨다.
			Data.Level nextlevel = package.levelArray[currentLevelIndex + 1];
			if (package.listedOnPackageScene && !nextlevel.@record.isCleared)
			{
				DataCenter.nextPlayLevel.SetNextLevel(true, package, nextlevel);
			}
		}

		__receivedGift = false;
		// isReceivedGift is saved before the grant, so each level gives its gift at most once.
		if (_currentLevel != null && _currentLevel.canBeReceivedGift && !_currentLevel.@record.isReceivedGift)
		{
			_currentLevel.@record.isReceivedGift = true;
			_currentLevel.SaveContext();
			CBUtility.Gain("hint", 1, "GiftLevel");
			__receivedGift = true;
		}

		DataCenter.roulette.Progress();

		DataCenter.achievementReporter.ReportAllAchievement();
		DataCenter.leaderboardReporter.ReportAllLeaderboard();
		DataCenter.levelUnlocker.UpdateLevelLockingStatus();
		DataCenter.packageUnlocker.UpdatePackageClearStatus();
		DataCenter.packageUnlocker.UpdatePackageLockingStatus();

		DataCenter.achievementReporter.ReportAllAchievement();
		DataCenter.leaderboardReporter.ReportAllLeaderboard();

		if (DataCenter.facebookAuthWithFirebase.Connected)
		{
			DataCenter.realtimeDB.SendDataToRemote(null);
		}

		StopCoroutine("CoShowClearedEffect");
		StartCoroutine("CoShowClearedEffect");
	}

	/// <summary>
	/// Shows the hint popup and yields each frame until no popup is open.
	/// </summary>
	IEnumerator CoReceiveHint()
	{
		UGUIPopup.ShowPopup("HintPopup");

		while (UGUIPopup.IsOpen())
		{
			yield return null;
		}
	}

	/// <summary>
	/// Runs after the clear effect, under a lock, and hands control to popups. Daily grants a hint,
	/// clears the stage, then offers more play or returns to main. Event saves the clear and grants
	/// hints. Package shows the gift popup if one was earned, then the package or level clear
	/// popup.
	/// </summary>
	IEnumerator CoPostProcessShowingClearedLevel()
	{
		LockImpl();
		if (gameMode == PlaySceneGameMode.DAILY)
		{
			StopCoroutine("CoShowClearedEffect");
			CBUtility.Gain("hint", 1, "DailyPuzzle");

            // Captured before ClearStage and passed to the clear popup.
            int difficulty = DataCenter.dailyPuzzle.lastSelectedDifficulty;
			DataCenter.dailyPuzzle.ClearStage();

			HandleOnCloseClearPopup(null);
			DailyPuzzleClearPopupHandler.OpenDailyClearPopup(difficulty,
			delegate (UGUIRoot.Parameter param) 
			{
				// A status of 1 leads to the play-more popup, where OK reloads the daily level and
				// cancel returns to main. Other values go straight to main.
				if (DataCenter.dailyPuzzle.currentLevelClearStatus == 1)
				{
					DailyPuzzlePlayMorePopupHandler.OpenDailyPuzzlePlayMorePopup(delegate(UGUIRoot.Parameter dailyPuzzleParam)
					{
						LeaveLevel(true);
                        bool replay = (bool)dailyPuzzleParam["bool"];//Touch OK, Cancel button

						if (replay == false)
						{
							puzzleCtrl.ClearCursor();
							MainSceneHandler.MoveToMainSceneWithDailyPuzzlePopup();
						}
						else
						{
							LoadLevel(DataCenter.dailyPuzzle.currentLevel);
						}
					});
				}
				else
				{
					puzzleCtrl.ClearCursor();
					LeaveLevel(true);
					MainSceneHandler.MoveToMainSceneWithDailyPuzzlePopup();
				}
			});
		}
		else if (gameMode == PlaySceneGameMode.EVENT)
		{
			StopCoroutine("CoShowClearedEffect");

			_currentLevel.@record.isCleared = true;
			_currentLevel.SaveContext();

			// For example, a 6x6 level grants 2 hints and a 5x8 level grants 1.
			int hintCount = (_currentLevel.width > 5 && _currentLevel.height > 5) ? 2 : 1;
			
			HandleOnEarnHintInEvent(hintCount);

			HandleOnCloseClearPopup(null);
			System.Action handleOnClickOk = delegate
				{
					// The popup's hint count is recomputed from the loaded board's size with the
					// same rule.
					UGUIPopup.ShowPopup("ChristmasEventClearPopup", new UGUIRoot.Parameter().Set("hintCount", (puzzleCtrl.board.width > 5 && puzzleCtrl.board.height > 5) ? 2 : 1),
					delegate 
					{
					    LeaveLevel(true);
					});
				};
			handleOnClickOk.Invoke();
		}
		else
		{
			if (__receivedGift)
			{
                yield return StartCoroutine("CoReceiveHint");
			}

            Data.Package pack = DataContainer<Data.Root>.Data.FindPackage(_currentPackageName);

            // On the package's last level, the confirm button runs ProcessPackageEnding instead of
            // loading a next level.
            if (currentLevelIndex + 1 >= pack.levelArray.Length)
			{
				System.Action handleOnClickConfirmClearPopup = delegate()
				{
					ProcessPackageEnding(pack);
				};

				UGUIPopup.ShowPopup("ClearPopup", new UGUIRoot.Parameter()
														{
															paramMap = new Dictionary<string, object>()
															{
																{ "replay", null },
																{ "next", handleOnClickConfirmClearPopup },
																{ "levelIndex", 0 },
																{ "packageName", _currentPackageName },
																{ "style", ClearPopupHandler.Style.PACKAGE },
															}
														}, HandleOnCloseClearPopup);
			}
			else
			{
				// Captured before currentLevelIndex is incremented below, so replay reloads the
				// level just cleared.
				int replayLevelIndex = currentLevelIndex;
				System.Action handleOnClickReplay = delegate
				{
					LeaveLevel(true);
					LoadLevel(DataContainer<Data.Root>.Data.FindLevel(_currentPackageName, replayLevelIndex));
				};

				System.Action handleOnClickNext = delegate
				{
					DataCenter.levelUnlocker.UpdateLevelLockingStatus();
					DataCenter.packageUnlocker.UpdatePackageLockingStatus();
					DataCenter.packageUnlocker.UpdatePackageClearStatus();

					BMSoundHelper.Play("11_nextlevel");

					// currentLevelIndex was advanced before the popup opened, so this loads the
					// following level.
					Data.Level levelToLoad = DataContainer<Data.Root>.Data.FindLevel(_currentPackageName, currentLevelIndex);

					Data.Package unlockedPackageToPlay = null;
					if (UnlockedPackagePlayPopupHandler.IsExistNewPackage(out unlockedPackageToPlay))
					{
						UnlockedPackagePlayPopupHandler.ShowUnlockedPackagePlayPopup(unlockedPackageToPlay, delegate(bool confirm) 
						{
							if (confirm)
							{
								PackageSceneHandler.LastSelectedPage = unlockedPackageToPlay.page;
								Data.Level firstLevelInNextPackage = unlockedPackageToPlay.levelArray[0];
								LeaveLevel(true);
								// The package name changes only after LeaveLevel, so the leave
								// logs still name the finished package.
								_currentPackageName = unlockedPackageToPlay.packageName;
								LoadLevel(firstLevelInNextPackage);
							}
							else
							{
								LeaveLevel(true);
								LoadLevel(levelToLoad);
							}
						});
					}
					else
					{
						// 지금 클리어한 레벨에서 다음 레벨을 하는 것이며 '→' 버튼을 누른 걸 의미함. 즉 Replay는 불가능하며 무조건 첫 클리어인 경우만이 가능함.
						LeaveLevel(true);
						LoadLevel(levelToLoad);
					}
				};

				System.Action handleOnClickHome = delegate
				{
					LeaveLevel(true);
				};

				// Advanced before the popup, so the popup receives the next level's index and
				// handleOnClickNext reads the advanced value.
				currentLevelIndex += 1;
				UGUIPopup.ShowPopup("ClearPopup", new UGUIRoot.Parameter()
														{
															paramMap = new Dictionary<string, object>()
															{
																{ "replay", handleOnClickReplay },
																{ "next", handleOnClickNext },
																{ "home", handleOnClickHome },
																{ "levelIndex", currentLevelIndex },
																{ "packageName", _currentPackageName },
																{ "style", ClearPopupHandler.Style.LEVEL }
															}
														}, HandleOnCloseClearPopup);
			}
		}
	}

	/// <summary>
	/// Decides where to go after a package's last level, checking in this order. All listed
	/// packages cleared goes to the package scene. If the current package is the last listed one,
	/// it goes to the page of the first listed, unlocked, uncleared package that is not the last
	/// one. A locked next package opens the unlock popup; no next package asserts and opens the
	/// package scene; a newly unlocked package is offered. Otherwise the next package's first
	/// uncleared level loads.
	/// </summary>
	void ProcessPackageEnding(Data.Package pack)
	{
		int currentPackageIndex = System.Array.FindIndex(DataContainer<Data.Root>.Data.packageArray, delegate(Data.Package package)
																						{
																							return package == pack;
																						});

		int lastPackageIndex = System.Array.FindLastIndex(DataContainer<Data.Root>.Data.packageArray, delegate(Data.Package package)
																							{
																								bool listedOnPackageScene = true;
																								return package.listedOnPackageScene == listedOnPackageScene;
																							});

		// A package not found in the array is treated as the last one.
		bool isLastPackage = currentPackageIndex < 0 || currentPackageIndex == lastPackageIndex;

		Data.Package nextPackage = null;
		Data.Package newPackage = null;

		bool isAllCleared = true;
		for (int i = 0; i < DataContainer<Data.Root>.Data.packageArray.Length; ++i)
		{
			Data.Package package = DataContainer<Data.Root>.Data.packageArray[i];
			if (!package.listedOnPackageScene)
			{
				continue;
			}

			if (!package.@record.isCleared)
			{
				isAllCleared = false;
				break;
			}
		}

		// Finds the first listed package after the current one in array order. With
		// currentPackageIndex at -1, the scan starts at 0.
		for (int i = currentPackageIndex + 1; i < DataContainer<Data.Root>.Data.packageArray.Length; ++i)
		{
			Data.Package package = DataContainer<Data.Root>.Data.packageArray[i];

			if (!package.listedOnPackageScene)
			{
				continue;
			}

			nextPackage = package;
			break;
		}

		if (isAllCleared)
		{
			LeaveLevel(true);
			PackageSceneHandler.MoveToPackageScene(PackageSceneHandler.LastSelectedPage);
		}
		else if (isLastPackage)
		{
			// Falls back to this package's own page when no other candidate is found.
			int pageToMove = pack.page;
			for (int i = 0; i < DataContainer<Data.Root>.Data.packageArray.Length; ++i)
			{
				Data.Package package = DataContainer<Data.Root>.Data.packageArray[i];

				if (i == lastPackageIndex)
				{
					continue;
				}

				if (!package.listedOnPackageScene)
				{
					continue;
				}

				if (package.@record.isLocked)
				{
					continue;
				}

				if (package.@record.isCleared)
				{
					continue;
				}

				pageToMove = package.page;
				break;
			}

			PackageSceneHandler.LastSelectedPage = pageToMove;
			LeaveLevel(true);
			PackageSceneHandler.MoveToPackageScene(PackageSceneHandler.LastSelectedPage);
		}
		else if (nextPackage != null && nextPackage.@record.isLocked)
		{
			UnlockPackagePopupHandler.OpenUnlockPackagePopup(nextPackage, null, delegate(bool confirm) 
			{
				PackageSceneHandler.LastSelectedPage = nextPackage.page;
				if (confirm)
				{
					LeaveLevel(true);
					_currentPackageName = nextPackage.packageName;
					LoadLevel(nextPackage.levelArray[0]);
				}
				else
				{
					LeaveLevel(true);
					PackageSceneHandler.MoveToPackageScene(nextPackage.page);
				}
			});
		}
		else if (nextPackage == null)
		{
			Debugger.Assert(false, "nextPackage is null");
			LeaveLevel(true);
			PackageSceneHandler.MoveToPackageScene(PackageSceneHandler.LastSelectedPage);
		}
		else if (UnlockedPackagePlayPopupHandler.IsExistNewPackage(out newPackage))
		{
			UnlockedPackagePlayPopupHandler.ShowUnlockedPackagePlayPopup(newPackage, delegate(bool confirm) 
			{
				if (confirm)
				{
					PackageSceneHandler.LastSelectedPage = newPackage.page;
					Data.Level firstLevelInNextPackage = newPackage.levelArray[0];
					LeaveLevel(true);
					_currentPackageName = newPackage.packageName;
					LoadLevel(firstLevelInNextPackage);
				}
				else
				{
					LoadLevelInNextPackage(nextPackage);
				}
			});
		}
		else
		{
			LoadLevelInNextPackage(nextPackage);
		}
	}

	/// <summary>
	/// Loads the first uncleared level, or level 0 when all are cleared; for example, with levels 0
	/// and 1 cleared, level 2 loads. The package name switches only after LeaveLevel, so the leave
	/// logs use the finished package.
	/// </summary>
	void LoadLevelInNextPackage(Data.Package nextPackage)
	{
		int firstUplayerLevelIndex = 0;
		for (int l = 0; l < nextPackage.levelArray.Length; ++l)
		{
			if (!nextPackage.levelArray[l].@record.isCleared)
			{
				firstUplayerLevelIndex = l;
				break;
			}
		}

		PackageSceneHandler.LastSelectedPage = nextPackage.page;
		LeaveLevel(true);
		_currentPackageName = nextPackage.packageName;
		LoadLevel(nextPackage.levelArray[firstUplayerLevelIndex]);
	}

	/// <summary>
	/// Saves only when the level was locked, so an unlocked level is not rewritten. index must be
	/// within levelArray.
	/// </summary>
	public static void UnlockNextLevel(Data.Package pack, int index)
	{
		if (pack.levelArray[index].@record.isLocked)
		{
			pack.levelArray[index].@record.isLocked = false;
			pack.levelArray[index].SaveContext();
		}
	}

	/// <summary>
	/// Refreshes the star total and fades the dark backdrop out.
	/// </summary>
	void HandleOnCloseClearPopup(UGUIRoot.Parameter parameter)
	{
		lblStarCount.text = DataCenter.star.GetTotalStarCount().ToString();
		SetBackgroundTransparent(false);
	}

	/// <summary>
	/// true fades the backdrop from clear to half-transparent black over 0.5 seconds. false fades
	/// it to clear and disables it once the fade completes.
	/// </summary>
	void SetBackgroundTransparent(bool isTransparent)
	{
		if (__clearTween != null)
		{
			__clearTween.Kill();
		}

		if (isTransparent)
		{
			sprClearEffectBackground.gameObject.SetActiveOptimizely(true);
			sprClearEffectBackground.color = new Color(0f, 0f, 0f, 0f);
			__clearTween = HOTween.To(sprClearEffectBackground, 0.5f, "color", new Color(0f, 0f, 0f, 0.5f));
		}
		else
		{
			TweenParms param = new TweenParms().Prop("color", new Color(0f, 0f, 0f, 0f))
												.OnComplete(delegate { sprClearEffectBackground.gameObject.SetActiveOptimizely(false); });
			__clearTween = HOTween.To(sprClearEffectBackground, 0.5f, param);
		}
	}

	/// <summary>
	/// Darkens the background, zooms the board and runs the line-shine drawing, then restores the
	/// scale and starts the post-clear flow. A curtain click registered at the start runs
	/// StopClearedEffectImmediately, which skips to the same ending.
	/// </summary>
	IEnumerator CoShowClearedEffect()
    {
        SingletonMonoBehaviour<EventCallbackManager>.Instance.RegisterGlobalCurtainClickEvent(this.StopClearedEffectImmediately);
        SetBackgroundTransparent(true);
        puzzleCtrl.UpdateTransparentLine(true);
        yield return new WaitForSeconds(0.5f);

        Vector3[] boardCornerArray = new Vector3[4];
        rtfmBoardBackground.GetWorldCorners(boardCornerArray);
        float boardLength = Mathf.Abs(boardCornerArray[2].x - boardCornerArray[0].x);

        Vector3[] screenCornerArray = UGUIRoot.Instance.GetScreenWorldCornerCameraSpace();
        float screenLength = Mathf.Abs(screenCornerArray[2].x - screenCornerArray[0].x);

        // The board corners already include the current zoom, so multiplying by the puzzle scale
        // measures against the unzoomed board. For example, a ratio of 1.25 at a zoom of 1.25
        // gives 1.5625, which clamps to 1.5.
        float max = screenLength / boardLength * puzzleCtrl.transform.localScale.x;
        float scale = Mathf.Clamp(1.5f, 1f, max);

        ScalePuzzleTo(true, new Vector3(scale, scale, 1.0f), 0.3f);
        BMSoundHelper.Play("15_clear_level");

        yield return new WaitForSeconds(0.3f);
        // Waits for every shine tween, because CoDraw waits for the longest delay plus 0.25
        // seconds.
        yield return StartCoroutine("CoDraw");

        yield return new WaitForSeconds(0.7f);

        bool isStartedTutorial =  PlayScreenTutorialPointer();
        if (isStartedTutorial)
        {
            yield break;
        }

        ClearScreenTutorial();

        ClearSequences();

        ScalePuzzleTo(false, Vector3.one, 0.3f);
        yield return new WaitForSeconds(0.3f);

        // Removes the curtain click handler before the popups open, so a click no longer skips.
        SingletonMonoBehaviour<EventCallbackManager>.Instance.Clear();

        StopCoroutine("CoPostProcessShowingClearedLevel");
        StartCoroutine("CoPostProcessShowingClearedLevel");
	}


    private bool PlayScreenTutorialPointer()
	{
		return false;
	}

	void ClearScreenTutorial()
	{
		objPlaySceneTutorialParent.SetActiveOptimizely(false);
	}

	void ClearSequences()
	{
		__effectList.ForEach(delegate(LineShineEffect effect)
		{
			effect.Abandon(true);
		});
		__effectList.Clear();
		__sequenceList.ForEach(delegate(Sequence seq)
		{
			if (seq != null)
			{
				seq.Complete();
			}
		});
		__sequenceList.Clear();
		__tweenList.ForEach(delegate(Tweener tween)
		{
			if (tween != null)
			{
				tween.Complete();
			}
		});
		__tweenList.Clear();
	}

	/// <summary>
	/// Skip path: locks input, stops the effect and drawing coroutines and clears the curtain
	/// handler, effects and tutorial. It then shrinks the board and starts the post-clear flow
	/// directly.
	/// </summary>
	void StopClearedEffectImmediately()
	{
		LockImpl();
		PlayerPrefsHelper.intValue["key.tutorial.skipclearscreen"] = 0;
		StopCoroutine("CoShowClearedEffect");
		StopCoroutine("CoDraw");

		SingletonMonoBehaviour<EventCallbackManager>.Instance.Clear();

		ClearSequences();
		ClearScreenTutorial();



		ScalePuzzleTo(false, Vector3.one, 0.3f);

		StopCoroutine("CoPostProcessShowingClearedLevel");
		StartCoroutine("CoPostProcessShowingClearedLevel");
	}

	/// <summary>
	/// Completes any previous minimap tween, snapping it to its end value, before starting the new
	/// one.
	/// </summary>
	private void ScaleMiniPuzzleTo(Vector3 scale, float duration)
	{
		if (__scaleMiniPuzzleTweener != null)
		{
			__scaleMiniPuzzleTweener.Complete();
		}

		__scaleMiniPuzzleTweener = HOTween.To(tfmMiniCtrlPivot, duration, "localScale", scale);
	}

	/// <summary>
	/// Scales the puzzle, fixed dot grid, event trigger and trackers together in one sequence. Dot
	/// screen positions are recached on every update so input hit tests follow the scaling. On
	/// completion the meter is recalculated and the trigger is reparented according to zoomIn.
	/// </summary>
	private void ScalePuzzleTo(bool zoomIn, Vector3 scale, float duration)
	{
		if (__scalePuzzleTweener != null)
		{
			__scalePuzzleTweener.Kill();
		}

		TweenParms param = new TweenParms().OnUpdate(delegate
												{
													puzzleCtrl.CachingDotScreenPos();
												})
											.OnComplete(delegate
												{
													ReCalculatePuzzleMeter();

													if (zoomIn)
													{
														puzzleCtrl.eventTrigger.transform.SetParent(tfmEventTriggerScaleUp);
													}
													else
													{
														puzzleCtrl.eventTrigger.transform.SetParent(tfmEventTriggerScaleDown);
													}
												})
											.Prop("localScale", scale);

		__scalePuzzleTweener = new Sequence();
		__scalePuzzleTweener.Insert(0f, HOTween.To(puzzleCtrl.transform, duration, param));
		__scalePuzzleTweener.Insert(0f, HOTween.To(puzzleCtrl.rtfmFixedDotGrid, duration, "localScale", scale));
		__scalePuzzleTweener.Insert(0f, HOTween.To(puzzleCtrl.eventTrigger.transform, duration, "localScale", scale));

		for (int i = 0; i < tfmPuzzleCtrlTrackerArray.Length; ++i)
		{
			__scalePuzzleTweener.Insert(0f, HOTween.To(tfmPuzzleCtrlTrackerArray[i], duration, "localScale", scale));
		}

		__scalePuzzleTweener.Play();
	}
	/// <summary>
	/// Groups lines by diagonal, with key = x + (height - 1 - y). For example, with height 5, cell
	/// (2, 3) gets key 2 + 1 = 3. A line is added once for each endpoint cell, so it can appear
	/// under two keys.
	/// </summary>
	Dictionary<int, List<Line>> CollectLineEffectOrder(Board board)
	{
		Dictionary<int, List<Line>> resultMap = new Dictionary<int, List<Line>>();

		for (int height = board.height - 1; height > -1; height--)
		{
			for (int width = 0; width < board.width; width++)
			{
				int currentOrderValue = board.height - height - 1;
				int currentIndex = width + currentOrderValue;
				List<Line> findList = board.allLineList.FindAll(delegate(Line line)
				{
					if (line.dot1.x == width && line.dot1.y == height)
					{
						return true;
					}
					if (line.dot2.x == width && line.dot2.y == height)
					{
						return true;
					}

					return false;
				});

				if (findList.Count < 1)
				{
					continue;
				}

				if (!resultMap.ContainsKey(currentIndex))
				{
					resultMap.Add(currentIndex, new List<Line>());
				}

				findList.ForEach(delegate(Line line)
				{
					resultMap[currentIndex].Add(line);
				});
			}
		}
		return resultMap;
	}

	/// <summary>
	/// Works on a copy of the line list and consumes it in bursts, each BuildNextDots call removing
	/// one connected group. The longest burst duration is awaited once, after all bursts have been
	/// scheduled.
	/// </summary>
	IEnumerator CoDraw()
	{
		float waitTime = 0f;

		List<Line> lineList = new List<Line>(puzzleCtrl.board.allLineList);

		while (lineList.Count > 0)
		{
			waitTime = Mathf.Max(waitTime, BuildNextDots(lineList));
		}

		yield return new WaitForSeconds(waitTime);
	}

	/// <summary>
	/// Breadth-first search from a random endpoint of a random line. Each round removes the lines
	/// touching the current dots and records source-to-destination segments, and the far ends
	/// become the next round's dots. Round i's effects start after i × 0.25 seconds, so 3 rounds
	/// give a maximum delay of 0.5 and a return value of 0.75. The chosen line is always removed in
	/// the first round, so CoDraw's loop always makes progress.
	/// </summary>
	float BuildNextDots(List<Line> lineList)
	{
		float maxDelay = 0f;
		int randomIndex = Random.Range(0, lineList.Count);
		Dot firstDot = (Random.Range(0, 2) > 0) ? lineList[randomIndex].dot1 : lineList[randomIndex].dot2;
		List<Dot> dotList = new List<Dot> { firstDot };

		List<List<DoublePoint<Vector3, Vector3>>> totalPosList = new List<List<DoublePoint<Vector3, Vector3>>>();

		while (lineList.Count > 0)
		{
			var currentPosList = new List<DoublePoint<Vector3, Vector3>>();
			var willBeAddedDotList = new List<Dot>();

			dotList.ForEach(delegate(Dot srcDot)
			{
				var findList = lineList.FindAll(delegate(Line line)
				{
					return line.dot1.Equals(srcDot) || line.dot2.Equals(srcDot);
				});

				findList.ForEach(delegate(Line find)
				{
					lineList.Remove(find);
					Dot dst = find.dot1.Equals(srcDot) ? find.dot2 : find.dot1;
					currentPosList.Add(new DoublePoint<Vector3, Vector3>(srcDot.dotObject.TfmCached.position, dst.dotObject.TfmCached.position));
					willBeAddedDotList.Add(dst);
				});
			});
			if (willBeAddedDotList.Count < 1)
			{
				Debugger.Log("search failed", "[DEBUG]");
				break;
			}
			dotList.Clear();
			willBeAddedDotList.ForEach(delegate(Dot willBeAdded)
			{
				dotList.Add(willBeAdded);
			});
			totalPosList.Add(currentPosList);
		}

		for (int i = 0; i < totalPosList.Count; i++)
		{
			var posList = totalPosList[i];
			posList.ForEach(delegate(DoublePoint<Vector3, Vector3> pos)
			{
				var effect = LineShineEffect.GetOrCreateItem("effect", tfmClearEffectParent);
				__effectList.Add(effect);
				effect.TfmCached.position = pos.item1;
				TweenParms param = new TweenParms().Prop("position", pos.item2)
													.Delay(i * 0.25f);
				maxDelay = Mathf.Max(maxDelay, i * 0.25f);
				__tweenList.Add(HOTween.To(effect.TfmCached, 0.25f, param));
			});
		}

		return maxDelay + 0.25f;
	}

	#region Tutorial
	/// <summary>
	/// Maps the dropdown position through realDropdownIndex to a color and applies it.
	/// </summary>
	public void HandleOnClickChangeColorButton()
	{
		HideHint();
		int ingameLineSelectOptionValue = realDropdownIndex[ingameLineSelectRoot.Value];
		HandleOnChangedColorInTwoColorMode(ingameLineSelectOptionValue);
	}

	/// <summary>
	/// The tutorial forces option 1, the level's second color, applies it and moves on to step 2-2.
	/// </summary>
	public void HandleOnClickChangeColorInTutorial()
	{
		ingameLineSelectRoot.HandleOnClickBackground();
		ingameLineSelectRoot.Value = 1;
		HandleOnClickChangeColorButton();
		TwoColorTutorialStep2_2();
	}

	public void HandleOnChangedColorInTwoColorMode(int colorIndex)
	{
		puzzleCtrl.HandleOnChangedColorInTwoColorMode(colorIndex);
	}

	/// <summary>
	/// Completes the bounce so the button ends in its rest state.
	/// </summary>
	void StopHintTongTong()
	{
		if (__hintButtonTweener != null)
		{
			HOTween.Complete(__hintButtonTweener);
			__hintButtonTweener = null;
		}
	}

	/// <summary>
	/// Bounces the hint button after a move while a hint is usable, on every multiple of the hint
	/// step count or every fourth move. For example, with 6 steps, moves 4, 6, 8 and 12 bounce.
	/// </summary>
	protected virtual void HintTongTong()
	{
		//플레이 횟수가 0이면 튕기지 않는다.
		if (__moveCount < 1)
		{
			return;
		}
		//무브 횟수는 무조건 증가하기 때문에  힌트를 사용 허락한 상황에서 힌트의 갯수만큼 움직였는지 체크하는 부분.
		if (isEnabledClickHint == false)
		{
			return;
		}

		bool isBetterThanHint = __moveCount % puzzleCtrl.solution.hintDataList.Count == 0;
		bool isEnableHint = isEnabledClickHint && __moveCount % 4 == 0;


		// 힌트 사용 조건이 아니라면 튕기지 않는다.
		if (!isBetterThanHint && !isEnableHint)
		{
			return;
		}

		// 해당 앱이 Hierarchy상에 보이지 않으면(PuzzleScene화면이 아닌경우) 튕기지 않는다.
		if (!ObjCached.activeInHierarchy)
		{
			return;
		}

		StopHintTongTong();

		//힌트버튼이 통통 튀는 효과
		__hintButtonTweener = btnHint.gameObject.Bounce(1.0f, 2, 1.0f, null);
	}
	#endregion
	#region Submenu
	/// <summary>
	/// Camera depth decides the draw order among cameras; the clear view drops the submenu camera
	/// to 0.
	/// </summary>
	public void SetSubmenuDepth(bool isClearView)
	{
		int depth = 11;

		if (isClearView)
		{
			depth = 0;
		}

		submenuCamera.depth = depth;
	}

	/// <summary>
	/// Refreshes the item picker only when the current view's object is named PlayScene, and the
	/// cast expects that handler to be a PlaySceneHandler.
	/// </summary>
	public static void UpdateItemRootIfCurrentSceneIsPlayScene()
	{
		if (UGUIViewController.currentHandler != null && UGUIViewController.currentHandler.ObjCached.name.Equals("PlayScene"))
		{
			PlaySceneHandler playSceneHandler = UGUIViewController.currentHandler as PlaySceneHandler;
			playSceneHandler.ingameItemRoot.UpdateAllItem();
		}
	}
	#endregion

	#region Tutorial


	/// <summary>
	/// Tutorial objects are found by hierarchy path on every call. If a path does not match, Find
	/// returns null and reading gameObject throws.
	/// </summary>
	public GameObject GetBackground(int index)
	{
		return TfmCached.Find("Canvas - Submenu(order:5)/[Tutorial]Back" + index).gameObject;
	}

	public GameObject GetMessage(int index)
	{
		return TfmCached.Find("Canvas - Submenu(order:5)/AnchorCenter/PuzzleCtrlTracker/area/AnchorTop/[Tutorial]Message" + index).gameObject;
	}

	public GameObject GetPointer(int index)
	{
		return TfmCached.Find("Canvas - Submenu(order:5)/AnchorCenter/PuzzleCtrlTracker/area/TopLeft/[Tutorial]Pointer" + index).gameObject;
	}

	public Image GetSpriteFinger(int index)
	{
		return TfmCached.Find("Canvas - Submenu(order:5)/AnchorCenter/PuzzleCtrlTracker/area/TopLeft/[Tutorial]Pointer" + index + "/Finger").GetComponent<Image>();
	}

	public GameObject ObjDropdown
	{
		get { return TfmCached.Find("Canvas - Submenu(order:5)/AnchorCenter/PuzzleCtrlTracker/area/TopLeft/IngameLineSelectRoot").gameObject; }
	}

	public GameObject FakeLineSelectRoot
	{
		get { return TfmCached.Find("Canvas - Submenu(order:5)/AnchorCenter/PuzzleCtrlTracker/area/TopLeft/[Tutorial]InvisibleItemRoot").gameObject; }
	}

	/// <summary>
	/// Step 0 allows TwoColorTutorialStep1 to run. While the step is not -1, OnEscape ignores the
	/// back key.
	/// </summary>
	[ContextMenu("Tutorial-BeginTutorial")]
	public void BeginTwoColorTutorial()
	{
		twoColorTutorialStep = 0;
	}

	[ContextMenu("Tutorial-EndTutorial")]
	public void EndTutorial()
	{

	}
	#endregion

	/// <summary>
	/// Completes and drops every queued tutorial sequence, including endless finger loops, so the
	/// previous step's animations end before the next step's begin.
	/// </summary>
	private void CompleteAllTween()       //HOTween.Complete()를 많이 달아줄 경우의 에러형상. http://www.holoville.com/help/hotween/complete/
	{
		while (__tweenQueue.Count > 0)
		{
			Sequence seq = __tweenQueue.Dequeue();
			seq.Complete();
		}
	}

	// 변수 자유를 위해 pulbic화. 단, 인스펙터 조작이 불가능하도록 tutorialValueHeader는 어두운 색으로 적절히 표시
	[Header("Two Color Tutorial")]
	public int tutorialValueHeader;

	/// <summary>
	/// Static, so the rotating line color continues across levels and handler instances.
	/// </summary>
	public static int randomColorIndex = 1;

	/// <summary>
	/// The tutorial steps form a chain guarded by twoColorTutorialStep: 0 to 1 here, 1 to 2 in
	/// Step2_1, 2 to 3 after a locked one-second delay, 3 to 4 in Step3_1, and 4 to -1 in Step3_2.
	/// A call made in the wrong state does nothing.
	/// </summary>
	[ContextMenu("Tutorial-Step1")]
	public void TwoColorTutorialStep1()
	{
		if (twoColorTutorialStep != 0)
		{
			return;
		}

		CompleteAllTween();

		// 배경, 힌트 텍스트, 수정 가능한 드롭다운 버튼, 화살표 가이드
		GetBackground(0).SetActiveOptimizely(true);
		GetMessage(0).SetActiveOptimizely(true);
		GetPointer(0).SetActiveOptimizely(true);


		// The dropdown pulses 10 times, while the finger fade loops without end until
		// CompleteAllTween completes it.
		Sequence dropdownSeq = new Sequence(new SequenceParms().Loops(10));

		dropdownSeq.Append(HOTween.To(ObjDropdown.transform, 0.5f, "localScale", new Vector3(1.2f, 1.2f, 1f)));
		dropdownSeq.Append(HOTween.To(ObjDropdown.transform, 0.5f, "localScale", new Vector3(1f, 1f, 1f)));

		dropdownSeq.Play();
		__tweenQueue.Enqueue(dropdownSeq);

		Sequence fingerSeq = new Sequence(new SequenceParms().Loops(-1));

		fingerSeq.Append(HOTween.To(GetSpriteFinger(0), 0.5f, "color", new Color(1f, 1f, 1f, 0f)));
		fingerSeq.Append(HOTween.To(GetSpriteFinger(0), 0.5f, "color", new Color(1f, 1f, 1f, 1f)));

		fingerSeq.Play();
		__tweenQueue.Enqueue(fingerSeq);

		twoColorTutorialStep = 1;
	}

	[ContextMenu("Tutorial-Step2-1")]
	public void TwoColorTutorialStep2_1()
	{
		if (twoColorTutorialStep != 1)
		{
			return;
		}

		GetBackground(0).SetActiveOptimizely(false);
		GetMessage(0).SetActiveOptimizely(false);
		GetPointer(0).SetActiveOptimizely(false);

		CompleteAllTween();
		GetBackground(1).SetActiveOptimizely(true);
		GetMessage(1).SetActiveOptimizely(true);
		GetPointer(1).SetActiveOptimizely(true);
		FakeLineSelectRoot.SetActiveOptimizely(true);

		Sequence fingerSeq = new Sequence(new SequenceParms().Loops(-1));

		fingerSeq.Append(HOTween.To(GetSpriteFinger(1), 0.5f, "color", new Color(1f, 1f, 1f, 0f)));
		fingerSeq.Append(HOTween.To(GetSpriteFinger(1), 0.5f, "color", new Color(1f, 1f, 1f, 1f)));

		fingerSeq.Play();
		__tweenQueue.Enqueue(fingerSeq);

		twoColorTutorialStep = 2;
	}

	[ContextMenu("Tutorial-Step2-2")]
	public void TwoColorTutorialStep2_2()
	{
		if (twoColorTutorialStep != 2)
		{
			return;
		}

		GetBackground(1).SetActiveOptimizely(false);
		GetMessage(1).SetActiveOptimizely(false);
		GetPointer(1).SetActiveOptimizely(false);
		FakeLineSelectRoot.SetActiveOptimizely(false);

		CompleteAllTween();

		LockImpl();
		// Invoked by name after one second. The lock keeps input off until
		// TwoColorTutorialPostStep2_2 unlocks it.
		Invoke("TwoColorTutorialPostStep2_2", 1.0f);
	}

	private void TwoColorTutorialPostStep2_2()
	{
		UnlockImpl();
		twoColorTutorialStep = 3;
		TwoColorTutorialStep3_1();
	}

	public GameObject ObjLight
	{
		get { return TfmCached.Find("Canvas - Submenu(order:5)/AnchorCenter/PuzzleCtrlTracker/area/TopLeft/[Tutorial]Light").gameObject; }
	}

	[ContextMenu("Tutorial-Step3-1")]
	public void TwoColorTutorialStep3_1()
	{
		if (twoColorTutorialStep != 3)
		{
			return;
		}

		CompleteAllTween();

		GameObject back = GetBackground(2);
		PuzzleEventTrigger evt = back.GetComponent<PuzzleEventTrigger>();
		// A handler is added each time this step runs. Releasing on the backdrop pushes to the
		// command stack and forwards a double tap to the puzzle.
		evt.onPointerUp += delegate(PointerEventData eventData)
			{
				puzzleCtrl.PushToStack(false);
				puzzleCtrl.OnPointerDoubleTap();
			};
		back.SetActiveOptimizely(true);
		GetMessage(2).SetActiveOptimizely(true);
		GetPointer(2).SetActiveOptimizely(true);
		ObjLight.SetActiveOptimizely(true);

		Sequence fingerSeq = new Sequence(new SequenceParms().Loops(-1));

		fingerSeq.Append(HOTween.To(GetSpriteFinger(2), 0.5f, "color", new Color(1f, 1f, 1f, 0f)));
		fingerSeq.Append(HOTween.To(GetSpriteFinger(2), 0.5f, "color", new Color(1f, 1f, 1f, 1f)));

		fingerSeq.Play();
		__tweenQueue.Enqueue(fingerSeq);

		twoColorTutorialStep = 4;
	}

	[ContextMenu("Tutorial-Step3-2")]
	public void TwoColorTutorialStep3_2()
	{
		if (twoColorTutorialStep != 4)
		{
			return;
		}

		CompleteAllTween();
		GetBackground(2).SetActiveOptimizely(false);
		GetMessage(2).SetActiveOptimizely(false);
		GetPointer(2).SetActiveOptimizely(false);
		ObjLight.SetActiveOptimizely(false);

		// -1 ends the tutorial, so back-key handling works again.
		twoColorTutorialStep = -1;
	}

	/// <summary>
	/// Tutorial state: -1 when idle, 0 to 4 while in progress. It is not serialized, so every new
	/// instance starts at -1.
	/// </summary>
	[System.NonSerialized]
	public int twoColorTutorialStep = -1;
}
