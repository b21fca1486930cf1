/*
 * Lists the four daily puzzle difficulties and sends a press on one of them to play, an unlock
 * popup, a play-more popup or nothing. Awake clones originalItem four times under the grid and
 * hides the template. OnEnterView refreshes each clone from DataCenter.dailyPuzzle and gives index
 * 3 the orange background. HandleOnClickPlayButton selects the difficulty first, so the stage name
 * and level index read afterwards belong to it.
 */
using System.Collections.Generic;
using SeltaVex;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using PriveLio;

public class DailyPuzzlePopupHandler : UGUIPopup
{
    public const int DIFFICULTY_LENGTH = 4;

    // make
    [System.NonSerialized]
    public List<DailyPuzzleItem> objItemList = new List<DailyPuzzleItem>();

    // component
    public DailyPuzzleItem originalItem;
    public GridLayoutGroup grid;

    // method
    public static void OpenDailyPuzzlePopup()
    {
        UGUIPopup.ShowPopup("DailyPuzzlePopup");
    }

    public override void DoDataExchange()
    {
    }

    public override void OnEscape()
    {
        Close(null);
    }

    // override
    public override void OnLeaveView()
    {
    }

    public override void OnEnterView(UGUIRoot.Parameter enterParameter)
    {
        // The assert relies on Awake having already built exactly DIFFICULTY_LENGTH items.
        Debugger.Assert(objItemList != null && objItemList.Count == DIFFICULTY_LENGTH);

        for (int i = 0; i < DIFFICULTY_LENGTH; ++i) 
        {
            int clearStatus = DataCenter.dailyPuzzle.GetClearStatus(i);
            bool isUnlocked = DataCenter.dailyPuzzle.IsUnlocked(i);

            objItemList[i].Set(clearStatus, isUnlocked, i == 3);
        }
    }

    // animation
    public override void OnShowAnim()
    {
    }

    public override void OnHideAnim()
    {
    }

    // event handler
    void Awake()
    {
        var parent = grid.transform;

        // make
        for (var dif = 0; dif < DIFFICULTY_LENGTH; ++dif) 
        {
            var item = Instantiate(originalItem, parent);
            item.difficulty = dif;
            // The scale is reset to one after the clone is parented under the grid.
            item.TfmCached.localScale = Vector3.one;

            objItemList.Add( item );
        }

        // The template is hidden only after cloning, so the clones copy its active state and start
        // visible.
        originalItem.ObjCached.SetActiveOptimizely(false);
    }

    public void HandleOnClickPlayButton(DailyPuzzleItem item)
    {
        bool cheatForLevelSelect = true;

        // Select runs before the cleared check, so pressing a cleared item still changes the
        // selected difficulty.
        DataCenter.dailyPuzzle.Select(item.difficulty);

        // A status above 1 returns before anything is logged or opened.
        if (item.clearStatus > 1) // 2 == firstCleared
        {
            return;
        }

        // The logged condition is "isLocked" for a locked item whatever its status, "SecondPlay"
        // for status 1 and "FirstPlay" otherwise.
        var condition = item.isLocked ? "isLocked" : item.clearStatus == 1 ? "SecondPlay" : "FirstPlay"; 
        CBUtility.ClickButton(new string[] { "DailyPuzzle.Play", item.difficulty.ToString(), condition });

        // Because cheatForLevelSelect is true, every locked item opens the unlock popup, whose
        // action closes this list after a successful video.
        if (cheatForLevelSelect && item.isLocked)
        {
            DailyPuzzleUnlockPopupHandler.OpenDailyPuzzleUnlockPopup(delegate ()
            {
                Close(null);
            });
        }
        else if (item.clearStatus == 1) // 2 == firstCleared
        {
            // For status 1 the list closes first, and the play scene loads only if the play-more
            // popup closes with true.
            Close(null, delegate(UGUIRoot.Parameter param)
                {
                    DailyPuzzlePlayMorePopupHandler.OpenDailyPuzzlePlayMorePopup(
                        delegate(UGUIRoot.Parameter parameter)
                        {
                            bool confirm = (bool)parameter["bool"];
                            if(confirm)
                            {
                                PlaySceneHandler.MoveToPlayScene(PlaySceneGameMode.DAILY, DataCenter.dailyPuzzle.GetStageName(), DataCenter.dailyPuzzle.currentLevelIndex);
                            }
                        }
                    );
                }
            );
        }
        else
        {
            Close(null, delegate(UGUIRoot.Parameter param)
                {
                    PlaySceneHandler.MoveToPlayScene(PlaySceneGameMode.DAILY, DataCenter.dailyPuzzle.GetStageName(), DataCenter.dailyPuzzle.currentLevelIndex);
                }
            );
        }
    }

    public void HandleOnClickCloseButton()
    {
        Close(null);
    }
}
