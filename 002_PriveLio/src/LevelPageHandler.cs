/*
 * One scroll page of the level-select screen, holding a fixed pool of level widgets. Initialize
 * clones the widget template CONTENT_COUNT times and hides the template; the scroll view then
 * calls UpdateItemImpl with a page index, and UpdatePage fills widgets from
 * LevelSceneHandler.GetLevelPage, hiding widgets that have no level.
 */
using PriveLio;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// LevelWidgetHandler 관리 핸들러
/// </summary>
public class LevelPageHandler : ScrollItem
{
    #region Field
    public const int CONTENT_COUNT = 20;

    [System.NonSerialized]
    public int levelPage;

    public LevelSceneHandler sceneHandler;
    
    public LevelWidgetHandler levelWidgetSource;
    public Transform tfmLevelWidgetParent;

    [HideInInspector]
    public List<LevelWidgetHandler> levelWidgetHandlerList = new List<LevelWidgetHandler>();

    #endregion


    public override float GetVirtualLength(int index)
    {
        // Every page reports the same length to the scroll view, whatever its index.
        return 640f;
    }

    public void Initialize()
    {
        levelWidgetHandlerList.Clear();

        for (int i = 0; i < CONTENT_COUNT; ++i)
        {
            var item = Instantiate(levelWidgetSource, tfmLevelWidgetParent);
            levelWidgetHandlerList.Add(item);
        }

        CBUtility.SetActiveOptimizely(levelWidgetSource.gameObject, false);
    }


    public override void UpdateItemImpl(int index)
    {
        levelPage = index;
        UpdatePage(index);
    }

    /// <summary>
    /// 스크롤뷰를 넘기면 페이지를 갱신처리해준다
    /// </summary>
    /// <param name="page"></param>
    private void UpdatePage(int page)
    {
        var packageCount = sceneHandler.GetPackageCount();
        var levelList = sceneHandler.GetLevelPage(page);

        int dataIndex = 0;

        levelWidgetHandlerList.ForEach(widget =>
        {
            // Widgets beyond the page's level count are hidden; on a last page holding 5 levels,
            // widgets 0 to 4 are shown and the other 15 hidden.
            if (dataIndex > levelList.Count - 1)
            {
                CBUtility.SetActiveOptimizely(widget.gameObject, false);
                return;
            }

            CBUtility.SetActiveOptimizely(widget.gameObject, true);

            var level = levelList[dataIndex];
            // The flag is true only for the level whose levelIndex equals the package's level
            // count minus one.
            widget.SetLevel(level, level.levelIndex == packageCount - 1);

            ++dataIndex;
        });
    }
}
