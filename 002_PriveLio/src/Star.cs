/*
 * Holds the player's star balance as an encoded string in data and persists it in PlayerPrefs
 * under GetItemKey. Load reads the stored string and defaults to the code for zero. Gain and Use
 * decode the balance with CBUtility.ToSecureInt, adjust it, re-encode it with ToSecureStr and
 * write PlayerPrefs straight away. GetItemKey and GetWalletKey are virtual, so a subclass can keep
 * its balance under other keys.
 */
using UnityEngine;

public class Star
{
    /// <summary>
    /// Starts as the map's code for zero, which matches the default Load uses.
    /// </summary>
    public string data = SimpleSecureValue.matchedMap[0];
    public int backupCount;

    public Star()
    {
    }

    public bool WithPriveLioWallet {
        get { return false; }
    }

    public int Count {
        get {
            return CBUtility.ToSecureInt(data);
        }
    }

    public virtual string GetItemKey()
    {
        return $"key.money.star";
    }

    public virtual string GetWalletKey()
    {
        return "star";
    }

    public void Load()
    {
        data = PlayerPrefs.GetString(GetItemKey(), SimpleSecureValue.matchedMap[0]);
        if (WithPriveLioWallet)
        {
            backupCount  = PriveLio.Wallet.GetItemCount(GetWalletKey());
        }
        LogManager.Log("starWallet", "Load", data, CBUtility.ToSecureInt(data).ToString());
        Debugger.Log($"Load:{data}({CBUtility.ToSecureInt(data)})", "starWallet", true);
    }

    public void Save()
    {
        PlayerPrefs.SetString(GetItemKey(), data);
        if (WithPriveLioWallet)
        {
            PriveLio.Wallet.Save();
        }
        LogManager.Log("starWallet", "Save", data, CBUtility.ToSecureInt(data).ToString());
        Debugger.Log($"Save:{data}({CBUtility.ToSecureInt(data)})","starWallet", true);
    }

    public int GetTotalStarCount()
    {
        int packageStar = DataContainer<Data.Root>.Data.GetTotalStarCount();
        // The total adds stars earned across packages to the spendable balance.
        return packageStar + CBUtility.ToSecureInt(data);
    }

    public void Gain(int count, string where)
    {
        int remain = CBUtility.ToSecureInt(data) + count;

        string remainStr = CBUtility.ToSecureStr(remain);
        PlayerPrefs.SetString(GetItemKey(), remainStr);
        data = remainStr;

        LogManager.Log("starWallet", "Gain", CBUtility.ToSecureStr(count), count.ToString(), where);
        Debugger.Log($"Gain:{count},Remain:{CBUtility.ToSecureStr(remain)}({remain})", "starWallet", true);

        if (WithPriveLioWallet)
        {
            PriveLio.Wallet.Gain(GetWalletKey(), count);
        }
    }

    public bool Use(int count)
    {
        int remain = CBUtility.ToSecureInt(data) - count;
        // The balance never goes negative here. With 5 stars, Use(7) computes remain -2, returns
        // false, and leaves data and PlayerPrefs unchanged.
        bool hasEnough = remain >= 0;
        if (hasEnough)
        {
            string remainStr = CBUtility.ToSecureStr(remain);
            PlayerPrefs.SetString(GetItemKey(), remainStr);
            data = remainStr;
            if (WithPriveLioWallet)
            {
                PriveLio.Wallet.Use(GetWalletKey(), count);
            }
            LogManager.Log("starWallet", "Use", CBUtility.ToSecureStr(count), count.ToString());
            Debugger.Log($"Use:true, Remain:{remain}({CBUtility.ToSecureStr(remain)})","starWallet", true);
        }
        else
        {
            LogManager.Log("starWallet", "UseFailed", CBUtility.ToSecureStr(count), count.ToString());
            Debugger.Log($"Use:false, Remain:{CBUtility.ToSecureStr(remain)}","starWallet", true);
        }

        return hasEnough;
    }
}
