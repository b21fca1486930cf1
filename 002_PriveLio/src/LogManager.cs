/*
 * Turns game moments into analytics events: each LogCreator subclass fixes an event name and the
 * order of its values when it is constructed, and LogManager.Log hands the name and values to
 * DWATTHelper. The string overload passes its values as given, while the creator overload passes
 * the creator's object values, numbers included.
 */
using System.Collections.Generic;
using PriveLio;

// Sends analytics events: an event name and its values, handed on to DWATTHelper
// (which passes them to Firebase Analytics as well).
public static class LogManager
{
	public static void Log(string eventName, params string[] values)
	{
		DWATTHelper.logEvent(eventName, values);
	}

	public static void Log(LogCreator creator)
	{
		DWATTHelper.logEvent(creator.eventName, creator.values);
	}
}

// Builds one analytics event from what the game knows at the time.
public abstract class LogCreator
{
	public readonly string eventName;
	public readonly object[] values;

	/// <summary>
	/// Values are stored in the order the subclass passes them, and that order is the event's
	/// format.
	/// </summary>
	protected LogCreator(string eventName, params object[] values)
	{
		this.eventName = eventName;
		this.values = values;
	}
}

public class ContentViewLogCreator : LogCreator
{
	public ContentViewLogCreator(string contentName) : base("ContentView", contentName) { }
}

// Each entry of the map becomes one "key=value" value.
public class GenericLogCreator : LogCreator
{
	public GenericLogCreator(string eventName, Dictionary<string, object> map) : base(eventName, Entries(map)) { }

	/// <summary>
	/// Example: a map of a to 1 and b to null gives "a=1" and "b=", in the order the dictionary
	/// enumerates its entries.
	/// </summary>
	static object[] Entries(Dictionary<string, object> map)
	{
		var entries = new List<object>();
		foreach (var pair in map)
			entries.Add(pair.Key + "=" + pair.Value);
		return entries.ToArray();
	}
}

public class LevelStartLogCreator : LogCreator
{
	public LevelStartLogCreator(string stageName, string packageName, int levelIndex, int totalLevelIndex)
		: base("LevelStart", stageName, packageName, levelIndex, totalLevelIndex) { }
}

public class LevelEndLogCreator : LogCreator
{
	/// <summary>
	/// isClear is sent as 1 or 0, between moveCount and starCount.
	/// </summary>
	public LevelEndLogCreator(string stageName, string packageName, int levelIndex, int useHintCount, int refreshCount,
		float clearTime, int moveCount, bool isClear, int starCount, int totalLevelIndex)
		: base("LevelEnd", stageName, packageName, levelIndex, useHintCount, refreshCount,
			clearTime, moveCount, isClear ? 1 : 0, starCount, totalLevelIndex) { }
}

// Days since install and the levels cleared so far.
public class ClearLevelDayByDayLogCreator : LogCreator
{
	/// <summary>
	/// Both values are read when the object is constructed.
	/// </summary>
	public ClearLevelDayByDayLogCreator()
		: base("ClearLevelDayByDay", Profile.DaysAfterInstall, ClearPuzzleContainer.GetAllClearedLevel().Count) { }
}

public class ChurnPointLogCreator : LogCreator
{
	/// <summary>
	/// Values go out as ad kind, show or close, network, then place, which differs from the
	/// parameter order.
	/// </summary>
	public ChurnPointLogCreator(string adNetworkName, string where, bool isShow, bool isInterstitial)
		: base("ChurnPoint", isInterstitial ? "interstitial" : "video", isShow ? "show" : "close", adNetworkName, where) { }
}

public class VideoEventLogCreator : LogCreator
{
	public VideoEventLogCreator() : base("VideoEvent", Profile.DaysAfterInstall) { }
}

public class IAPAddToCartLogCreator : LogCreator
{
	public IAPAddToCartLogCreator(ShopItem item) : base("IAPAddToCart", item.id, item.price) { }
}

public class IAPStartCheckoutLogCreator : LogCreator
{
	public IAPStartCheckoutLogCreator(ShopItem item) : base("IAPStartCheckout", item.id, item.price) { }
}

public class IAPPurchaseLogCreator : LogCreator
{
	/// <summary>
	/// The outcome goes first as "success" or "fail", then the item's id and price and where the
	/// purchase happened.
	/// </summary>
	public IAPPurchaseLogCreator(bool success, ShopItem item, string where)
		: base("IAPPurchase", success ? "success" : "fail", item.id, item.price, where) { }
}
