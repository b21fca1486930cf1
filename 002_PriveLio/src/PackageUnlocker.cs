/*
 * Brings each listed pack's saved flags up to date from progress. A pack counts as cleared once
 * its last level is cleared. A pack unlocks when it asks for no stars and no prerequisite, when
 * the wallet holds its store item, or when the player's total stars meet its star count and its
 * prerequisite pack is cleared; a named prerequisite that is not found keeps it locked. Packs are
 * never relocked here, and a record is saved only when a flag changes.
 */
using System;


public class PackageUnlocker
{
    public void UpdatePackageClearStatus()
    {
        Array.ForEach(DataContainer<Data.Root>.Data.packageArray, pack =>
        {
            if (!pack.listedOnPackageScene)
            {
                return;
            }

            if (pack.@record.isCleared)
            {
                return;
            }

            if (pack.levelArray[pack.levelArray.Length - 1].@record.isCleared)
            {
                pack.@record.isCleared = true;
                pack.SaveContext();
            }
        });
    }

    public void UpdatePackageLockingStatus()
    {
        // Example: 12 stars unlock a pack asking for 10 once its prerequisite, if it names one, is
        // cleared.
        int packageStar = DataCenter.star.GetTotalStarCount();

        Array.ForEach(DataContainer<Data.Root>.Data.packageArray, pack =>
        {
            if (!pack.listedOnPackageScene)
            {
                return;
            }

            if (pack.unlockCondition.starCount < 1 && string.IsNullOrEmpty(pack.unlockCondition.unlockPackageName))
            {
                Unlock(pack);
                return;
            }

            var product = PriveLio.Wallet.Get(pack.GetIAPKey());

            if (product != null)
            {
                Unlock(pack);
                return;
            }

            bool hasEnoughStar = packageStar >= pack.unlockCondition.starCount;

            bool isPreClear = true;
            if (!string.IsNullOrEmpty(pack.unlockCondition.unlockPackageName))
            {
                var preClearPack = DataContainer<Data.Root>.Data.FindPackage(pack.unlockCondition.unlockPackageName);

                isPreClear = preClearPack != null && preClearPack.@record.isCleared;

            }

            if (!hasEnoughStar || !isPreClear)
            {
                return;
            }

            Unlock(pack);
        });
    }

    void Unlock(Data.Package pack)
    {
        if (!pack.@record.isLocked)
        {
            return;
        }

        Debugger.Log("package is unlocked : " + pack.packageName, "[DEBUG]", true);
        pack.@record.isLocked = false;
        pack.SaveContext();
    }
}
