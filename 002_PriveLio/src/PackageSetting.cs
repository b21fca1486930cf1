/*
 * Lets package settings be edited at runtime and written back to the packages text file. Awake
 * snapshots each loaded package into a PackageSettingInfo object (name, page, levels, description,
 * listing flag, unlock condition). Apply rebuilds the package list text from the loaded data and
 * the edited snapshots, matched by index, writes it to packages.txt, converts the JSON to binary
 * and reloads DataContainer. Both methods do nothing outside play mode.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PriveLio;
using Data;
using UnityEngine;

public class PackageSettingInfo : ScriptableObject
{
    #region Field

    [SerializeField]
    public string infoName;
    [SerializeField]
    public int page;              //소속페이지

    [SerializeField]
    public Level[] levelArray;
    [SerializeField]
    public string description;

    [SerializeField]
    public bool listedOnPackageScene;

    [SerializeField]
    public PackageUnlockCondition unlockCondition;




    #endregion
}

// 패키지 설정 내용을 정리하기 위한 클래스
// 데이터는 Awake에서 리프레쉬되니 프로그램 시작 이후에만 동작된다.
public class PackageSetting : MonoBehaviour
{
    #region Field
    [NonSerialized]
    public List<PackageSettingInfo> packsList =
        new List<PackageSettingInfo>();
    #endregion

    private void Awake()
    {
        Refresh();
    }

    public void Refresh()
    {
        if (!Application.isPlaying)
        {
            Debug.LogWarning("!!!!!!! Only RUNTIME !!!!!!!");
            return;
        }

        // 현재 데이터의 정보들을 리프레쉬 시킨다
        packsList.Clear();
        DataContainer<global::Data.Root>.Data.packageArray.ToList().ForEach(
            p =>
            {
                // 수정 가능한 것만 리프레쉬 시킨다
                var pack = new PackageSettingInfo();
                
                pack.infoName = p.packageName;

                pack.page = p.page;
                // The snapshot holds the same level array object as the loaded package, not a
                // copy.
                pack.levelArray = p.levelArray;
                pack.description = p.description;
                pack.listedOnPackageScene = p.listedOnPackageScene;

                pack.unlockCondition = p.unlockCondition;

                packsList.Add(pack);
                
            });
    }

    public void Apply()
    {
        if (!Application.isPlaying)
        {
            Debug.LogWarning("!!!!!!! Only RUNTIME !!!!!!!");
            return;
        }

        for (int i = 0; i < DataContainer<Root>.Data.packageArray.Length; ++i)
        {
            var leveldata = string.Empty;

            //00, 이름 입력
            leveldata = "[\n";

            // Packages and snapshots are paired by position j, so packsList must come from Refresh
            // on the same package array with the same count and order.
            for (int j = 0; j < DataContainer<Root>.Data.packageArray.Length; ++j)
            {
                //*** 몇몇 항목들은 클린업 시키기 때문에 원본 정보를 넣음
                leveldata += "    {\n";
                leveldata += "        \"key\": \"" + DataContainer<Root>.Data.packageArray[j].key + "\",\n";   //원래는 일일이 돌기때문에 가변되지만 여기서는 쓰지 않음.
                leveldata += "        \"packageName\": \"" + DataContainer<Root>.Data.packageArray[j].packageName + "\",\n";      //원본 이름과 동일

                // Each such ternary writes the original value when it equals the edited one and
                // the edited value otherwise, so the file gets the edited value.
                leveldata += "        \"page\": " + (DataContainer<Root>.Data.packageArray[j].page == packsList[j].page ? 
                                                    DataContainer<Root>.Data.packageArray[j].page : packsList[j].page) + ",\n";

                // levelArray is written as a name, not the levels: the second dot-separated part
                // of the key plus "Package", so a key "a.b" gives "bPackage"; the key needs at
                // least one dot.
                leveldata += "        \"levelArray\": \"" + DataContainer<Root>.Data.packageArray[j].key.Split('.')[1] + "Package\",\n";
                // Only the description goes through the JSON serializer, which quotes and escapes
                // it; the other strings are inserted as they stand.
                leveldata += "        \"description\": " + JsonFx.Json.JsonWriter.Serialize(DataContainer<Root>.Data.packageArray[j].description == packsList[j].description ? 
                                                            DataContainer<Root>.Data.packageArray[j].description : packsList[j].description) + ",\n";

                leveldata += "        \"listedOnPackageScene\": " + (packsList[j].listedOnPackageScene ? "true" : "false") + ",\n";

                // A missing unlock condition is replaced by an empty one in the loaded data, and
                // the snapshot takes it only if its own is also null, so the starCount and
                // unlockPackageName reads below have an object.
                if( DataContainer<Root>.Data.packageArray[j].unlockCondition == null )
                {
                    DataContainer<Root>.Data.packageArray[j].unlockCondition = PackageUnlockCondition.CreateEmpty();
                    packsList[j].unlockCondition = packsList[j].unlockCondition ?? DataContainer<Root>.Data.packageArray[j].unlockCondition;
                }

                leveldata += "        \"unlockCondition\": \n        {\n" +
                             "            \"starCount\":" +
                             (DataContainer<Root>.Data.packageArray[j].unlockCondition.starCount == packsList[j].unlockCondition.starCount ? DataContainer<Root>.Data.packageArray[j].unlockCondition.starCount : packsList[j].unlockCondition.starCount) + ",\n" +
                             "            \"unlockPackageName\":\"" + (DataContainer<Root>.Data.packageArray[j].unlockCondition.unlockPackageName == packsList[j].unlockCondition.unlockPackageName ? DataContainer<Root>.Data.packageArray[j].unlockCondition.unlockPackageName : packsList[j].unlockCondition.unlockPackageName) + "\",\n        }";

                leveldata += "\n    },\n";
            }

            leveldata += "]";
            File.WriteAllText(
                Application.dataPath + "/Data/text/" + CBUtility.GetPostDir() + "packages.txt",
                leveldata); // 변경된 정보를 txt에 다시 작성함
        }

        // After writing, the text is converted to binary and the data reloaded, so previously
        // fetched package objects may no longer match DataContainer.
        CBUtility.JsonToBinary();
        DataContainer<Root>.Reload();   // 처리 이후 데이터 정보 갱신

        Debug.Log("packages.txt saved");
    }
}
