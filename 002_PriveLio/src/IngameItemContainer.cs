/*
 * Fills one row of selectable cosmetic items for a single item type (Line, Dot or Board) from the
 * inventory data. SetItem finds the inventory list whose itemType matches, hides all three type
 * groups and shows the matching one. For each inventory reference it then works out whether the
 * item is blocked and whether it is selected, and passes both to an element. With instantiate true
 * each element is a clone of objSource appended to elementList; with false, the path UpdateItem
 * takes, elementList[i] is reused, so an earlier creating call must have filled the list in the
 * same order and length.
 */
using PriveLio;
using Data;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IngameItemContainer : CachedMonoBehaviour
{
    /// <summary>
    /// Template element; clones are placed under its parent, and the template itself is hidden once
    /// SetItem finishes.
    /// </summary>
    public IngameItemElement objSource;

    bool __isOpen;

    //==================================================================
    [Header("ItemChilds By ItemType")]
    public GameObject objLineCommon;
    public List<GameObject> objLineList;

    public GameObject objDotCommon;
    public List<GameObject> objDotList;

    public GameObject objBoardCommon;
    public List<GameObject> objBoardList;
    //

    public Transform tfmTweenPivot;

    [NonSerialized]
    public List<IngameItemElement> elementList = new List<IngameItemElement>();

    Queue<Tweener> tweenQueue = new Queue<Tweener>();

    [SerializeField]
    public UGUIButton btnBackground;

    //==================================================================
    public void Show()
    {
        ObjCached.SetActiveOptimizely(true);
    }
    public void UpdateItem(string itemType)
    {
        SetItem(itemType, false);
    }
    public void SetItem(string itemType, bool instantiate = true)
    {
        // The lookup matches the exact itemType string, and the same strings pick the case in the
        // switch below.
        int targetIndex = Array
            .FindIndex(DataContainer<Root>.Data.inventoryArray, (iter) => iter.itemType.Equals(itemType));
        IngameInventoryList list = DataContainer<Root>.Data.inventoryArray[targetIndex];
        Debugger.Assert(false == (null == list));

        // All type groups are switched off first so that only the group for this itemType stays
        // visible.
        objDotCommon.SetActiveOptimizely(false);
        objLineCommon.SetActiveOptimizely(false);
        objBoardCommon.SetActiveOptimizely(false);

        switch (itemType)
        {
            case "Line":
                int currentTwoColorLine = DataCenter.inventory.GetLineFromInventoryInSingleColorMode();
                int[] inventoryIndex = Constants.LineColor.GetInventory();

                objLineCommon.SetActiveOptimizely(true);
                objLineList.ForEach(obj => obj.SetActiveOptimizely(true));

                for(int i=0; i< list.invenReferenceArray.Length; i++)
                {
                    InventoryReference reference = list.invenReferenceArray[i];
                    // The showing index is the position of the item's index in the line color
                    // inventory array, for example 2 when the array holds that index third; Dot
                    // and Board pass itemIndex as both showing and real index.
                    int itemShowingIndex = Array.IndexOf(inventoryIndex, reference.itemIndex);
                    // An item is blocked only when it has a wallet key and the wallet holds fewer
                    // than one of it, so items with no key are never blocked; for the christmas
                    // line, owning its IAP key also unblocks it, so a key count of 0 with an IAP
                    // count of 1 gives not blocked.
                    bool isBlocked = false == string.IsNullOrEmpty(reference.itemKey)
                        && 1 > Wallet.GetItemCount(reference.itemKey);
                    //xmas
                    if (reference.itemKey.Equals("line_christmas1"))
                        isBlocked = isBlocked && 1 > Wallet.GetItemCount("line_christmas1_IAP");

                    // Selected marks the line currently in use in single color mode, compared by
                    // inventory index.
                    bool isSelected = reference.itemIndex == currentTwoColorLine;
                    if (instantiate)
                    {
                        // The template is cloned into its own parent so that new elements sit
                        // beside it.
                        IngameItemElement itemElement = Instantiate(objSource, objSource.TfmCached.parent);
                        itemElement.SetItem(itemType, itemShowingIndex, reference.itemIndex, isSelected, isBlocked);
                        elementList.Add(itemElement);
                    }
                    else
                    {
                        // Reuse path: expects elementList to already hold an element for position
                        // i from an earlier creating call.
                        IngameItemElement itemElement = elementList[i];
                        itemElement.SetItem(itemType, itemShowingIndex, reference.itemIndex, isSelected, isBlocked);
                    }
                }

                break;

            case "Dot":
                int currentTwoColorDot = DataCenter.inventory.GetDotFromInventoryInSingleColorMode();

                objDotCommon.SetActiveOptimizely(true);
                objDotList.ForEach(obj => obj.SetActiveOptimizely(true));

                for (int i = 0; i < list.invenReferenceArray.Length; i++)
                {
                    InventoryReference reference = list.invenReferenceArray[i];
                    // Same blocking rule as for lines, with the christmas dot also unblocked by
                    // its IAP key.
                    bool isBlocked = false == string.IsNullOrEmpty(reference.itemKey)
                        && 1 > Wallet.GetItemCount(reference.itemKey);
                    //xmas
                    if (reference.itemKey.Equals("dot_christmas1"))
                        isBlocked = isBlocked && 1 > Wallet.GetItemCount("dot_christmas1_IAP");
                    bool isSelected = reference.itemIndex == currentTwoColorDot;
                    if (instantiate)
                    {
                        IngameItemElement itemElement = Instantiate(objSource, objSource.TfmCached.parent);
                        itemElement.SetItem(itemType, reference.itemIndex, reference.itemIndex, isSelected, isBlocked);
                        elementList.Add(itemElement);
                    }
                    else
                    {
                        IngameItemElement itemElement = elementList[i];
                        itemElement.SetItem(itemType, reference.itemIndex, reference.itemIndex, isSelected, isBlocked);
                    }
                }

                break;

            case "Board":
                int currentTwoColorBoard = DataCenter.inventory.GetBoardFromInventoryInSingleColorMode();

                objBoardCommon.SetActiveOptimizely(true);
                objBoardList.ForEach(obj => obj.SetActiveOptimizely(true));

                for (int i = 0; i < list.invenReferenceArray.Length; i++)
                {
                    InventoryReference reference = list.invenReferenceArray[i];
                    // Same rule again, with the christmas board unblocked by its IAP key.
                    bool isBlocked = false == string.IsNullOrEmpty(reference.itemKey)
                        && 1 > Wallet.GetItemCount(reference.itemKey);
                    //xmas
                    if (reference.itemKey.Equals("board_christmas1"))
                        isBlocked = isBlocked && 1 > Wallet.GetItemCount("board_christmas1_IAP");
                    bool isSelected = reference.itemIndex == currentTwoColorBoard;
                    if (instantiate)
                    {
                        IngameItemElement itemElement = Instantiate(objSource, objSource.TfmCached.parent);
                        itemElement.SetItem(itemType, reference.itemIndex, reference.itemIndex, isSelected, isBlocked);
                        elementList.Add(itemElement);
                    }
                    else
                    {
                        IngameItemElement itemElement = elementList[i];
                        itemElement.SetItem(itemType, reference.itemIndex, reference.itemIndex, isSelected, isBlocked);
                    }
                }

                break;
        }
        // Hidden after the loop so that the template does not show as an extra item in the row.
        objSource.ObjCached.SetActiveOptimizely(false);
    }

    public void Hide()
    {

    }

    public void HandleOnClickItemContainer()
    {
    }
}
