/*
 * Content checks and data generators for the game's levels and in-app purchase setup. Validate
 * uses reflection to find the static bool methods tagged with ValidateMethod, runs each one, and
 * returns false if any failed. The tagged checks pass through level validation, write Android and
 * iOS purchase catalogs as JSON, and scan text data files for keys whose value is only digits.
 * Each catalog is a fixed item list plus one entry per listed package. UpdateIAPRewards is
 * separate: it normalizes shop item rewards in a context and rebuilds its inventory list from
 * them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
using System;
using System.IO;
using System.Text.RegularExpressions;
using PriveLio;

/// <summary>
/// 검증용 객체입니다. Rule Method 를 사용하여 유효성을 검증합니다.
/// </summary>
public class Validator
{
    /// <summary>
    /// Validate invokes tagged static bool methods with no arguments, so a tagged method must take
    /// no parameters.
    /// </summary>
    public class ValidateMethod : Attribute
    {
    }

    [ValidateMethod]
    public static bool ValidateLevels()
    {
        // The result comes straight from EditCtrl.ProcessValidation.
        return EditCtrl.ProcessValidation();
    }

    public class IAPInfo
    {
        public string key;
        public string productid;
        public string referencename;
        public string type;
        public string price;
        public string description;
    }

    /// <summary>
    /// Builds one store entry from a package name. Example: packageName "Ocean" gives pname
    /// "ocean", refname "Ocean", key "oceanpackage", reference name "Ocean Package" and a product
    /// id ending in "stringart.iap.ocean". An empty name throws at pname[0].
    /// </summary>
    private static IAPInfo MakeIAPPackage(bool isAndroid, Data.Package package)
    {
        string pname = package.packageName.ToLower();
        string refname = char.ToUpper(pname[0]).ToString() + pname.Substring(1);
        IAPInfo info = new IAPInfo();
        info.key = pname + "package";

        // Only pages 0 to 3 get a price; any other page leaves price null in the output.
        switch (package.page)
        {
            case 0: info.price = "4.99"; break;
            case 1: info.price = "4.99"; break;
            case 2: info.price = "9.99"; break;
            case 3: info.price = "9.99"; break;
        }

        info.description = string.Format("Buy a \"{0} Package\" and enjoy various levels!", refname);

        // Android and iOS ids differ only in the platform segment of the prefix.
        info.productid = (isAndroid ? "com.privelio.go." : "com.privelio.ap.") + "stringart.iap." + pname;
        info.referencename = refname + " Package";
        info.type = "Non-Consumable";
        return info;
    }

    private static List<IAPInfo> MakeDefaultItems(bool isAndroid)
    {
        // Entries are written with the Android prefix. Some pairs share one product id but differ
        // in key and type.
        List<IAPInfo> list = new List<IAPInfo>()
        {
            new IAPInfo(){ description = "Buy a Starter Package.", key="starterPackage", price= "1.99", productid="com.privelio.go.stringart.iap.starter", referencename="Starter Package", type="Non-Consumable", },
            new IAPInfo(){ description = "You can remove the Ad.", key="adfree", price= "1.99", productid="com.privelio.go.stringart.iap.adfree", referencename="Remove ADs", type="Non-Consumable" },
            new IAPInfo(){ description = "Buy 10 Hints.", key="hint10", price= "0.99", productid="com.privelio.go.stringart.iap.hint10", referencename="10 Hints", type="Consumable" },
            new IAPInfo(){ description = "Buy 55 Hints.", key="hint55", price= "4.99", productid="com.privelio.go.stringart.iap.hint55", referencename="55 Hints", type="Consumable" },
            new IAPInfo(){ description = "Buy 110 Hints.", key="hint110", price= "9.99", productid="com.privelio.go.stringart.iap.hint110", referencename="110 Hints", type="Consumable" },
            new IAPInfo(){ description = "Christmas Line 1(Event)", key="line_christmas1", price= "9.99", productid="com.privelio.go.stringart.iap.linechristmas1", referencename="Line Christmas1", type="Consumable" },
            new IAPInfo(){ description = "Christmas Line 1", key="line_christmas1_IAP", price= "9.99", productid="com.privelio.go.stringart.iap.linechristmas1", referencename="Line Christmas1", type="Non-Consumable" },
            new IAPInfo(){ description = "Christmas Line 3", key="line_christmas3", price= "9.99", productid="com.privelio.go.stringart.iap.linechristmas3", referencename="Line Christmas3", type="Consumable" },
            new IAPInfo(){ description = "Christmas Line 2(Event)", key="line_christmas2", price= "9.99", productid="com.privelio.go.stringart.iap.linechristmas2", referencename="Line Christmas2", type="Consumable" },
            new IAPInfo(){ description = "Christmas Dot 1(Event)", key="dot_christmas1", price= "9.99", productid="com.privelio.go.stringart.iap.dotchristmas1", referencename="Dot Christmas1", type="Consumable" },
            new IAPInfo(){ description = "Christmas Dot 1", key="dot_christmas1_IAP", price= "9.99", productid="com.privelio.go.stringart.iap.dotchristmas1", referencename="Dot Christmas1", type="Non-Consumable" },
            new IAPInfo(){ description = "Christmas Dot 2(Event)", key="dot_christmas2", price= "9.99", productid="com.privelio.go.stringart.iap.dotchristmas2", referencename="Dot Christmas2", type="Consumable" },
            new IAPInfo(){ description = "Christmas Board 1(Event)", key="board_christmas1", price= "9.99", productid="com.privelio.go.stringart.iap.boardchristmas1", referencename="Board Christmas1", type="Consumable" },
            new IAPInfo(){ description = "Christmas Board 1", key="board_christmas1_IAP", price= "9.99", productid="com.privelio.go.stringart.iap.boardchristmas1", referencename="Board Christmas1", type="Non-Consumable" },
            new IAPInfo(){ description = "Star 1", key="star1", price= "9.99", productid="com.privelio.go.stringart.iap.star1", referencename="Star1", type="Consumable" },
            new IAPInfo(){ description = "You can get 3 Christmas style Skin Items", key="christmasSkinPackage", price= "2.99", productid="com.privelio.go.stringart.iap.christmaspackage", referencename="Christmas Package", type="Non-Consumable" },
        };

        // For iOS the prefix is rewritten in place on each entry; the list is built fresh on each
        // call, so the Android list is unaffected.
        if (isAndroid == false)
        {
            for (int i = 0; i < list.Count; i++)
            {
                list[i].productid = list[i].productid.Replace("com.privelio.go", "com.privelio.ap");
            }
        }

        return list;
    }

    /// <summary>
    /// Always returns true; a write failure throws instead of returning false.
    /// </summary>
    [ValidateMethod]
    public static bool ValidateIAPKeys()
    {
        // Android 용
        string resultpath = Application.dataPath.Replace("Assets", "keys/iap.android.json");
        // Created once here; the iOS file goes to the same directory.
        Directory.CreateDirectory(Path.GetDirectoryName(resultpath));
        List<IAPInfo> list = MakeDefaultItems(true);
        for (int i = 0; i < DataContainer<Data.Root>.Data.packageArray.Length; i++)
        {
            Data.Package package = DataContainer<Data.Root>.Data.packageArray[i];

            // Only packages listed on the package scene get a store entry.
            if (package.listedOnPackageScene == false) continue;

            list.Add(MakeIAPPackage(true, package));
        }
        var json = JsonFx.Json.JsonWriter.Serialize(list);
        File.WriteAllText(resultpath, json);


        // iOS 용
        resultpath = Application.dataPath.Replace("Assets", "keys/iap.ios.json");
        list = MakeDefaultItems(false);
        for (int i = 0; i < DataContainer<Data.Root>.Data.packageArray.Length; i++)
        {
            Data.Package package = DataContainer<Data.Root>.Data.packageArray[i];

            if (package.listedOnPackageScene == false) continue;

            list.Add(MakeIAPPackage(false, package));
        }
        json = JsonFx.Json.JsonWriter.Serialize(list);
        File.WriteAllText(resultpath, json);

        return true;
    }

    /// <summary>
    /// Rewrites the first reward of recognized shop items, then rebuilds context.inventoryItems
    /// from the first reward of every item, so every shop item needs at least one reward.
    /// </summary>
    public static void UpdateIAPRewards(UncleBillContext context)
    {
        // 아이템에 따라 수량 조절
        for (int i = 0; i < context.shopItems.Length; i++)
        {
            // Star and hint items keep their reward object and get its id and count set; the two
            // packages get a new reward object in its place. Other ids are left unchanged.
            switch (context.shopItems[i].id)
            {
                case "star1": 
                    context.shopItems[i].rewards[0].itemId = "star"; 
                    context.shopItems[i].rewards[0].count = 1; break;
                case "hint10": 
                    context.shopItems[i].rewards[0].itemId = "hint"; 
                    context.shopItems[i].rewards[0].count = 10; break;
                case "hint55": 
                    context.shopItems[i].rewards[0].itemId = "hint"; 
                    context.shopItems[i].rewards[0].count = 55; break;
                case "hint110": 
                    context.shopItems[i].rewards[0].itemId = "hint"; 
                    context.shopItems[i].rewards[0].count = 110; break;
                case "starterPackage":
                    context.shopItems[i].rewards[0] = new ShopItem.Package() { itemId = "starterPackage", count = 1 };
                    break;
                case "christmasSkinPackage":
                    context.shopItems[i].rewards[0] = new ShopItem.Package() { itemId = "christmasSkinPackage", count = 1 };
                    break;
            }
        }

        // One inventory entry per distinct reward id, first occurrence wins, with count starting
        // at 0. Example: hint10, hint55 and hint110 all reward "hint", giving one hint entry. A
        // repeated id with a different consumable flag triggers the assert.
        List<InventoryItem> inventoryItems = new List<InventoryItem>();
        for (int i = 0; i < context.shopItems.Length; i++)
        {
            var shopItem = context.shopItems[i];
            var compInvItem = inventoryItems.Find(inventory => inventory.id.Equals(shopItem.rewards[0].itemId));

            if (compInvItem != null)
            {
                PriveLio.Diagnostics.Debugger.Assert(compInvItem.consumable == shopItem.consumable, "설정이 잘못된 아이템이 있음 : " + compInvItem.id + "," + shopItem.consumable);
                continue;
            }
            var inventory = new InventoryItem();
            inventory.id = shopItem.rewards[0].itemId;
            inventory.name = shopItem.rewards[0].itemId;
            inventory.count = 0;
            inventory.consumable = shopItem.consumable;
            inventoryItems.Add(inventory);
        }
        // Replaces the previous inventory array entirely.
        context.inventoryItems = inventoryItems.ToArray();
    }

    public static bool Validate()
    {
        // Static methods of any visibility are searched, so private checks can be tagged too.
        BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        MethodInfo[] methods = typeof(Validator).GetMethods(flags);
        List<MethodInfo> list = new List<MethodInfo>(methods);

        // Keeps only tagged methods returning bool; the attribute lookup includes inherited
        // attributes.
        list.RemoveAll(delegate(MethodInfo item)
        {
            object[] attrs = item.GetCustomAttributes(typeof(ValidateMethod), true);

            if (attrs == null || attrs.Length == 0) return true;

            // return type Check
            if (item.ReturnType != typeof(bool)) return true;

            return false;
        });

        // check..
        bool bRet = true;

        // Every check runs even after one fails. The order follows GetMethods, which .NET does not
        // guarantee.
        for (int i = 0, rangeI = list.Count; i < rangeI; ++i)
        {
            // The cast relies on the bool return type filtered for above.
            if (!((bool)list[i].Invoke(null, null))) bRet = false;
        }

        return bRet;
    }

    [ValidateMethod]
    public static bool ValidatePackageKey()
    {
        // 패키지 디렉토리 파일을 읽음.
        string leveldir = Application.dataPath + "/Data/text";
        // A missing data folder counts as passing.
        if (!Directory.Exists(leveldir)) return true;
        string[] textFiles = Directory.GetFiles(leveldir, "*.txt");

        bool result = true;
        foreach (string filepath in textFiles)
        {
            string data = File.ReadAllText(filepath);

            // 숫자로 끝나는 string 인지 검사
            MatchCollection mc = Regex.Matches(data, @"""key""\s*:\s*""[0-9]+""");

            // Only the first offending key per file is logged; the remaining files are still
            // scanned and the result stays false.
            for (int i = 0, rangeI = mc.Count; i < rangeI; ++i)
            {
                if (mc[i].Success == true)
                {
                    Debugger.LogError("유효성 검사 실패! \n텍스트 파일 : " + filepath + ",\t" + mc[i].Value);
                    result = false;
                    break;
                }
            }
        }
        return result;
    }
}
