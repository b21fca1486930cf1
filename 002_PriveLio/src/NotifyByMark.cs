/*
 * Decides whether the daily, event and special-offer buttons and the package pages show a "new"
 * mark, using PlayerPrefsHelper keys as clicked markers. Button markers include the local date, so
 * each button's mark returns on a new day. Package and page markers have no date and stay hidden
 * once written. Each Update method reads a marker and the matching Set…AsClicked method writes the
 * same key, so both must build it identically.
 */
using PriveLio.Diagnostics;
using Data;
using Holoville.HOTween;
using System.Collections.Generic;
using UnityEngine;

public class NotifyByMark
{
	private const string DAILY_KEY = "daily.clicked";
	public const string NEW_MARK_MAINSCENE_PACK_FORMAT = "key.mainscene.newpackage.{0}.{1}";
	private const string CHRISTMAS_KEY = "christmas.clicked";
	private const string SPECIAL_OFFER_KEY = "specialoffer.clicked";

	public void UpdateDailyButtonMark(GameObject objTarget)
	{
		// The key joins the prefix with today's date text, so a click on an earlier day does not
		// hide today's mark.
		var storedDate = string.Format("key.newcontent.{0}", DAILY_KEY) + System.DateTime.Now.ToString("yyyy/MM/dd");
		var markIsHidden = PlayerPrefsHelper.HasKey(storedDate);
		// The pulse tween starts only when the mark goes from inactive to shown, so repeated calls
		// while it is visible start no further tweens.
		if (!markIsHidden && !objTarget.activeSelf)
		{
			objTarget.transform.localScale = Vector3.one;
			// Scales from 1 to 1.1 over one second, and Loops(-1) repeats the tween without end.
			var parms = new TweenParms().Prop("localScale", new Vector3(1.1f, 1.1f, 1f)).Loops(-1);
			HOTween.To(objTarget.transform, 1f, parms);
		}
		objTarget.SetActiveOptimizely(!markIsHidden);
	}

	public void SetDailyMarkAsClicked()
	{
		var today = System.DateTime.Now.ToString("yyyy/MM/dd");
		var storedDate = string.Format("key.newcontent.{0}", DAILY_KEY) + today;
		PlayerPrefsHelper.intValue[storedDate] = 1;
	}

	#region [ New Mark ]

	/// <summary>
	/// Packages on this list never show a new mark.
	/// </summary>
	public static readonly List<string> exceptMarkList = new List<string>() { "Oak", "Spruce", "Pine", "Maple", "Bamboo" };

	public bool IsPossibleToShowNewMark(string packageName, string localKey)
	{
		var isExceptPackage = exceptMarkList.Contains(packageName);
		if (isExceptPackage)
		{
			return false;
		}

		return !PlayerPrefsHelper.HasKey(localKey);
	}

	public string MakePackageKey(string packName)
	{
		return string.Format("key.newcontent.{0}", packName);
	}

	public bool ExistsNewLevels(int page)
	{
		bool result = false;
		var countPurePackage = 0;
		for (int i = 0; i < DataContainer<Root>.Data.packageArray.Length; i++)
		{
			Package pack = DataContainer<Root>.Data.packageArray[i];
			if (!pack.listedOnPackageScene)
			{
				continue;
			}
			if (pack.page != page)
			{
				continue;
			}

			countPurePackage++;
			var packageKey = this.MakePackageKey(pack.packageName);
			bool showNewMark = this.IsPossibleToShowNewMark(pack.packageName, packageKey);
			if (showNewMark)
			{
				result = true;
			}
		}

		// The page key includes how many listed packages the page holds. For example, page 2 with
		// 5 packages uses key.mainscene.newpackage.2.5, so adding a package makes a new key and
		// brings the mark back.
		var pageKey = string.Format(NEW_MARK_MAINSCENE_PACK_FORMAT, page, countPurePackage);
		var hideMark = PlayerPrefsHelper.HasKey(pageKey);
		// The page shows its mark only when some package on it is still unclicked and the page key
		// is absent.
		return result && !hideMark;
	}

	public void MarkPackageButtonAsClicked(int page)
	{
		var countPackage = 0;
		// Must count packages exactly as ExistsNewLevels does, or the key written here will not
		// match the one it checks.
		for (int i = 0; i < DataContainer<Root>.Data.packageArray.Length; i++)
		{
			var pack = DataContainer<Root>.Data.packageArray[i];
			if (!pack.listedOnPackageScene)
			{
				continue;
			}
			if (pack.page != page)
			{
				continue;
			}

			countPackage++;
		}

		var pageKey = string.Format(NEW_MARK_MAINSCENE_PACK_FORMAT, page, countPackage);

		PlayerPrefsHelper.intValue[pageKey] = 1;
	}

	#endregion

	#region [ 크리스마스 이벤트 ]

	public void UpdateChristmasButtonMark(GameObject objTarget)
	{
		// Follows the same dated-key pattern as the daily button, with its own prefix.
		var storedDate = string.Format("key.newcontent.{0}", CHRISTMAS_KEY) + System.DateTime.Now.ToString("yyyy/MM/dd");
		var markIsHidden = PlayerPrefsHelper.HasKey(storedDate);
		if (!markIsHidden && !objTarget.activeSelf)
		{
			objTarget.transform.localScale = Vector3.one;
			var parms = new TweenParms().Prop("localScale", new Vector3(1.1f, 1.1f, 1f)).Loops(-1);
			HOTween.To(objTarget.transform, 1.0f, parms);
		}
		objTarget.SetActiveOptimizely(!markIsHidden);
	}

	public void SetChristmasMarkAsClicked()
	{
		var today = System.DateTime.Now.ToString("yyyy/MM/dd");
		var storedDate = string.Format("key.newcontent.{0}", CHRISTMAS_KEY) + today;
		PlayerPrefsHelper.intValue[storedDate] = 1;
	}

	#endregion

	#region [ 특별 혜택 ]

	public void UpdateSpecialOfferButtonMark(GameObject objTarget)
	{
		var storedDate = string.Format("key.newcontent.{0}", SPECIAL_OFFER_KEY) + System.DateTime.Now.ToString("yyyy/MM/dd");
		var markIsHidden = PlayerPrefsHelper.HasKey(storedDate);
		if (!markIsHidden && !objTarget.activeSelf)
		{
			objTarget.transform.localScale = Vector3.one;
			var parms = new TweenParms().Prop("localScale", new Vector3(1.1f, 1.1f, 1f)).Loops(-1);
			HOTween.To(objTarget.transform, 1.0f, parms);
		}
		objTarget.SetActiveOptimizely(!markIsHidden);
	}

	public void SetSpecialOfferMarkAsClicked()
	{
		var today = System.DateTime.Now.ToString("yyyy/MM/dd");
		var storedDate = string.Format("key.newcontent.{0}", SPECIAL_OFFER_KEY) + today;
		PlayerPrefsHelper.intValue[storedDate] = 1;
	}

	#endregion
}
