/*
 * Runs the in-app purchase and purchase-restore flows on top of UncleBill and the Wallet.
 * ProcessBuyItem handles only cash-priced items: when the store reports success it grants the
 * item, saves the wallet, and passes the result to the caller. ProcessRestoreAllPurchases raises
 * isRestoreProcessInProgress while ProcessRestoreAllPurchasesDetail asks for confirmation and
 * restores. Restoring grants the rewards of each returned item that is non-consumable or accepted
 * by funcRestoreCondition, and skips rewards the player already holds. The outer callback receives
 * true only when a non-null list of price IDs came back.
 */
using UnityEngine;
using PriveLio.ThirdParty.AdForce;
using PriveLio.Store;
using PriveLio.Diagnostics;
using System.Text;
using System.Security.Cryptography;
using PriveLio;
using System;

public static class UGUIStoreService
{
    /// <summary>
    /// Set just before the restore flow starts and cleared when it reports back, whether it was
    /// cancelled or completed.
    /// </summary>
    public static bool isRestoreProcessInProgress = false;

    /// <summary>
    /// Optional hook taking a shop item id; returning true lets that item's rewards be restored
    /// even when the item is consumable.
    /// </summary>
    public static Func<string, bool> funcRestoreCondition;
    public static void ProcessBuyItem(ShopItem item, System.Action<bool> buyCallback)
    {
        Debugger.Assert(item != null, "item is null");
        Debugger.Assert(item.IsSellable, "item is not sellable :" + item.id);
        Debugger.Log("StoreService.ProcessBuyItem >>> " + item.id);

        // Only cash-priced items reach the store purchase; action-priced and other items only hit
        // asserts, and buyCallback is never called for them.
        if (item.IsCashPrice())
        {
            UncleBill.AskForBuy(item.GetPriceID(), item.consumable, (success) =>
            {
                //ok gain reward items
                if (success)
                {
                    // Rewards are granted and saved only on success. The callback still fires on
                    // failure, carrying false.
                    PriveLio.Wallet.Gain(item, "iap");
                    PriveLio.Wallet.Save();

                }

                Debugger.Log("StoreService.ProcessBuyItem <<< : " + ((success) ? "S" : "F") + " :" + item.id);
                Platform.SafeCallback(buyCallback, success);
            });
        }
        else if (item.IsActionPrice())
        {
            Debugger.Assert(false, "Action Price item buy : " + item.id);
        }
        else
        {
            //1. Cash는 패스
            //2. Coin은 일괄적으로 상품구입형식으로 처리하면 되지만, 트리거상품이므로 별도처리가 필요할수 있음.
            Debugger.Assert(false, "StoreService::ProcessBuyItem - Plz Don't use CoinPrice at ProcessBuyItem!!");
        }
    }

    static void ProcessRestoreAllPurchasesDetail(System.Action<string[]> callback)
    {
        Debugger.Assert(callback != null);
        Debugger.Log("StoreService.ProcessRestoreAllPurchasesDetail >>>");
        Platform.SystemAlert("restore", Locale.GetString("restore_message"), "ok", "cancel", (ok) =>
        {
            if (ok)
            { 
                UncleBill.RestoreAllPurchases((items) =>
                {
                    // A null list skips all granting and leaves the PlayerPrefs restored flag
                    // unwritten; the null is then passed on, and the wrapper turns it into false.
                    if (items != null)
                    {
                        foreach (var priceID in items)
                        {
                            ShopItem sitem = PriveLio.Context.UncleBill.GetShopItemByPriceID(priceID);

                            // Only non-consumable items are restorable by default; consumables
                            // need funcRestoreCondition to accept their id.
                            bool isRestorable = sitem != null && !sitem.consumable;
                            if (sitem != null && funcRestoreCondition != null && funcRestoreCondition(sitem.id)) isRestorable = true;

                            // An item must be known to the store, restorable, and have at least
                            // one reward, otherwise it is logged as skipped.
                            if (CBUtility.IsNotNull(sitem) && isRestorable && CBUtility.IsNotNullAndFilled(sitem.rewards))
                            {
                                Array.ForEach(sitem.rewards, (reward) =>
                                {
                                    var inven_item = PriveLio.Wallet.Get(reward.itemId);

                                    // A reward is granted only when the wallet has no entry for
                                    // it, or holds zero of a non-consumable item. For example, a
                                    // reward item already held with count 1 is left as is, so
                                    // restoring twice does not duplicate it.
                                    if (inven_item == null || (inven_item.count == 0 && !inven_item.consumable) )
                                    {
                                        Debugger.Log("UncleBill.UpdateInventory.. Restoring : " + sitem.name);

                                        // The reward's own count is granted, tagged with the
                                        // source "restore".
                                        CBUtility.Gain(reward.itemId, reward.count, "restore");
                                    }
                                });
                            }
                            else
                            {
                                Debugger.Log("UncleBill.UpdateInventory Skipping Item : " + priceID);
                            }
                        }

                        //restore가 끝났다는 flag를 생성하여 trigger 조건 중 하나로 사용해야함. 
                        //이 트리거 조건은 Bmplatform의 데이터가 아닌 Framework 레벨의 데이터가 되기때문에 PlayerPrefs 를 지역 변수로 사용
                        PlayerPrefs.SetInt("PriveLioPlatform.UncleBill.Restored", 1);
                    }

                    Debugger.Log("StoreService.ProcessRestoreAllPurchasesDetail <<< ");
                    Platform.SafeCallback(callback, items);
                });
            }
            else
            {
                // Cancelling reports null through TaskManager.DoNextFrame rather than calling back
                // inside the alert's handler; null is the same signal as a failed restore.
                TaskManager.DoNextFrame(() =>
                {
                    Platform.SafeCallback(callback, (string[])null);
                }, 1);
            }
        });
    }

    public static void ProcessRestoreAllPurchases(System.Action<bool> callback)
    {
        Debugger.Assert(callback != null);

        // The flag is raised before the alert is shown, so it covers the whole time the user is
        // deciding as well as the store call.
        isRestoreProcessInProgress = true;
        
        ProcessRestoreAllPurchasesDetail(
            (items) =>
            {
                isRestoreProcessInProgress = false;
                // Success means only that a list came back, even when nothing in it was granted.
                Platform.SafeCallback(callback, items != null);
            });
    }

}
