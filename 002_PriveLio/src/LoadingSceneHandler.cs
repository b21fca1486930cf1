/*
 * Runs startup in the loading scene as a single coroutine. It fits the background, logs load
 * timings, gets a birthday if none is stored, and waits for consent. It then repairs a wallet
 * entry for older installs, initializes the platform and waits for its Firebase check. If that
 * check reports success, it configures Firebase and the database. Finally it loads "Play"
 * asynchronously. Each wait is a flag that a callback clears, polled once per frame, so the steps
 * run strictly in order. A static helper logs Firebase exception codes.
 */
using UnityEngine;
using System.Collections;
using PriveLio.Diagnostics;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Firebase;
using Firebase.Analytics;
using Firebase.Messaging;

public class LoadingSceneHandler : MonoBehaviour
{
    public Canvas canvasRoot;
    public RectTransform rtfmBackground;

    // -- Interface -------------------------------------------------------------
    IEnumerator Start()
    {
        // This is initialized before any other startup step. StoreItemHandler later queues
        // purchase results through MainThreadKeeper.AddQueue.
        SingletonMonoBehaviour<MainThreadKeeper>.Instance.Initialize();

        FitBackground();

        float unityTime = UnityEngine.Time.realtimeSinceStartup;
        DWATTLight.logEvent("LoadCompleteTime", unityTime.ToString(), "IN");
        DWATTLight.logEvent("LoadCompleteUnityTime", UnityEngine.Time.time.ToString());

        // Firebase 구동 병행을 위하여 코드 삽입 (2017.02.14)
        bool waitFlag = false;

        // 나이를 계산해야 Consent를 처리할 수 있음.
        waitFlag = true;

        // DateTime.MinValue means no birthday has been stored yet. The picker's callback saves the
        // chosen date and clears the flag that the loop below polls.
        if (PriveLio.Profile.Birthday == DateTime.MinValue)
        {
            BdayPicker.GetAge(birthday =>
            {
                PriveLio.Profile.Birthday = birthday;

                // flag off
                waitFlag = false;
            });
        }
        else
        {
            waitFlag = false;
        }

        while (waitFlag)
        {
            yield return null;
        }

        // Consent업데이트 시간이 필요하므로 기다림(2017.02.16)
        waitFlag = true;
        BMConsent.Begin(() =>
        {
            // flag off
            waitFlag = false;
        });

        while (waitFlag)
        {
            yield return null;
        }

        // One extra frame passes after consent before the wallet is touched.
        yield return null;
        FixInAppPurchaseIfIsRich();

        PriveLio.Platform.Init();

        while (PriveLio.Platform.FinishedCheckFirebase == false)
        {
            yield return null;
        }

        if (PriveLio.Platform.CheckAndFixedFirebase == true)
        {
            //
            // 에디터에서는 무조건 Available로 잡히는 버그가 있다.
            // 참조 : http://stackoverflow.com/questions/42149747/unity-deps-check-firebasedependencystatus-checkdependencies-always-return-availa
            //
            if(Application.isEditor)
                {
                Director.dependencyStatus = DependencyStatus.UnavailableOther;
            }
            else
            {
                Director.dependencyStatus = DependencyStatus.Available; 
            }


            DataCenter.realtimeDB.InitializeDatabase();

			// 시험 기능 추가
			FirebaseAnalytics.SetUserProperty(FirebaseAnalytics.UserPropertySignUpMethod, DefineHelper.IsAndroidDevice ? "Google" : "Apple");
			FirebaseAnalytics.SetUserId(PriveLio.Profile.ADID);

			// Apple 정책에 의해 추가함
			FirebaseAnalytics.SetMinimumSessionDuration(new TimeSpan(0,0,10));
			FirebaseAnalytics.SetSessionTimeoutDuration(new TimeSpan(3,0,0));

            yield return null;
        }

        this.MoveToPlayScene();

        yield break;
    }

    /// <summary>
    /// Only FirebaseException entries are used. Each ErrorCode is cast to Error and added with
    /// AddIfNotContains, so three exceptions with the same code give a single "firebase.exception"
    /// log. Other exception types are ignored, and nothing is logged if no codes are collected.
    /// </summary>
    public static void SendFirebaseExceptionLog(ReadOnlyCollection<Exception> exceptionCollection)
    {
        var errList = new List<Error>();
        foreach (var each in exceptionCollection)
        {
            FirebaseException fe = each as FirebaseException;
            if (fe != null)
            {
                Error err = (Error)fe.ErrorCode;
                errList.AddIfNotContains(err);
            }
        }

        if (errList.Count < 1) return;

        for(int i = 0; i < errList.Count; i++)
        {
            LogManager.Log("firebase.exception", errList[i].ToString());
        }
    }


    private void MoveToPlayScene()
    {
        // An activity indicator stays on while "Play" loads in the background. The coroutine ends
        // right after this call.
        Handheld.StartActivityIndicator();
        Application.LoadLevelAsync("Play");
    }

    [ContextMenu("Fit")]
    void FitBackground()
    {
        RectTransform canvasRTFM = canvasRoot.GetComponent<RectTransform>();
        float bgWidthRatio = 0.768f;
        float bgHeightRatio = 1.28f;
        float proposedBGWidth = canvasRTFM.sizeDelta.x / bgWidthRatio;
        float proposedBGHeight = canvasRTFM.sizeDelta.y / bgHeightRatio;
        float proposedBGRatio = Mathf.Max(proposedBGWidth, proposedBGHeight);
        rtfmBackground.sizeDelta = new Vector2(bgWidthRatio * proposedBGRatio, bgHeightRatio * proposedBGRatio);
    }

    void FixInAppPurchaseIfIsRich()
    {
        string installVersion = PriveLio.Profile.InstallVersion;
        // Continues only when string.Compare returns -1, meaning the install version sorts before
        // "1.4.1" as text. "1.3.21" is one such version.
        if (string.Compare(installVersion, "1.4.1") != -1) return;

        string str = PlayerPrefs.GetString("wallet_inventory");
        ArrayList arr = MiniJsonExtensions.arrayListFromJson(str);
        string str1 = "bundle_christmas1";
        int idx = arr.IndexOf(str1);
        if (idx < 0 || idx > arr.Count - 1) return;
        // RemoveAt is called twice at the same index. This removes "bundle_christmas1" and then
        // the element that followed it.
        arr.RemoveAt(idx);
        arr.RemoveAt(idx);
        string str2 = MiniJSON.jsonEncode(arr);
        PlayerPrefs.SetString("wallet_inventory", str2);
        PlayerPrefs.Save();

        // Called only after the trimmed wallet has been written and saved.
        CBUtility.ForceSettingRich(false);
    }
}
