/*
 * One selectable cell in an item row. SetItem records the type and indices and switches every
 * group and variant off. It then shows the common group, the variant at the showing index, the
 * block overlay and the checkmark. A click on a blocked cell opens the special offer popup and
 * stops. Otherwise the type handler applies the real index through playSceneHandler, after which
 * every row is refreshed and the item root is toggled.
 */
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

public class IngameItemElement : CachedMonoBehaviour
{
    public PlaySceneHandler playSceneHandler;

    int __itemShowingIndex;
    int __itemRealIndex;
    string __itemType;

    Tweener __tween;

    //==================================================
    public GameObject objLineCommon;
    public GameObject[] objLineArray;

    public GameObject objDotCommon;
    public GameObject[] objDotArray;

    public GameObject objBoardCommon;
    public GameObject[] objBoardArray;

    public GameObject objCheckmark;
    public GameObject objBlock;

    bool __isBlocked;
    //===================================================
    public void ResetTween()
    {
        // Finishes a running tween at its end value before dropping the reference.
        if (null != __tween)
        {
            __tween.Complete();
            __tween = null;
        }
    }
    public void SetItem(string itemType, int itemShowingIndex, int itemRealIndex, bool isSelected,bool isBlocked)
    {
        __itemType = itemType;
        __itemShowingIndex = itemShowingIndex;
        __itemRealIndex = itemRealIndex;

        // Everything is switched off first so that a reused cell shows no variant left over from
        // an earlier item.
        objLineCommon.SetActiveOptimizely(false);
        objDotCommon.SetActiveOptimizely(false);
        objBoardCommon.SetActiveOptimizely(false);

        objLineArray.SafeArrayForEach(line => line.SetActiveOptimizely(false));
        objDotArray.SafeArrayForEach(dot => dot.SetActiveOptimizely(false));
        objBoardArray.SafeArrayForEach(board => board.SetActiveOptimizely(false));

        objBlock.SetActiveOptimizely(isBlocked);

        __isBlocked = isBlocked;

        switch (__itemType)
        {
            case "Line":
                objLineCommon.SetActiveOptimizely(true);
                // The variant is chosen by showing index, not real index; for lines these two
                // differ.
                objLineArray[__itemShowingIndex].SetActiveOptimizely(true);
                break;

            case "Dot":
                objDotCommon.SetActiveOptimizely(true);
                objDotArray[__itemShowingIndex].SetActiveOptimizely(true);
                break;

            case "Board":
                objBoardCommon.SetActiveOptimizely(true);
                objBoardArray[__itemShowingIndex].SetActiveOptimizely(true);
                break;
        }

        // The checkmark is optional; a cell without one simply skips the selected state.
        if(null !=objCheckmark)
        objCheckmark.SetActiveOptimizely(isSelected);
    }

    public void HandleOnClickItem()
    {
        // Blocked cells never change the selection.
        if(true == __isBlocked)
        {
            SpecialOfferPopupHandler.Open(() =>
            {
            });
            return;
        }

        switch (__itemType)
        {
            case "Line":
                HandleOnLineClicked();
                break;

            case "Dot":
                HandleOnDotClicked();
                break;

            case "Board":
                HandleOnBoardClicked();
                break;
        }


        // These lines run for every unblocked click, even when the handler returned early because
        // the item was already in use.
        playSceneHandler.ingameItemRoot.UpdateAllItem();
        playSceneHandler.ingameItemRoot.HandleOnClickRoot();

    }

    public void HandleOnLineClicked()
    {
        int currentTwoColorLine
            = DataCenter.inventory.GetLineFromInventoryInSingleColorMode();

        // Clicking the item already in use sends nothing to the scene handler.
        if (currentTwoColorLine == __itemRealIndex)
            return;

        playSceneHandler.SetLineColor(__itemRealIndex, true);
    }
    public void HandleOnDotClicked()
    {
        int currentTwoColorDot
            = DataCenter.inventory.GetDotFromInventoryInSingleColorMode();

        if (currentTwoColorDot == __itemRealIndex)
            return;

        playSceneHandler.SetDotColor(__itemRealIndex, true);
    }

    public void HandleOnBoardClicked()
    {
        int currentTwoColorBoard
            = DataCenter.inventory.GetBoardFromInventoryInSingleColorMode();

        if (currentTwoColorBoard == __itemRealIndex)
            return;

        playSceneHandler.SetBoardColor(__itemRealIndex, true);
    }
}
