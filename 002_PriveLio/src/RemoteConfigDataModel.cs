/*
 * Sets local fallbacks for five remote keys, then fetches remote values. After a successful fetch
 * it activates them and requires the remote ApkVersion to equal the installed bundle version. It
 * then compares an MD5 of the cached levelData.bin.bytes in persistentDataPath against the remote
 * checksum. A match appends DataVersion to DWATTHelper.Version and raises OnFetchComplete(true)
 * without downloading. A mismatch or a missing file starts a Storage download into that same path
 * and raises OnFetchComplete(true) at once; OnDownloadComplete follows later, once the file
 * exists.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Firebase;
using Firebase.Analytics;
using Firebase.RemoteConfig;
using Firebase.Storage;
using Action = System.Action;
using System;
using System.IO;
using System.Security.Cryptography;

public class RemoteConfigDataModel
{
    public static RemoteConfigDataModel s_Instance = new RemoteConfigDataModel();

    /// <summary>
    /// Raised with false from the download continuation, only after the downloaded file exists at
    /// the target path.
    /// </summary>
    public event Action<bool> OnDownloadComplete;
    /// <summary>
    /// Raised with true after a successful fetch that passes the version check, whether or not a
    /// download was started, and with false when the fetch failed.
    /// </summary>
    public event Action<bool> OnFetchComplete;

    // When the app starts, check to make sure that we have
    // the required dependencies to use Firebase, and if not,
    // add them if possible.
    protected bool isFirebaseInitialized = false;

    protected CancellationTokenSource cancellationTokenSource =
        new CancellationTokenSource();

    public void Init()
    {
        Debugger.Log("RemoteConfig Init!", "[DEBUG]", true);

        // Defaults are registered only when this platform check passes; otherwise an error is
        // logged and no local fallbacks are set.
        if(PriveLio.Platform.CheckAndFixedFirebase)
        {
            InitializeFirebase();
        }
        else
        {
            UnityEngine.Debug.LogError(
                "Could not resolve all Firebase dependencies: false");
        }

        // For System.Reflection.Emit.Emitter.DefineType : Not supported: MonoCecil
        System.Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
    }

    private void InitializeFirebase()
    {
        // Set default values.
        Dictionary<string, object> defaults = new Dictionary<string, object>();
        // Until a fetch is activated, GetValue returns this same placeholder text for every one of
        // the five keys.
        defaults.Add("DataURL", "default local string");
        defaults.Add("ApkVersion", "default local string");
        defaults.Add("DataVersion", "default local string");
        defaults.Add("checksum", "default local string");
        defaults.Add("AndroidURL", "default local string");
        FirebaseRemoteConfig.SetDefaults(defaults);

        Debugger.Log("RemoteConfig configured and ready!", "[DEBUG]", true);
        isFirebaseInitialized = true;
    }

    // Fetch data asynchronously.
    public Task FetchDataAsync()
    {
        UnityEngine.Debug.Log("Fetching data...");
        // ContinueWith hands FetchComplete to the main thread whether the fetch succeeded, faulted
        // or was cancelled, and the returned task finishes once it is queued there, not when it or
        // any download it started finishes.
        Task fetchTask = FirebaseRemoteConfig.FetchAsync();
        return fetchTask.ContinueWith(task => TaskManager.ExecuteOnMainThread(() => FetchComplete(task)));
    }

    private void FetchComplete(Task fetchTask)
    {
        // The task status is only logged here; the branch actually taken below depends on
        // Info.LastFetchStatus.
        if (fetchTask.IsCanceled)
        {
            UnityEngine.Debug.Log("Fetch canceled.");
        }
        else if (fetchTask.IsFaulted)
        {
            UnityEngine.Debug.Log("Fetch encountered an error.");
        }
        else if (fetchTask.IsCompleted)
        {
            UnityEngine.Debug.Log("Fetch completed successfully!");
        }

        var info = FirebaseRemoteConfig.Info;
        switch (info.LastFetchStatus)
        {
            case LastFetchStatus.Success:
                // Activation has to come before the GetValue reads below, or they would still
                // return the earlier or default values.
                FirebaseRemoteConfig.ActivateFetched();
                UnityEngine.Debug.Log(String.Format("Remote data loaded and ready to download url : {0}",
              FirebaseRemoteConfig.GetValue("DataURL").StringValue));

                DisplayData();

                // [ remote apk version check ]
                if(VersionCheck(FirebaseRemoteConfig.GetValue("ApkVersion").StringValue,
                    PriveLio.NativeInterface.GetBundleVersion()))
                {
                    // 타깃 file(저장될 file) 위치 : 2019-08-01
                    string myLocalFile = UnityEngine.Application.persistentDataPath + "/levelData.bin.bytes";

                    // [ remote file checksum check ] 2019-08-01
                    // 파일이 존재하면 로컬 파일의 해시코드와 비교
                    if(File.Exists(myLocalFile))
                    {
                        UnityEngine.Debug.Log("file already exist");

                        // CalculateMD5 returns lowercase hex with no separators, so the remote
                        // checksum must be stored in exactly that form for the equality test below
                        // to match.
                        string md5 = CalculateMD5(myLocalFile);

                        UnityEngine.Debug.Log("download file md5 checksum : " + md5);

                        // 체크섬 일치 : 다운로드 X
                        if(md5 == FirebaseRemoteConfig.GetValue("checksum").StringValue)
                        {
                            // '다운로드 X' 성공: 새로운 버젼의 텍스트로 교체
                            DWATTHelper.Version += FirebaseRemoteConfig.GetValue("DataVersion").StringValue;
                            // The handler is null-checked here and then handed to SafeCallback to
                            // invoke.
                            if (OnFetchComplete != null)
                            {
                                PriveLio.Platform.SafeCallback(this.OnFetchComplete, true);
                            }
                            return;
                        }
                        // 불일치 : 다운로드
                        else
                        {
                            UnityEngine.Debug.Log("start download file");

                            // [ file download ] - 2019-08-01
                            DownloadFileAsync();

                            if (OnFetchComplete != null)
                            {
                                PriveLio.Platform.SafeCallback(this.OnFetchComplete, true);
                            }
                        }
                    }
                    // 파일이 없으면 무조건 다운로드
                    else
                    {
                        UnityEngine.Debug.Log("start download file");

                        // [ file download ] - 2019-08-01
                        DownloadFileAsync();

                        if (OnFetchComplete != null)
                        {
                            PriveLio.Platform.SafeCallback(this.OnFetchComplete, true);
                        }
                    }
                }
                else
                {
                    UnityEngine.Debug.Log("ApkVersion check failed");
                }
                break;
            case LastFetchStatus.Failure:
                // Subscribers are told false before the failure reason is logged.
                PriveLio.Platform.SafeCallback(this.OnFetchComplete, false);

                // In the event of a failure, inspect the reason for more specific handling.
                switch (info.LastFetchFailureReason)
                {
                    case FetchFailureReason.Error:
                        UnityEngine.Debug.Log("Fetch failed for unknown reason");
                        break;
                    case FetchFailureReason.Throttled:
                        UnityEngine.Debug.Log(String.Format("Fetch throttled until {0}", info.ThrottledEndTime));
                        break;
                }
                break;
            // A pending fetch raises neither event.
            case LastFetchStatus.Pending:
                UnityEngine.Debug.Log("Latest Fetch call still pending.");
                break;
        }
    }

    // Display Remote data.
    // Remote Config 데이터 테스트를 필요로 할때...(꼭 필요 X) - 2019-08-01
    public void DisplayData()
    {
        // Only logs values; called after ActivateFetched, it shows the fetched values rather than
        // the defaults.
        UnityEngine.Debug.Log("Remote Data:");
        UnityEngine.Debug.Log(
          String.Format("DataURL: {0}",
            FirebaseRemoteConfig.GetValue("DataURL").StringValue));
        UnityEngine.Debug.Log(
            String.Format("ApkVersion: {0}",
            FirebaseRemoteConfig.GetValue("ApkVersion").StringValue));
        UnityEngine.Debug.Log(
            String.Format("DataVersion: {0}",
            FirebaseRemoteConfig.GetValue("DataVersion").StringValue));
        UnityEngine.Debug.Log(
            String.Format("checksum: {0}",
            FirebaseRemoteConfig.GetValue("checksum").StringValue));
        UnityEngine.Debug.Log(
            String.Format("AndroidURL: {0}",
            FirebaseRemoteConfig.GetValue("AndroidURL").StringValue));
    }

    // [ 데이터 다운로드 ] - 2019-08-01
    // Download file from Storage and save to target location.
    public void DownloadFileAsync()
    {
        // This is the same path that FetchComplete hashes, so a finished download is what the next
        // checksum comparison reads.
        string local_url = UnityEngine.Application.persistentDataPath + "/levelData.bin.bytes";  // saved path

        FirebaseStorage storage = FirebaseStorage.DefaultInstance;
        // The Storage object is located by AndroidURL, not DataURL, and GetReferenceFromUrl
        // expects a full Storage URL.
        StorageReference file_ref = storage.GetReferenceFromUrl(FirebaseRemoteConfig.GetValue("AndroidURL").StringValue);

        // The progress callback only logs byte counts, and CancellationToken.None means nothing
        // here can cancel the transfer.
        Task task = file_ref.GetFileAsync(local_url,
            new StorageProgress<DownloadState>(state => {
                UnityEngine.Debug.Log(
                  String.Format("Progress : {0} of {1} bytes transferred.",
                    state.BytesTransferred, state.TotalByteCount));
            }), CancellationToken.None);
        // Faulted or cancelled downloads end without any event; success also requires the file to
        // exist before OnDownloadComplete is raised.
        task.ContinueWith(resultTask => {
            if (!resultTask.IsFaulted && !resultTask.IsCanceled)
            {
                UnityEngine.Debug.Log("Download finished.");

                if (File.Exists(local_url))
                {
                    UnityEngine.Debug.Log("Data Download Test Succeed");
                    PriveLio.Platform.SafeCallback(this.OnDownloadComplete, false);
                }
            }
        });
    }

    // Progress monitoring routine used by various operations below.
    class WaitForTaskCompletion : CustomYieldInstruction
    {
        Task task;
        bool operationInProgress;
        public WaitForTaskCompletion(Task task)
        {
            this.operationInProgress = true;
            this.task = task;
        }

        protected void DisplayStorageException(Exception exception)
        {
            // Storage errors log their error code, HTTP code and recoverability; any other
            // exception is logged with ToString only.
            StorageException storageException = exception as StorageException;
            if (storageException != null)
            {
                UnityEngine.Debug.Log(String.Format("Error Code: {0}", storageException.ErrorCode));
                UnityEngine.Debug.Log(String.Format("HTTP Result Code: {0}", storageException.HttpResultCode));
                UnityEngine.Debug.Log(String.Format("Recoverable: {0}", storageException.IsRecoverableException));
                UnityEngine.Debug.Log(storageException.ToString());
            }
            else
            {
                UnityEngine.Debug.Log(exception.ToString());
            }
        }

        /// <summary>
        /// Unity polls this each frame while a coroutine yields on it: it returns true until the
        /// task completes, then logs a fault if there is one and returns false so the coroutine
        /// resumes.
        /// </summary>
        public override bool keepWaiting
        {
            get
            {
                // Check for task completion.
                if (task.IsCompleted)
                {
                    operationInProgress = false;
                    if (task.IsFaulted)
                    {
                        DisplayStorageException(task.Exception);
                    }
                    return false;
                }
                return true;
            }
        }
    }

    // md5 hashing - 2019-08-01
    public static string CalculateMD5(string filename)
    {
        // The using blocks dispose the hasher and the file stream even when reading throws.
        using (var md5 = MD5.Create())
        {
            using (var stream = File.OpenRead(filename))
            {
                var hash = md5.ComputeHash(stream);
                // BitConverter produces text such as "AB-01"; removing the dashes and lowercasing
                // turns it into "ab01".
                return BitConverter.ToString(hash).Replace("-", string.Empty).ToLowerInvariant();
            }
        }
    }

    // A: 원격버젼 , B: 현버젼
    private static bool VersionCheck(string newVersion, string currentVersion)
    {
        Debug.Log("Version Check A : " + newVersion + " , B : " + currentVersion);
        // This is exact string equality, so "1.2" and "1.2.0" differ, and a newer remote version
        // fails the check just as an older one does.
        if (newVersion == currentVersion)
        {
            Debug.Log("Version Check passed");
            return true;
        }
        Debug.Log("Version Check failed");
        return false;
    }
}
