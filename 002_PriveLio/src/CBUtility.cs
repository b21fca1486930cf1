/*
 * Collects static helpers used across the game: extension methods for arrays, vectors, transforms
 * and UI rects, a grey-out helper for tk2d items, and a HOTween bounce. Persistent state lives in
 * PlayerPrefs, which holds the play-day list and a rich flag, and in a private flag that lets the
 * ad manager be stopped at most once. The ad, video and purchase wrappers all follow one pattern.
 * Each logs a start event through LogManager, chains a closing log onto the caller's callback,
 * then hands off to AdManager or UGUIStoreService. Item granting goes through Gain, which refuses
 * already owned non-consumables and refuses consumables during a store restore.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using Holoville.HOTween.Plugins.Core;
using static PriveLio.Context;
using PriveLio;
using Fabric.Crashlytics;

public static class CBUtility
{
    /// <summary>
    /// Tints used by SetToEnable: white when enabled, half-intensity grey when disabled.
    /// </summary>
    private static readonly Color ACTIVE_COLOR = new Color(1, 1, 1);
    private static readonly Color DEACTIVE_COLOR = new Color(0.5f, 0.5f, 0.5f);

    
    public static string GetPostfix()
    {
        return DataContainer<Data.Root>.GetPostfix();
    }

    /// <summary>
    /// Turns the data postfix into a directory prefix, so "abc" becomes "abc/". A null or empty
    /// postfix yields an empty string, so callers can prepend the result unconditionally.
    /// </summary>
    public static string GetPostDir()
    {
        string postfix = DataContainer<Data.Root>.GetPostfix();
        if (string.IsNullOrEmpty(postfix) == true)
        {
            return string.Empty;
        }

        return postfix + "/";
    }

    public static bool IsCellBlockProgrammer()
    {
        return false;
    }

    #region Array Utility
    /// <summary>
    /// Makes a new array of the same dimensions and copies each cell; reference-type elements are
    /// shared with the source, not cloned.
    /// </summary>
    public static T[,] Copy<T>( this T[,] src )
    {
        int xLength = src.GetLength( 0 );
        int yLength = src.GetLength( 1 );

        T[,] newArray = new T[xLength, yLength];
        for( int x = 0 ; x < xLength ; ++x )
        {
            for( int y = 0 ; y < yLength ; ++y )
            {
                newArray[x, y] = src[x, y];
            }
        }
        return newArray;
    }

    /// <summary>
    /// Because T is constrained to class, == here compares references, so an equal but distinct
    /// object is not found; a null array returns false.
    /// </summary>
    public static bool ContainsInArray<T>( this T[] arr , T toCompare ) where T : class
    {
        if( arr == null )
        {
            return false;
        }

        for( int i = 0 , max = arr.Length ; i < max ; ++i )
        {
            if( arr[i] == toCompare )
            {
                return true;
            }
        }
        
        return false;
    }

    /// <summary>
    /// Matches by CompareTo returning 0, so value equality is used; with no arguments or a null
    /// array the result is false, and 3.Contains(1, 3) is true.
    /// </summary>
    public static bool Contains<T>( this T item , params T[] toCompareArray ) where T : IComparable
    {
        if( toCompareArray == null )
        {
            return false;
        }

        for( int i = 0 , max = toCompareArray.Length ; i < max ; ++i )
        {
            if (item.CompareTo(toCompareArray[i]) == 0)
            {
                return true;
            }
        }

        return false;
    }


    /// <summary>
    /// Null arrays and null entries are skipped; each remaining object goes through
    /// SetActiveOptimizely, which avoids redundant SetActive calls.
    /// </summary>
    public static void SetActiveAll(this GameObject[] objTarget, bool active)
    {
        if (objTarget == null)
        {
            return;
        }

        for (int i = 0; i < objTarget.Length; ++i)
        {
            if (objTarget[i] == null)    continue;

            objTarget[i].SetActiveOptimizely(active);
        }
    }

    public static void SetForEach<T>( this T[] array , T setValue )
    {
        if( array == null )
        {
            return;
        }

        for( int i = 0 , max = array.Length ; i < max ; ++i )
        {
            array[i] = setValue;
        }
    }

    /// <summary>
    /// Sums localPosition up the parent chain and ignores parent rotation and scale, so the result
    /// equals the world position only when ancestors are unrotated and unscaled. The sum stops
    /// before tfmCheckToBreak and excludes its own position. For example, a child at (1,0,0) with
    /// offset (0,2,0), under a parent at (5,0,0) that is passed as tfmCheckToBreak, gives (1,2,0).
    /// </summary>
    public static Vector3 ConvertLocalToWorldPos( this Transform tfmTarget, Vector3 offset,  Transform tfmCheckToBreak = null )
    {
        Vector3 result = tfmTarget.localPosition;
        result += offset;

        tfmTarget = tfmTarget.parent;
        while( tfmTarget != null )
        {
            if( tfmCheckToBreak != null && tfmCheckToBreak == tfmTarget )
            {
                break;
            }

            result += tfmTarget.localPosition;
            tfmTarget = tfmTarget.parent;

        }

        return result;
    }

    public static void SetToEnable( this tk2dUIItem item , bool enable , bool includeChild = false )
    {
        SetToEnable( item.transform , enable , includeChild );
    }

    /// <summary>
    /// Greys out a tk2d sprite and text mesh and disables the BoxCollider, so the item stops
    /// receiving clicks; enabling restores white and the collider. With includeChild the same call
    /// recurses into every descendant, not only the direct children.
    /// </summary>
    public static void SetToEnable( this Transform tfmTarget , bool enable , bool includeChild = false )
    {
        tk2dBaseSprite spriteTarget = tfmTarget.GetComponent<tk2dBaseSprite>();
        if( spriteTarget != null )
        {
            ColorLog.LogBlue( "SetToEnable : " + tfmTarget.gameObject.name + "," + enable );
            spriteTarget.color = enable ? ACTIVE_COLOR : DEACTIVE_COLOR;
        }

        tk2dTextMesh textTarget = tfmTarget.GetComponent<tk2dTextMesh>();
        if( textTarget != null )
        {
            ColorLog.LogBlue( "SetToEnable : " + tfmTarget.gameObject.name + "," + enable );
            textTarget.color = enable ? ACTIVE_COLOR : DEACTIVE_COLOR;
        }

        BoxCollider col = tfmTarget.GetComponent<BoxCollider>();
        if( col != null )
        {
            col.enabled = enable;
        }

        if( includeChild == false )            return;

        for( int i = 0 , iMax = tfmTarget.childCount ; i < iMax ; ++ i )
        {
            SetToEnable( tfmTarget.GetChild( i ) , enable , includeChild );
        }
    }

    /// <summary>
    /// Picks count distinct entries at random without replacement by removing each pick from a
    /// working copy. When count is at least the list size, the same list instance is returned, not
    /// a copy and not shuffled; a count of zero or less gives an empty list.
    /// </summary>
    public static List<T> Choose<T>(this List<T> list, int count)
    {
        List<T> ret = new List<T>();

        List<T> temp = new List<T>(list);

        if (list.Count <= count)
            return list;

        for (int j = 0; j < count; j++)
        {
            int randIndex = UnityEngine.Random.Range(0,temp.Count);
            ret.Add(temp[randIndex]);
            temp.RemoveAt(randIndex);
        }

        return ret;
    }
    #endregion

    /// <summary>
    /// Deliberately crashes the app through Crashlytics.
    /// </summary>
    public static void DoCrash()
    {
        Crashlytics.Crash();
    }

    #region extension method set
    public static string Append(this string str, params string[] args)
    {
        return str + string.Concat(args);
    }

    public static Vector3 SetX( this Vector3 v, float x )
    {
        v.x = x; return v;
    }

    public static Vector3 SetY( this Vector3 v, float y )
    {
        v.y = y; return v;
    }

    public static Vector3 SetZ( this Vector3 v, float z )
    {
        v.z = z; return v;
    }

    public static Vector3 AddX( this Vector3 v, float x )
    {
        v.x += x; return v;
    }

    public static Vector3 AddY( this Vector3 v, float y )
    {
        v.y += y; return v;
    }

    public static Vector2 SetX( this Vector2 v, float x )
    {
        v.x = x; return v;
    }

    public static Vector2 SetY( this Vector2 v, float y )
    {
        v.y = y; return v;
    }

    public static Vector2 AddX( this Vector2 v, float x )
    {
        v.x += x; return v;
    }

    public static Vector2 AddY( this Vector2 v, float y )
    {
        v.y += y; return v;
    }

    /// <summary>
    /// Rotates counter-clockwise by angle degrees, so (1,0) rotated by 90 gives about (0,1). The
    /// original components are saved first because v.x is overwritten before v.y is computed.
    /// </summary>
    public static Vector2 Rotate( this Vector2 v, float angle )
    {
        float Sin = Mathf.Sin( angle * Mathf.Deg2Rad );
        float Cos = Mathf.Cos( angle * Mathf.Deg2Rad );
        float vx = v.x, vy = v.y;

        v.x = Cos * vx - Sin * vy;
        v.y = Sin * vx + Cos * vy;
        return v;
    }

    /// <summary>
    /// A null array is a no-op and null items are skipped; for value-type T the null check never
    /// matches, so every element is passed.
    /// </summary>
    public static void SafeArrayForEach<T>(this T[] array, Action<T> action)
    {
        if (array == null) return;

        Array.ForEach(array, (item) =>
        {
            if (item == null) return;

            action.Invoke(item);
        });
    }

    /// <summary>
    /// Visits cells in order of the first index, then the second, and skips nulls; a null array
    /// does nothing.
    /// </summary>
    public static void ForEach2D<T>(this T[,] array2d, Action<T> action)
    {
        if (array2d == null) return;

        int len1 = array2d.GetLength(0);
        int len2 = array2d.GetLength(1);

        for (int i = 0; i < len1; ++i)
        {
            for (int j = 0; j < len2; ++j)
            {
                if (array2d[i, j] == null)
                    continue;
                
                action(array2d[i, j]);
            }
        }
    }

    /// <summary>
    /// True only for a non-null array with at least one element and no null entries.
    /// </summary>
    public static bool IsNotNullAndFilled<T>(this T[] arr)
    {
        if (arr == null)
            return false;

        if (arr.Length < 1)
            return false;

        for (int i = 0; i < arr.Length; ++i)
        {
            if (arr[i] == null)
                return false;
        }

        return true;
    }

    public static bool IsNotNull<T>(this T item)
    {
        // The cast to object makes this a plain reference check that bypasses Unity's overloaded
        // equality, so a destroyed Unity object still counts as not null.
        return !((object)item == null);
    }

    /// <summary>
    /// Scans every cell through ForEach2D without stopping early, so when several cells match, the
    /// last one visited wins; a null predicate or no match returns null.
    /// </summary>
    public static T Find2D<T>(this T[,] array2d, Func<T, bool> predicate) where T : class
    {
        T result = null;
        array2d.ForEach2D((item) => 
        {
            if (predicate != null)
            {
                if (predicate(item) == true)
                {
                    result = item;
                }
            }
        });

        return result;
    }
    #endregion

    public static string ToSecureStr(this int intValue)
    {
        return SimpleSecureValue.ConvertToAlphabetData(intValue);
    }

    public static int ToSecureInt(this string chValue)
    {
        return SimpleSecureValue.ConvertToIntData(chValue);
    }

    static public void LogToFile(this string log)
    {
        string logPath = Application.dataPath.Replace("/Assets", "/EditorCustomLog/") + "log_" + DateTime.Now.ToString("MM_dd_yyyy") + ".txt";
        LogToFile(log, logPath);
    }

    static public void LogToFile(string log, string filePath)
    {
    }

    /// <summary>
    /// List.Contains makes this a linear scan using the default equality for T.
    /// </summary>
    public static void AddIfNotContains<T>( this List<T> list , T item )
    {
        if( list.Contains( item ) == false )
        {
            list.Add( item );
        }
    }

    /// <summary>
    /// Skips SetActive when the object is already in the requested state; a null target raises an
    /// assertion and returns.
    /// </summary>
    public static void SetActiveOptimizely(this GameObject objTarget, bool active)
    {
        if (objTarget == null)
        {
            Debugger.Assert(false, "SetActiveOptimizely : null");
            return;
        }

        if (objTarget.activeSelf == active)
            return;

        objTarget.SetActive(active);
    }

    /// <summary>
    /// Sets the color of startColor and endColor of the line renderer.
    /// </summary>
    /// <param name="renderer">Target lineRenderer.</param>
    /// <param name="color">Color you want to set the all same.</param>
    public static void SetAllColor(this LineRenderer renderer, Color color)
    {
        renderer.startColor = color;
        renderer.endColor = color;
    }

    /// <summary>
    /// Function set rectTransform's pivot without changing local position
    /// </summary>
    /// <param name="rectTransform"></param>
    /// <param name="pivot"></param>
    public static void SetPivotWithoutChangingPosition(this RectTransform rectTransform, Vector2 pivot)
    {
        if (rectTransform == null) return;
        var size = rectTransform.rect.size;
        // Shifts localPosition by the pivot change times the rect size, so the rect stays in place
        // on screen. With size (100,50) and a pivot moving from (0.5,0.5) to (0,0), the delta is
        // (0.5,0.5), so localPosition moves by (-50,-25).
        var deltaPivot = rectTransform.pivot - pivot;
        var deltaPosition = new Vector3(deltaPivot.x * size.x, deltaPivot.y * size.y);
        rectTransform.pivot = pivot;
        rectTransform.localPosition -= deltaPosition;
    }

    /// <summary>
    /// Function convert RectTransform's position to ScreenSpace
    /// </summary>
    public static Vector3 RectTransformToScreenSpace(this RectTransform rtfmRect, Camera cam)
    {
        // WorldToScreenPoint returns a Vector2, which is widened to a Vector3 with a z of 0.
        var screenP = RectTransformUtility.WorldToScreenPoint(cam, rtfmRect.position);
        return screenP;
    }

    /// <summary>
    /// Calculates the rectangle that this transform covers in screen space.
    /// </summary>
    /// <returns>The rectangle that this transform covers in screen space.</returns>
    public static Rect RectTransformToScreenSpace(this RectTransform tfmRect)
    {
        // Treats position as the rect's center and scales the size by lossyScale, so it assumes a
        // centered pivot and no rotation; the rect is built from world position and scaled size.
        var size = Vector2.Scale(tfmRect.rect.size, tfmRect.lossyScale);
        Rect rect = new Rect(tfmRect.position.x - (size.x * 0.5f), tfmRect.position.y - (size.y * 0.5f), size.x, size.y);
        return rect;
    }

    public static void DisplayDialogInEditor(string title, string content, string message)
    {
    }

    public static void JsonToBinary()
    {
        DataContainer<Data.Root>.Reload();
        using (var stream = System.IO.File.Create(Application.persistentDataPath + "/levelData.bin.bytes"))
            new DataBuilder().Serialize(stream, DataContainer<Data.Root>.Data);
    }

    public static Tweener BounceInLocal(this GameObject go, float offsetY, int count, float period = 0.2f, string tweenId = null)
    {
        // Completing earlier tweens on the transform first means localPosition is read at rest
        // rather than mid-bounce, so repeated calls do not drift the rest position.
        HOTween.Complete(go.transform);

        Vector3 onPos = go.transform.localPosition;
        Vector3 offPos = onPos;
        offPos.y += offsetY;

        // The path runs from rest up by offsetY and back down, with a bounce ease, repeated count
        // times.
        TweenParms parms = new TweenParms()
            .Prop("localPosition", new PlugVector3Path(new Vector3[] { onPos, offPos, onPos }, false, PathType.Linear))
            .Ease(EaseType.EaseOutBounce, 10)
            .Loops(count);

        if(tweenId != null)
        {
            parms.Id(tweenId);
        }

        return HOTween.To(go.transform, period, parms);
    }

    /// <summary>
    /// The result depends only on the canvas sizeDelta, because fixed width and height values
    /// replace both arguments. Taking the larger ratio makes the scaled size cover the canvas on
    /// both axes. A 720x1136 canvas gives ratios of 1125 and 1000, so the result is 720x1278.
    /// </summary>
    public static Vector2 FitBackground(float orgW, float orgH, RectTransform rtfmCanvas)
    {
        orgW = 0.64f;
        orgH = 1.136f;

        float scaleX = rtfmCanvas.sizeDelta.x / orgW;
        float scaleY = rtfmCanvas.sizeDelta.y / orgH;
        float scale = Mathf.Max(scaleX, scaleY);

        return new Vector2(orgW * scale, orgH * scale);
    }

    /// <summary>
    /// Reading this property also records today. The local date is added to a JSON list in
    /// PlayerPrefs if absent, and the list is saved back. The value is therefore the number of
    /// distinct calendar days on which the property was read. With two earlier dates stored and
    /// today new, the list grows to three and 3 is returned; a second read on the same day still
    /// returns 3.
    /// </summary>
    public static int ActiveDaysAfterInstall
    {
        get
        {
            int days = 0;
            string DAY_LIST_PKEY = @"CBUtility.ActiveDaysAfterInstall.days";
            string dataDays = PlayerPrefs.GetString(DAY_LIST_PKEY, string.Empty);

            var todayStr = DateTime.Now.ToString("yyyy-MM-dd");
            // A null parse result is replaced by an empty wrapper, so the very first read returns
            // 1.
            var datetimeWrapper = JsonUtility.FromJson<DataTimeWrapper>(dataDays);
            if (datetimeWrapper == null)
            {
                datetimeWrapper = new DataTimeWrapper();
            }

            if (datetimeWrapper.datetimeList.Contains(todayStr ) == false )
            {
                datetimeWrapper.datetimeList.Add( todayStr );
            }

            days = datetimeWrapper.datetimeList.Count;
            dataDays = JsonUtility.ToJson(datetimeWrapper);
            PlayerPrefs.SetString(DAY_LIST_PKEY, dataDays);

            Debugger.Log("[activedaysafterinstall]today : " + todayStr + ", result : " + days, "[DEBUG]", true);

            return days;
        }
    }

    /// <summary>
    /// The list is wrapped in a class because JsonUtility serializes objects, not a bare top-level
    /// list.
    /// </summary>
    [System.Serializable]
    public class DataTimeWrapper
    {
        public List<string> datetimeList = new List<string>();
    }

    /// <summary>
    /// Nothing in this class sets it back to true, so after the first call that passes the running
    /// check, later calls return at once.
    /// </summary>
    private static bool __innerRunFlag = true;
    public static void StopAdManagerSafely()
    {
        if (PriveLio.Context.AdManager.Running == false) return;

        // 가끔 여러번 호출되는 버그가 발견되어 방어코드 추가. (왜인지 모르겠지만 AdManager의 Stop()함수가 여러번 호출되요.)
        if (__innerRunFlag == false)    return;
        __innerRunFlag = false;

        // If an interstitial exists but has not loaded, only the banner is destroyed and
        // AdManager.Stop is not called; the flag stays false either way.
        if( PriveLio.Context.AdManager.InterstitialInst != null && PriveLio.Context.AdManager.InterstitialInst.IsLoadedImpl() == false )
        {
            Debugger.LogWarning( "InterstitialInst.IsLoadedImpl() == false" , "[DEBUG]" , true );
            if( PriveLio.Context.AdManager.BannerInst != null )
            {
                PriveLio.Context.AdManager.BannerInst.Destroy();
            }
            return;
        }
        PriveLio.Context.AdManager.Stop();
    }

    public static void ForceSettingRich(bool value)
    {
        // Stored as "yes" or "no" under a key prefixed with the bundle identifier.
        PlayerPrefs.SetString(NativeInterface.GetBundleIdentifier() + ".isRich", (value ? "yes" : "no"));
    }

    /// <summary>
    /// Collects inventory entries that are non-consumable and owned at least once, except the ids given.
    /// </summary>
    public static List<InventoryItem> GetAllNonConsumableItemList(params string[] productionNameForExcept)
    {
        List<InventoryItem> resultList = new List<InventoryItem>();
        Wallet.inventory.ForEach((InventoryItem inven) =>
        {
            if (inven.consumable == false && inven.count > 0 && Array.IndexOf(productionNameForExcept, inven.id) < 0)
            {
                resultList.Add(inven);
            }
        } );
        return resultList;
    }

    public static bool Gain(string item, int count, string where)
    {
        // Items unknown to Wallet skip both checks and are gained. A non-consumable that is
        // already owned is refused, and consumables are refused while a store restore runs; false
        // tells the caller nothing was granted.
        var inven = Wallet.Get(item);
        if (inven != null)
        {
            if (inven.consumable == false && Wallet.GetItemCount(item) > 0)
            {
                return false;
            }

            if (UGUIStoreService.isRestoreProcessInProgress && inven.consumable)
            {
                return false;
            }
        }

        Wallet.Gain(item, count, where);
        Wallet.Save();

        Debugger.Log("Gain:" + item + "," + count + "," + where, @"[GAIN]", true);
        return true;
    }

    /// <summary>
    /// Reads the private networkAdapterName field of the AdMob interstitial by reflection to tag
    /// the log. The fallback strings record which step failed: no instance, a different
    /// implementation, or no such field. It then logs a churn point with the scene name, plus a
    /// video event.
    /// </summary>
    public static void LogShowInterstitial()
    {
        var interstitial = PriveLio.Context.AdManager.InterstitialInst;

        string adNetworkName = "unknown";
        if (interstitial != null)
        {
            var isd = (interstitial as PriveLio.Promotion.AdMobInterstitialImpl);
            if (isd != null)
            {
                System.Reflection.FieldInfo fi = typeof(PriveLio.Promotion.AdMobInterstitialImpl).GetField("networkAdapterName",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                if (fi != null)
                {
                    adNetworkName = fi.GetValue(isd).ToString();
                }
                else
                {
                    adNetworkName = "unknown_interstitialfield";
                }
            }
            else
            {
                adNetworkName = "unknown_interstitialimpl";
            }
        }
        else
        {
            adNetworkName = "unknown_interstitialinst";
        }

        string currentSceneName = UGUIScene.currentScene != null ? UGUIScene.currentScene.name : "empty";

        // Across this class the first flag is true for show and false for close, and the second is
        // true for interstitials and false for videos.
        LogManager.Log(new ChurnPointLogCreator(adNetworkName, currentSceneName, true, true));
        LogManager.Log(new VideoEventLogCreator());
    }

    /// <summary>
    /// Uses the same network lookup as LogShowInterstitial but logs only the closing churn point,
    /// with no video event.
    /// </summary>
    public static void LogCloseInterstitial()
    {
        var interstitial = PriveLio.Context.AdManager.InterstitialInst;

        string adNetworkName = "unknown";
        if (interstitial != null)
        {
            var isd = (interstitial as PriveLio.Promotion.AdMobInterstitialImpl);
            if (isd != null)
            {
                System.Reflection.FieldInfo fi = typeof(PriveLio.Promotion.AdMobInterstitialImpl).GetField("networkAdapterName",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                if (fi != null)
                {
                    adNetworkName = fi.GetValue(isd).ToString();
                }
                else
                {
                    adNetworkName = "unknown_interstitialfield";
                }
            }
            else
            {
                adNetworkName = "unknown_interstitialimpl";
            }
        }
        else
        {
            adNetworkName = "unknown_interstitialinst";
        }

        string currentSceneName = UGUIScene.currentScene != null ? UGUIScene.currentScene.name : "empty";
        LogManager.Log(new ChurnPointLogCreator(adNetworkName, currentSceneName, false, true));
    }

    public static void ShowVideo(string zone, Action<bool> onClose = null, int level = 0)
    {
        // Defers PostProcessShowVideo by queuing it after one frame through MainThreadKeeper.
        MainThreadKeeper.AddQueueAfterSeveralFrames(1, () => 
        {
            PostProcessShowVideo(zone, onClose, level);
        });
    }

    private static void PostProcessShowVideo(string zone, Action<bool> onClose = null, int level = 0)
    {
        Debugger.Log("PostProcessShowVideo#1", @"[DEBUG]", true);
        // In the editor, or when no video can be shown, onClose is called with true at once, with
        // nothing shown and no churn point logged.
        if (DefineHelper.IsEditor)
        {
            Debugger.Log("PostProcessShowVideo#2", @"[DEBUG]", true);
            if (onClose != null)
            {
                onClose(true);
            }
            return;
        }

        Debugger.Log("PostProcessShowVideo#3", @"[DEBUG]", true);
        if (IsPossibleToShowVideo() == false)
        {
            Debugger.Log("PostProcessShowVideo#4", @"[DEBUG]", true);
            if (onClose != null)
            {
                onClose(true);
            }
            return;
        }

        Debugger.Log("PostProcessShowVideo#5", @"[DEBUG]", true);
        
        string adNetworkName = "unknown";
        var video = PriveLio.Context.AdManager.VideoInst;

        if (video != null)
        {
            Debugger.Log("PostProcessShowVideo#6-1", @"[DEBUG]", true);
            var isd = (video as PriveLio.Promotion.AdMobVideoImpl);
            if (isd != null)
            {
                Debugger.Log("PostProcessShowVideo#7-1", @"[DEBUG]", true);
                System.Reflection.FieldInfo fi = typeof(PriveLio.Promotion.AdMobVideoImpl).GetField("networkAdapterName",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                if (fi != null)
                {
                    Debugger.Log("PostProcessShowVideo#8-1", @"[DEBUG]", true);
                    adNetworkName = fi.GetValue(isd).ToString();
                }
                else
                {
                    Debugger.Log("PostProcessShowVideo#8-2", @"[DEBUG]", true);
                    adNetworkName = "unknown_videofield";
                }
            }
            else
            {
                Debugger.Log("PostProcessShowVideo#7-2", @"[DEBUG]", true);
                adNetworkName = "unknown_videoimpl";
            }
        }
        else
        {
            Debugger.Log("PostProcessShowVideo#6-2", @"[DEBUG]", true);
            adNetworkName = "unknown_videoinst";
        }

        LogManager.Log(new ChurnPointLogCreator(adNetworkName, zone, true, false));

        // The close logs are chained after the caller's callback, so they run only when a callback
        // was given; with a null onClose only the show log is written. Combining the delegates
        // keeps the caller's handler running first.
        if (onClose != null)
        {
            onClose += (success) => 
            {
                LogManager.Log(new ChurnPointLogCreator(adNetworkName, zone, false, false));
                LogManager.Log(new VideoEventLogCreator());
            };
        }
        PriveLio.Context.AdManager.ShowVideo(zone, onClose, level);
    }

    // NOTE: 이 러틴을 통하면 로그가 자동으로 남습니다.
    public static void ProcessBuyPackage(ShopItem item, string page, Action<bool> buyCallback)
    {
        // Cart and checkout logs are written before the purchase starts. The purchase log,
        // carrying the page, is chained after buyCallback and is skipped when buyCallback is null.
        LogManager.Log(new IAPAddToCartLogCreator(item));
        LogManager.Log(new IAPStartCheckoutLogCreator(item));

        if (buyCallback != null)
        {
            buyCallback += (success) => 
            {
                LogManager.Log(new IAPPurchaseLogCreator(success, item, string.Format("page:{0}", page)));
            };
        }

        UGUIStoreService.ProcessBuyItem(item, buyCallback);
    }

    // NOTE: 이 러틴을 통하면 로그가 자동으로 남습니다.
    public static void ProcessBuyItem(ShopItem item, Action<bool> buyCallback)
    {
        // Same flow as ProcessBuyPackage, but the purchase log carries "empty" instead of a page.
        LogManager.Log(new IAPAddToCartLogCreator(item));
        LogManager.Log(new IAPStartCheckoutLogCreator(item));

        if (buyCallback != null)
        {
            buyCallback += (success) =>
            {
                LogManager.Log( new IAPPurchaseLogCreator( success , item , "empty"));
            };
        }

        UGUIStoreService.ProcessBuyItem(item, buyCallback);
    }

    public static bool IsPossibleToShowVideo()
    {
        // In the editor the answer is random and true about half the time, because the integer
        // Random.Range excludes its upper bound and returns 0 or 1.
        if (DefineHelper.IsEditor) return UnityEngine.Random.Range(0, 2) > 0;

        // With no network the answer is false without asking AdManager.
        if (Application.internetReachability == NetworkReachability.NotReachable)
            return false;

        return PriveLio.Context.AdManager.IsPossibleToShowVideo();
    }

    /// <summary>
    /// Prefers the server price and falls back to the local price when the server price is exactly
    /// empty; an unknown item raises an assertion and returns an empty string.
    /// </summary>
    public static string GetItemPrice(string itemName)
    {
        string price = string.Empty;

        ShopItem item = UncleBill.GetShopItemByID( itemName );
        if(item == null )
        {
            Debugger.Assert( false , "item(" + itemName + ") : null" );
            return string.Empty;
        }

        price = item.serverPrice;
        if( string.Empty.Equals( price ) )
        {
            price = item.price;
        }
        
        return price;
    }

    public static void ClickButton(params string[] subParameterArray)
    {
        // Logs a ButtonClickEvent with the given sub-parameters.
        LogManager.Log("ButtonClickEvent", subParameterArray);
    }

    /// <summary>
    /// Converts the banner's pixel height to canvas units by its share of the screen height. A 100
    /// px banner on a 2000 px screen is a share of 0.05, so on a canvas 1136 units tall the result
    /// is 56.8.
    /// </summary>
    public static float GetBannerHeightInUGUIUnit(Canvas canvas)
    {
        float height = AdManager.GetBannerHeightInPixel();
        float scale = height / Screen.height;
        float result = canvas.GetComponent<RectTransform>().sizeDelta.y;

        result *= scale;
        return result;
    }

    /// <summary>
    /// Function it shares image and messages to facebook
    /// </summary>
    /// <param name="routineTarget"></param>
    /// <param name="title"></param>
    /// <param name="message"></param>
    /// <param name="callback"></param>
    public static void ShareImageToFacebook(this MonoBehaviour routineTarget, string title, string message, Action<bool> callback)
    {
        // Runs the capture as a coroutine on the given MonoBehaviour, so it stops if that object
        // is disabled or destroyed first.
        routineTarget.StartCoroutine(CoTakeSnapshot(title, message, callback));
    }

    static IEnumerator CoTakeSnapshot(string title, string message, Action<bool> callback)
    {
        // Waiting for the end of the frame lets ReadPixels copy the fully rendered screen. The
        // texture is then applied and passed with the texts to the native share call, which
        // reports the outcome through callback.
        yield return new WaitForEndOfFrame();

        var width = Screen.width;
        var height = Screen.height;
        var tex = new Texture2D(width, height, TextureFormat.RGB24, true);
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();

        NativeInterface.ShowShare(title, message, tex, callback);
    }
}
