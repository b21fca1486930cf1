// The store popup as its prefab holds it: a vertical list tall enough for the data's rows, whose content holds
// the one row cell the list copies (its item kinds as blank children, a price label, a name label, a buy button).
using TMPro;
using UnityEngine;

public static class StoreArt
{
	public static void Register()
	{
		Engine.RegisterPrefabArt("Popup/StorePopup", go =>
		{
			SnapScrollRect list = go.GetComponent<StorePopupHandler>().scrollRoot;
			list.horizontal = false;
			((RectTransform)list.transform).sizeDelta = new Vector2(640f, 620f);
			list.content = (RectTransform)Child<Transform>(list.gameObject, "Content");
			StoreItemHandler row = Child<StoreItemHandler>(list.content.gameObject, "StoreItem");
			foreach (var field in typeof(StoreItemHandler).GetFields())
				if (field.FieldType == typeof(GameObject))
					field.SetValue(row, Child<Transform>(row.gameObject, field.Name).gameObject);
			row.lblPriceArray = new[] { Child<TextMeshProUGUI>(row.gameObject, "Price") };
			row.lblCountArray = new[] { Child<TextMeshProUGUI>(row.gameObject, "Name") };
			row.btnPurchaseArray = new[] { Child<UGUIButton>(row.gameObject, "Buy") };
		});
	}

	static T Child<T>(GameObject parent, string name) where T : Component
	{
		var child = new GameObject(name);
		child.transform.SetParent(parent.transform, false);
		return child.GetComponent<T>() ?? child.AddComponent<T>();
	}
}
