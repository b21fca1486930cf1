/*
 * Signs the player into Firebase with a Facebook access token, and keeps the Facebook token,
 * picture URL and email in PlayerPrefsHelper between sessions. LoginFaceBook either runs the
 * Facebook login dialog or reuses a stored token. The dialog result goes through AuthCallback,
 * which fetches and stores the picture and token. Both paths may first ask the Graph API for a
 * missing email, then reach FirebaseLoginWithFB, which builds a credential for FirebaseAuth.
 * FirebaseAuth signs in asynchronously, resumes on the main thread, and then either only reports
 * the connection (justConnect) or writes the user record through DataCenter.realtimeDB.UpdateUser.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using JsonFx.Json;
using PriveLio;

public class FacebookAuthWithFirebase
{
    /// <summary>
    /// Set to true by FirebaseAuth once sign-in completes, on both the justConnect path and the
    /// full path.
    /// </summary>
    public bool isLoggedIn = false;
    /// <summary>
    /// True when a non-empty auth id is stored under key.firebase.authid; it reflects stored state,
    /// not the live Firebase session.
    /// </summary>
    public bool Connected {
        get { return !string.IsNullOrEmpty(LastConnectedFirebaseToken); }
    }
    /// <summary>
    /// When set, the next justConnect sign-in pushes local data with SendDataToRemote and then
    /// clears this flag, so one request causes one push.
    /// </summary>
    public bool willBeSendData;
    public string LastConnectedFirebaseToken
    {
        get
        {
            if (!PlayerPrefsHelper.HasKey("key.firebase.authid"))
                return string.Empty;
            return PlayerPrefsHelper.strValue["key.firebase.authid"];
        }
        set
        {
            PlayerPrefsHelper.strValue["key.firebase.authid"] = value;
        }
    }

    /// <summary>
    /// Whether a token is stored decides between the login dialog and silent reuse in
    /// LoginFaceBook, and whether LoginFacebookAndFirebase does anything at all.
    /// </summary>
    public bool HasToken()
    {
        return PlayerPrefsHelper.HasKey("key.token.facebook");
    }

    public string Token
    {
        // Callers in this class read the token only after HasToken() has returned true.
        get {
            return PlayerPrefsHelper.strValue["key.token.facebook"];
        }
        set {
            PlayerPrefsHelper.strValue["key.token.facebook"] = value;
        }
    }

    public string Picture
    {
        get {
            if (!PlayerPrefsHelper.HasKey("key.picture.facebook"))
                return string.Empty;
            return PlayerPrefsHelper.strValue["key.picture.facebook"];
        }
        set
        {
            PlayerPrefsHelper.strValue["key.picture.facebook"] = value;
        }
    }

    public string Email
    {
        get
        {
            if (!PlayerPrefsHelper.HasKey("key.email.facebook"))
                return string.Empty;
            return PlayerPrefsHelper.strValue["key.email.facebook"];
        }
        set
        {
            PlayerPrefsHelper.strValue["key.email.facebook"] = value;
        }
    }

    /// <summary>
    /// callback is passed down the chain to UpdateUser on success. It receives false directly when
    /// Firebase is unavailable, the login dialog does not leave Facebook logged in, the picture
    /// request fails, or sign-in fails.
    /// </summary>
    public void LoginFaceBook(Action< bool> callback = null)
    {

        // In the editor, Facebook is skipped and FirebaseEditorAuth writes a fixed placeholder
        // user instead.
        if (DefineHelper.IsEditor)
        {
            FirebaseEditorAuth("editoremail", false, callback);
            return;
        }

        if (!Director.IsAvailableFirebase)
        {
            if (callback != null)
                callback.Invoke(false);
            return;
        }

        if ( !HasToken() )
        {
            Log("[FIREBASE] hastoken : false");
            // Asks for the profile and email read permissions; AuthCallback handles whatever the
            // dialog returns.
            var perms = new List<string>() { "public_profile", "email" };
            FB.LogInWithReadPermissions(perms, (ILoginResult result) =>
            {
                AuthCallback(result, callback);
            });
        }
        else // log in with previous access token
        {
            Log("[FIREBASE] IsLoggedIn or hastoken");
            var aToken = Token;
            var pictureUrl = Picture;
            var email = Email;
            // A missing stored email costs one Graph API call, and the returned address is stored
            // in Email before sign-in continues.
            if (email == string.Empty)
            {
                FB.API("me?fields=email", HttpMethod.GET, delegate (IGraphResult meResponse)
                {
                    // A null ResultDictionary is replaced by an empty Hashtable, whose indexer
                    // returns null for a missing key, so a failed query stores a null Email
                    // instead of throwing.
                    var dic = meResponse.ResultDictionary as System.Collections.IDictionary ?? new System.Collections.Hashtable();
                    Log("getemail : " + dic["email"]);
                    Email = dic["email"] as string;
                    FirebaseLoginWithFB(aToken, email, pictureUrl, callback);
                }
                , (IDictionary<string, string>)null);
            }
            else
            {
                FirebaseLoginWithFB(aToken, email, pictureUrl, callback);
            }
        }
    }

    /// <summary>
    /// Silent reconnect for when a Facebook token is already stored. With no token, or with
    /// Firebase unavailable, it returns and does nothing. Outside the editor it signs in with
    /// justConnect and no callback, so no user record is written.
    /// </summary>
    public void LoginFacebookAndFirebase()
    {
        if (DefineHelper.IsEditor)
        {
            FirebaseEditorAuth("editoremail", false, null);
            return;
        }

        if (!Director.IsAvailableFirebase)
        {
            return;
        }

        if (!HasToken())
        {
            return;
        }
        
        var aToken = Token;
        var pictureUrl = Picture;
        var email = Email;
        if (email == string.Empty)
        {
            FB.API("me?fields=email", HttpMethod.GET, delegate (IGraphResult meResponse)
            {
                var dic = meResponse.ResultDictionary as System.Collections.IDictionary ?? new System.Collections.Hashtable();
                Log("getemail : " + dic["email"]);
                Email = dic["email"] as string;
                FirebaseLoginWithFB(aToken, email, pictureUrl, null, justConnect:true);
            }
            , (IDictionary<string, string>)null);
        }
        else
        {
            FirebaseLoginWithFB(aToken, email, pictureUrl, null, justConnect: true);
        }
    }

    void AuthCallback(ILoginResult result, Action< bool> callback)
    {
        // Checks FB.IsLoggedIn rather than the result object, so a cancelled dialog and a failed
        // one both reach the else branch and report false.
        if (FB.IsLoggedIn)
        {
            Log("[FIREBASE] AuthCallback : isLoggedIn(true)");
            var aToken = AccessToken.CurrentAccessToken.TokenString;
            // redirect=false makes the Graph API return JSON holding data.url instead of
            // redirecting to the image, which is why the URL is read from
            // ResultDictionary["data"].
            FB.API("me/picture?type=normal&redirect=false", HttpMethod.GET, delegate (IGraphResult meResponse)
            {
                if (string.IsNullOrEmpty( meResponse.Error))
                {
                    var data = meResponse.ResultDictionary["data"] as System.Collections.IDictionary;
                    var url = data["url"] as string;

                    // Picture and Token are stored only after the picture request succeeds. If it
                    // fails, HasToken() stays false and the next login shows the dialog again.
                    Picture = url;
                    Token = aToken;
                    var email = Email;
                    if (email == string.Empty)
                    {
                        FB.API("me?fields=email", HttpMethod.GET, delegate (IGraphResult meResponse2)
                        {
                            var dic = meResponse2.ResultDictionary as System.Collections.IDictionary ?? new System.Collections.Hashtable();
                            Log("getemail : " + dic["email"]);
                            Email = dic["email"] as string;
                            FirebaseLoginWithFB(aToken, email, url, callback);
                        }
                        , (IDictionary<string, string>)null);
                    }
                    else
                    {
                        FirebaseLoginWithFB(aToken, email, url, callback);
                    }
                }
                else
                {
                    if (callback != null)
                        callback(false);
                }
            }
            , (IDictionary<string, string>)null);
        }
        else
        {
            Log("[FIREBASE] AuthCallback : isLoggedIn(false)");
            if (callback != null)
                callback(false);
            Log("User cancelled login");
        }
    }

    public void FirebaseLoginWithFB(string accessToken, string email, string photoUrl, Action<bool> callback = null, bool justConnect = false)
    {
        Log("[FIREBASE] FirebaseLoginWithFB");
        // Wraps the Facebook access token in a Firebase credential for FirebaseAuth to sign in
        // with.
        Firebase.Auth.Credential credential =
            Firebase.Auth.FacebookAuthProvider.GetCredential(accessToken);

        FirebaseAuth(credential, email, false, callback, justConnect);
    }

    /// <summary>
    /// Editor-only path: writes a placeholder user with a fixed id and name through UpdateUser,
    /// which also receives the callback; no sign-in takes place.
    /// </summary>
    void FirebaseEditorAuth(string email, bool isRefresh, Action<bool> callback, bool justConnect = false)
    {
        DataCenter.realtimeDB.UpdateUser("unityeditor", "unityeditor", email, "photourl", callback);
    }

    void FirebaseAuth(Firebase.Auth.Credential credential, string email, bool isRefresh, Action<bool> callback, bool justConnect = false)
    {
        if (!Director.IsAvailableFirebase)
        {
            if (callback != null)
            {
                callback.Invoke(false);
            }
            return;
        }

        Log("[FIREBASE] SignInWithCredentialAsync");
        // The continuation may run off the main thread, so all handling, including callbacks and
        // PlayerPrefs reads, is posted back through TaskManager.ExecuteOnMainThread.
        DataCenter.realtimeDB.auth.SignInWithCredentialAsync(credential).
            ContinueWith(task => TaskManager.ExecuteOnMainThread(() =>
            {
                // Outcomes are checked in this order: cancelled, faulted, any other exception,
                // then completed. Each failure reports false and stops.
                if (task.IsCanceled)
                {
                    Log("SignInWithCredentialAsync was canceled.");
                    if (callback != null)
                        callback(false);
                    return;
                }
                if (task.IsFaulted)
                {
                    Log("SignInWithCredentialAsync encountered an error: " + task.Exception);

                    // A faulted sign-in also signs out of Firebase before it reports failure.
                    DataCenter.realtimeDB.auth.SignOut();

                    if (callback != null)
                        callback(false);
                    return;
                }

                if (task.Exception != null)
                {
                    Log("firebase auth exception : " + task.Exception.ToString());

                    if (callback != null)
                        callback(false);
                    return;
                }
                
                if ( task.IsCompleted )
                {
                    isLoggedIn = true;
                    // On the justConnect path the user record is not updated; only the pending
                    // data push and the callback run.
                    if (justConnect)
                    {
                        if (willBeSendData)
                        {
                            DataCenter.realtimeDB.SendDataToRemote();
                            willBeSendData = false;
                        }

                        if (callback != null)
                        {
                            callback(true);
                        }

                        return;
                    }

                    Firebase.Auth.FirebaseUser newUser = task.Result;

                    string username = string.Format("User signed in successfully: {0} ({1})",
                            newUser.DisplayName, newUser.UserId);

                    Log(username);

                    // The email argument is overwritten in both branches. With a stored Facebook
                    // token, the stored Email wins; without one, the Firebase user's own address
                    // is used.
                    if (HasToken())
                    {
                        email = Email;
                    }
                    else
                    {
                        email = newUser.Email;
                    }
                    Log("fb login : [email:" + email + "]");
                    var photo = Picture;

                    // The stored Picture is sent rather than the photoUrl argument. UpdateUser
                    // receives the callback and does the success reporting.
                    DataCenter.realtimeDB.UpdateUser(newUser, email, photo, callback);

                }
                else
                {
                    if (callback != null)
                        callback(false);
                }
            }));
    }

    public void RemoveLocalData()
    {
        if (PlayerPrefsHelper.HasKey("key.token.facebook"))
        {
            PlayerPrefsHelper.RemoveKey("key.token.facebook");
        }
        PlayerPrefsHelper.RemoveKey("key.email.facebook");

        var nameKey = "key.firebase.username";
        var emailKey = "key.firebase.email";
        var photoKey = "key.firebase.photourl";

        if (PlayerPrefsHelper.HasKey(nameKey))
        {
            PlayerPrefsHelper.RemoveKey(nameKey);
        }

        if (PlayerPrefsHelper.HasKey(emailKey))
        {
            PlayerPrefsHelper.RemoveKey(emailKey);
        }

        if (PlayerPrefsHelper.HasKey(photoKey))
        {
            PlayerPrefsHelper.RemoveKey(photoKey);
        }

        if (PlayerPrefsHelper.HasKey("key.firebase.authid"))
        {
            PlayerPrefsHelper.RemoveKey("key.firebase.authid");
        }
    }

    /// <summary>
    /// Local data is cleared first, so it is removed even when Firebase is unavailable and both
    /// sign-outs are skipped.
    /// </summary>
    public void LogOut()
    {
        RemoveLocalData();

        if (!Director.IsAvailableFirebase)
        {
            return;
        }

        if (FB.IsLoggedIn)
        {
            FB.LogOut();
        }
        DataCenter.realtimeDB.auth.SignOut();
    }

    public void Log(string log)
    {
    }
}
