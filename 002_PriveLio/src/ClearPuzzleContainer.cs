/*
 * Scroll item that shows one cleared level per index: it rebuilds the cleared list from the data
 * root and hands the entry at its index to the cleared-puzzle control.
 */
using UnityEngine;
using Data;
using System.Collections.Generic;

public class ClearPuzzleContainer : ScrollItem
{
    public ClearedPuzzleCtrl clearedPuzzleCtrl;

    /// <summary>
    /// The whole list is rebuilt on each call, so index must stay below its Count, which
    /// UpdateScroll sets as the scroll limit.
    /// </summary>
    public override void UpdateItemImpl(int index)
    {
        var clearedLevelList = GetAllClearedLevel();
        clearedPuzzleCtrl.Set(clearedLevelList[index]);
    }
    public override float GetVirtualLength(int index)
    {
        // Every item has the same fixed length of 220.
        return 220;
    }

    /// <summary>
    /// Walks every page, package and level in order and keeps the levels whose record is marked
    /// cleared, so the result follows page, then package, then level order.
    /// </summary>
    public static List<Level> GetAllClearedLevel()
    {
        List<Level> clearedLevelList = new List<Level>();
        var levelCount = DataContainer<Data.Root>.Data.GetPackagePageCount();
        for (int i = 0; i < levelCount; i++)
        {
            var packageArray = DataContainer<Data.Root>.Data.GetPackageByPage(i);
            foreach (Package package in packageArray)
            {
                for (int j = 0; j < package.levelArray.Length; j++)
                {
                    if (package.levelArray[j].record.isCleared)
                    {
                        clearedLevelList.Add(package.levelArray[j]);
                    }
                }
            }
        }
        return clearedLevelList;
    }
}
