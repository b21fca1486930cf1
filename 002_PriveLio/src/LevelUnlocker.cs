/// <summary>
/// Unlocks the first level (levelIndex 0) of each package listed on the package scene. Only levels
/// whose lock flag actually changes are saved, and unlisted packages are left as they are.
/// </summary>
public class LevelUnlocker
{
    public void UpdateLevelLockingStatus()
    {
        var packages = DataContainer<Data.Root>.Data.packageArray;

        CBUtility.SafeArrayForEach(packages, package =>
        {
            if (!package.listedOnPackageScene)
            {
                return;
            }

            for (int i = 0; i < package.levelArray.Length; i++)
            {
                if (package.levelArray[i].levelIndex == 0
                    && package.levelArray[i].@record.isLocked)
                {
                    package.levelArray[i].@record.isLocked = false;
                    package.levelArray[i].SaveContext();
                }
            }
        });
    }
}
