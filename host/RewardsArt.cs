// The reward popups' art as their prefabs hold it: the children and lists their code indexes (the roulette's
// reward slots "0".."7" and star counter, the seven day slots, the setting switches, the special offer's button
// sprites, the watch-more video button) and the about-us gallery: a horizontal scroll over its content, which
// holds one ClearPuzzleContainer cell.
using UnityEngine;
using UnityEngine.UI;

public static class RewardsArt
{
	public static void Register()
	{
		Engine.RegisterPrefab("Prefab/ClearPuzzleContainer", typeof(ClearPuzzleContainer));
		Engine.RegisterPrefabArt("Popup/RoulettePopup", go =>
		{
			RoulettePopupHandler roulette = go.GetComponent<RoulettePopupHandler>();
			for (int i = 0; i < Roulette.rewardList.Count; i++)
				Child(roulette.objAnimationStartPointSource, i.ToString()).AddComponent<Image>();
			Child(roulette.objStarCountRoot, "sprStar (1)");
		});
		Engine.RegisterPrefabArt("Popup/SevenDayRewardPopup", go =>
		{
			SevenDayRewardPopupHandler popup = go.GetComponent<SevenDayRewardPopupHandler>();
			popup.tfmItemParentArray = new Transform[SevenDayRewardPopupHandler.REWARD_DAY_COUNT];
			for (int i = 0; i < popup.tfmItemParentArray.Length; i++)
				popup.tfmItemParentArray[i] = Child(go, "Day" + (i + 1)).transform;
		});
		Engine.RegisterPrefabArt("Popup/SpecialOfferPopup", go =>
			go.GetComponent<SpecialOfferPopupHandler>().buttonImages = new[] { new Sprite(), new Sprite() });
		Engine.RegisterPrefabArt("Popup/SpecialOfferWatchMorePopup", go =>
			go.GetComponent<SpecialOfferWatchMorePopupHandler>().btnVideoArray = new[] { Child(go, "btnVideo").AddComponent<UGUIButton>() });
		Engine.RegisterPrefabArt("Popup/SettingPopup", go =>
		{
			SettingPopupHandler setting = go.GetComponent<SettingPopupHandler>();
			setting.objMusicArray = new[] { Child(go, "MusicOn"), Child(go, "MusicOff") };
			setting.objSoundArray = new[] { Child(go, "SoundOn"), Child(go, "SoundOff") };
			setting.objNotificationArray = new[] { Child(go, "NotificationOn"), Child(go, "NotificationOff") };
		});
		Engine.RegisterPrefabArt("Popup/AboutUsPopup", go =>
		{
			AboutUsPopupHandler about = go.GetComponent<AboutUsPopupHandler>();
			about.rtfmContent.SetParent(about.scrollRoot.transform, false);
			about.scrollRoot.content = about.rtfmContent;
			about.scrollRoot.horizontal = true;
			Resources.Load<GameObject>("Prefab/ClearPuzzleContainer").transform.SetParent(about.rtfmContent, false);
		});
	}

	static GameObject Child(GameObject parent, string name)
	{
		var child = new GameObject(name);
		child.transform.SetParent(parent.transform, false);
		return child;
	}
}
