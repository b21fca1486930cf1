/*
 * Runs the purchase and restore flows against the store layer and credits the wallet with what
 * they return. A cash-priced buy asks the store, then on success grants and saves the item before
 * reporting back. A restore first asks the user to confirm, then grants each non-consumable
 * purchase the wallet does not yet hold. The bool restore wraps the detailed one.
 */
using PriveLio;

using System;

using PriveLio.Store;

public static class StoreService
{
    /// <summary>
    /// Only cash-priced items complete here; for action or coin prices the assert fires and
    /// buyCallback is never invoked, so callers must route those items elsewhere.
    /// </summary>
    public static void ProcessBuyItem(ShopItem item, Action<bool> buyCallback)
    {
        Debugger.Assert(item != null, "item is null");
        Debugger.Assert(item.IsSellable, "item is not sellable :" + item.id);

        Debugger.Log("StoreService.ProcessBuyItem >>> " + item.id);

        if (item.IsCashPrice())
        {
            UncleBill.AskForBuy(item.GetPriceID(), item.consumable, success => 
            {
                // The wallet is saved before the callback so the grant is stored when the caller
                // reacts; a failed buy skips the grant and still reports false.
                if (success)
                {
                    Wallet.Gain(item, "iap");
                    Wallet.Save();
                }

                Debugger.Log("StoreService.ProcessBuyItem <<< : " + (success ? "S" : "F") + " :" + item.id);
                Platform.SafeCallback(buyCallback, success);
            });
        }
        else if (item.IsActionPrice())
        {
            Debugger.Assert(false, "Action Price item buy : " + item.id);
        }
        else
        {
            Debugger.Assert(false, "StoreService::ProcessBuyItem - Plz Don't use CoinPrice at ProcessBuyItem!!");
        }
    }

    // It will show popup and give all no consumable product related to user.
    // And give callback null when cancel.
    public static void ProcessRestoreAllPurchasesDetail(System.Action<string[]> callback)
    {
        Debugger.Assert(callback != null);
        Debugger.Log("StoreService.ProcessRestoreAllPurchasesDetail >>>");
        Platform.SystemAlert("restore", Locale.GetString("restore_message"),
        // Ok
        "ok", "cancel", (ok) => 
        {
            if(ok)
            {
                UncleBill.RestoreAllPurchases(items => 
                {
                    if(items != null)
                    {
                        foreach(var priceID in items)
                        {
                            var shopItem = Context.UncleBill.GetShopItemByPriceID(priceID);
                            if(shopItem != null && !shopItem.consumable)
                            {
                                // Only the first reward is checked, so every item reaching this
                                // line needs at least one reward.
                                var reward = shopItem.rewards[0];

                                var inven = Wallet.Get(reward.itemId);
                                // Grants only when the wallet holds none of that reward, so a
                                // product restored twice is not granted twice; a count of 1 skips
                                // it.
                                if(inven == null || inven.count == 0)
                                {
                                    UnityEngine.Debug.Log("UncleBill.UpdateInventory.. Restoring : " + shopItem.name);
                                    Wallet.Gain(shopItem, "restore");
                                }
                            }
                            else
                            {
                                // 상품이 없거나, consumable이라면, 패스
                                UnityEngine.Debug.Log("UncleBill.UpdateInventory Skipping Item : " + priceID);
                            }
                        }
                        // The flag is set only when the store returned a list, even an empty one;
                        // a null result leaves it unset and passes null to the callback.
                        UnityEngine.PlayerPrefs.SetInt("PriveLioPlatform.UncleBill.Restored", 1);
                    }
                    Debugger.Log("StoreService.ProcessRestoreAllPurchasesDetail <<< ");
                    Platform.SafeCallback(callback, items);
                });
            }
            else
            {
                // Cancle을 눌렀으면 바로 실행
                // 곧바로 끝낼 경우 로딩창을 보이려다가 Cancel할 경우 문제가 된다...
                // 1frame 기다렸다가 끝날 뿐이니, 잠깐 로딩창이 있었다가 사라지지만
                // 로딩이 끝나지 않고 사라지면 큰 문제가 발생하거나 알 수 없는 오작동을 할 수 있기때문에 이렇게 처리한다.
                TaskManager.DoNextFrame(() => 
                {
                    Platform.SafeCallback(callback, null);
                }, 1);
            }
        });
    }

    public static void ProcessRestoreAllPurchases(System.Action<bool> callback)
    {
        Debugger.Assert(callback != null);
        ProcessRestoreAllPurchasesDetail((items) =>
        {
            // True for any non-null list, including an empty one; false on cancel or on a null
            // restore result.
            Platform.SafeCallback(callback, items != null);
        });
    }
}
