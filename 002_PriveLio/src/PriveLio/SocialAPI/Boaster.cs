/*
 * Shares to Facebook through coroutines run by TaskManager. Every public entry first runs
 * coFacebookReadyForPublish, which logs in if needed, reads the granted permissions and, if
 * publish_actions is missing, sends a DELETE to /me/permissions and asks for publish_actions
 * again. After that it does one action: a feed share, a PNG upload or an og.likes post. Most steps
 * share the static fbDone and fbCancel flags with the SDK callbacks and the static handlers at the
 * bottom, and poll them every frame until one is set. Each result goes back through
 * Platform.SafeCallback.
 */
using Facebook.MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PriveLio.SocialAPI
{
    public static class Boaster
    {
        /// <summary>
        /// Set true only at the end of coFacebookReadyForPublish and never reset here, so publish
        /// setup runs at most once per session.
        /// </summary>
        private static bool fbInit = false;
        /// <summary>
        /// Set by SDK callbacks and by the failure handlers below. The polling loops stop as soon
        /// as this or fbDone becomes true.
        /// </summary>
        private static bool fbCancel = false;
        private static bool fbDone = false;

        /// <summary>
        /// Stays null until the first /me/permissions response is parsed. Each rebuild replaces the
        /// whole list.
        /// </summary>
        private static List<string> permissions;

        /// <summary>
        /// Twitter flags are written only by the twitter handlers and never read by the Facebook
        /// flow.
        /// </summary>
        private static bool twInit = false;
        private static bool twCancel = false;
        private static bool twDone = false;

        public static void FacebookReadyToPublish(Action<bool> callback)
        {
            // The callback gets true once publish setup has completed, now or in an earlier call.
            TaskManager.StartCoroutine(coFacebookReadyForPublish(callback));
        }

        public static void FacebookPost(string message, string pictureUrl, Action<bool> callback = null)
        {
            TaskManager.StartCoroutine(coFacebookPostMessage(message, pictureUrl, callback));
        }

        public static void FacebookPostImage(Texture2D img, string message, Action<bool> callback = null)
        {
            // A null image is rejected at once with false, before any login or network call.
            if (img == null)
            {
                Debug.LogError("FacebookPostImage Fail : image is null");
                Platform.SafeCallback(callback, false);
                return;
            }

            TaskManager.StartCoroutine(coFacebookPostImage(message, img, callback));
        }

        public static void FacebookLikePage(string url, Action<bool> callback = null)
        {
            TaskManager.StartCoroutine(coFacebookLikePage(url, callback));
        }


        public static void Twit(string message, Action<bool> callback = null)
        {
        }

        static bool isPermissionExist(string perm)
        {
            // Before the list is built this returns false, so an unknown permission counts as
            // missing.
            if (permissions != null)
                return permissions.Contains(perm);
            return false;
        }

        static void buildPermissionList()
        {
            // Returns at once. The permissions list is assigned later, inside the response
            // callback.
            Facebook.Unity.FB.API("/me/permissions", Facebook.Unity.HttpMethod.GET, (response) =>
            {
                Debug.Log("Boaster.buildPermissionList response : " + response.RawResult);
                Dictionary<string, object> res = parseResult(response.RawResult);
                Debugger.Assert(res.ContainsKey("data"));
                // When the response has no "data" key, permissions is left as it was, which is
                // null on the first call.
                if (res.ContainsKey("data"))
                {
                    List<object> data = (List<object>)res["data"];
                    permissions = new List<string>();
                    // Each entry must be a dictionary with a "permission" string. Only the name is
                    // kept and any other fields are ignored.
                    foreach (Dictionary<string, object> item in data)
                    {
                        permissions.Add((string)item["permission"]);
                    }

                    Debug.Log("permissionList : " + string.Join(", ", permissions.ToArray()));
                }
            }, (IDictionary<string, string>)null);
        }

        static IEnumerator coFacebookLogin()
        {
            // When the user is already logged in nothing happens, so permissions may still be null
            // afterwards.
            if (!Facebook.Unity.FB.IsLoggedIn)
            {
                // 토큰 갱신 혹은 다시 로그인

                bool cancel = false;
                bool done = false;
                Facebook.Unity.FB.LogInWithPublishPermissions(new List<string>() { "publish_actions" }, (result) =>
                {
                    done = true;
                    Debug.Log("FB.Login result:" + result.RawResult);
                    Dictionary<string, object> res = parseResult(result.RawResult);
                    // Cancel is set only when the response explicitly has is_logged_in false. A
                    // response without the key counts as done.
                    if (res.ContainsKey("is_logged_in"))
                    {
                        if ((bool)res["is_logged_in"] == false)
                        {
                            cancel = true;
                        }

                    }
                });
                // done is set first in the callback, so any response ends this wait.
                while (!done && !cancel)
                    yield return 0;

                if (cancel)
                {
                    // 로그인 취소 됬으면 포스팅 처리하지 않음.
                    yield break;
                }
                else
                {
                    // The login callback can arrive before the SDK reports logged in, so this
                    // waits for that too.
                    while (!Facebook.Unity.FB.IsLoggedIn)
                        yield return 0;

                    buildPermissionList();
                    // Permission reading is asynchronous, so this waits until buildPermissionList
                    // has assigned the list.
                    while (permissions == null)
                        yield return 0;

                    // fbCancel can be set meanwhile by one of the failure handlers below.
                    if (fbCancel)
                        yield break;
                }
            }
        }

        static IEnumerator coFacebookReadyForPublish(Action<bool> callback = null)
        {
            // Once ready, later calls answer true without contacting Facebook.
            if (fbInit)
            {
                Platform.SafeCallback(callback, fbInit);
                yield break;
            }

            // Clears flags left over from an earlier operation so they cannot end this run's waits
            // early.
            fbCancel = false;
            fbDone = false;
            yield return Platform.Info.StartCoroutine(coFacebookLogin());
            // Login failed or was cancelled. fbInit is still false, so the callback gets false.
            if (!Facebook.Unity.FB.IsLoggedIn)
            {
                Platform.SafeCallback(callback, fbInit);
                yield break;
            }

            // If the user was already logged in, coFacebookLogin did not build the list, so this
            // check fails and the permission request below runs.
            if (!isPermissionExist("publish_actions")) // 페이스북 게시 권한 체크
            {
                // 권한 요청

                bool done = false;

                Platform.SetRecoverPoint("fb");

                bool revoked = false;
                // The callback sets revoked on any result, so the flow goes on whether or not the
                // delete succeeded.
                Facebook.Unity.FB.API("/me/permissions", Facebook.Unity.HttpMethod.DELETE, (result) =>
                {
                    revoked = true;
                }, (IDictionary<string, string>)null);
                while (!revoked)
                    yield return 0;

                // The login result is not inspected here. Any response just ends the wait.
                Facebook.Unity.FB.LogInWithPublishPermissions(new List<string>() { "publish_actions" }, (result) =>
                {
                    Debug.Log("FB.Login2 result:" + result.RawResult);
                    done = true;
                });
                while (!done)
                    yield return 0;

                // Only a failure handler setting fbCancel stops the flow at this point.
                if (fbCancel)
                {
                    Platform.SafeCallback(callback, fbInit);
                    yield break;
                }

                // The list is refreshed without waiting, and fbInit below becomes true whatever
                // permissions are finally granted.
                buildPermissionList();
            }

            fbInit = true;
            Platform.SafeCallback(callback, fbInit);
        }

        public static Dictionary<string, object> parseResult(string res)
        {
            // Because of the as cast, this returns null when the top-level JSON value is not an
            // object.
            return Json.Deserialize(res) as Dictionary<string, object>;
        }

        static IEnumerator coFacebookLikePage(string url, Action<bool> callback)
        {
            yield return Platform.Info.StartCoroutine(coFacebookReadyForPublish());
            if (!fbInit)
            {
                Platform.SafeCallback(callback, fbInit);
                yield break;
            }

            // These locals hide the static flags, so this wait depends only on this request's
            // callback. Nothing sets the local fbCancel, so the loop ends only when the API
            // responds.
            bool fbCancel = false;
            bool fbDone = false;
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("object", url);

            Facebook.Unity.FB.API("/me/og.likes", Facebook.Unity.HttpMethod.POST, (result) =>
            {
                Debug.Log(result.RawResult);

                fbDone = true;

            }, parameters);
            while (!fbDone && !fbCancel)
                yield return 0;

            // fbDone is true for any response, so the callback gets true once the request returns.
            Platform.SafeCallback(callback, fbDone);
        }

        static IEnumerator coFacebookPostMessage(string message, string pictureUrl, Action<bool> callback)
        {
            yield return Platform.Info.StartCoroutine(coFacebookReadyForPublish());
            if (!fbInit)
            {
                Platform.SafeCallback(callback, fbInit);
                yield break;
            }

            fbCancel = false;
            fbDone = false;

            Platform.SetRecoverPoint("fb");

            // A null or empty pictureUrl shares no picture; any other must parse as a Uri.
            Facebook.Unity.FB.FeedShare(
                toId: string.Empty,
                link: null,
                linkName: string.Empty,
                linkCaption: string.Empty,
                linkDescription: message,
                picture: string.IsNullOrEmpty(pictureUrl) ? null : new Uri(pictureUrl),
                mediaSource: string.Empty,
                callback: (result) =>
                {
                    // An error marks the share cancelled. Otherwise the "cancelled" value decides
                    // and fbDone is set either way. For example, {"cancelled":true} gives fbDone
                    // and fbCancel both true, so the callback gets false.
                    if (result.Error != null)
                    {
                        fbDone = false;
                        fbCancel = true;
                    }
                    else
                    {
                        Dictionary<string, object> res = parseResult(result.RawResult);
                        if (res.ContainsKey("cancelled"))
                        {
                            fbCancel = (bool)res["cancelled"];
                        }
                        fbDone = true;
                    }
                });

            while (!fbDone && !fbCancel)
                yield return 0;

            // Success is judged by fbCancel alone, because fbDone is true even for a cancelled
            // share.
            Platform.SafeCallback(callback, !fbCancel);
        }

        static void facebookUploadImage(string message, Texture2D image, Action<string> callback)
        {
            // The texture is sent as PNG in a multipart form. The file name is the texture's name
            // plus ".png".
            byte[] bytes = image.EncodeToPNG();
            var form = new WWWForm();
            form.AddBinaryData("image", bytes, image.name + ".png");
            form.AddField("message", message);

            // The callback gets the new photo id, or an empty string when the request fails or
            // returns no id.
            Facebook.Unity.FB.API("me/photos", Facebook.Unity.HttpMethod.POST, (result) =>
            {
                if (result.Error != null)
                {
                    // The flag is set before the callback, so a caller that changes the flags in
                    // its callback has the final say on this error path.
                    fbDone = true;
                    Platform.SafeCallback(callback, string.Empty);
                }
                else
                {
                    Dictionary<string, object> res = parseResult(result.RawResult);
                    if (res.ContainsKey("id"))
                    {
                        Platform.SafeCallback(callback, (string)res["id"]);
                    }
                    else
                    {
                        Platform.SafeCallback(callback, string.Empty);
                    }

                    fbDone = true;
                }

            }, form);
        }

        static IEnumerator coFacebookPostImage(string message, Texture2D image, Action<bool> callback)
        {
            yield return Platform.Info.StartCoroutine(coFacebookReadyForPublish());
            if (!fbInit)
            {
                Platform.SafeCallback(callback, fbInit);
                yield break;
            }


            string imageID = string.Empty;
            // FacebookPostImage already rejects null, so calls from it always take this upload
            // branch.
            if (image != null) // 이미지 공유
            {
                fbCancel = false;
                fbDone = false;
                facebookUploadImage(message, image, (_imageID) =>
                {
                    Debug.Log("_imageID  : " + _imageID);
                    // An empty id means the upload failed. The flags are flipped so the wait below
                    // ends as a cancel.
                    if (_imageID != string.Empty)
                    {
                        imageID = _imageID;
                        fbCancel = false;
                        fbDone = true;
                    }
                    else
                    {
                        fbDone = false;
                        fbCancel = true;
                    }
                });

                while (!fbDone && !fbCancel)
                    yield return 0;
            }
            else
            {
                // Feed share of the message alone, with the same flag handling as
                // coFacebookPostMessage.
                fbCancel = false;
                fbDone = false;
                string imageLink = string.Empty;

                Platform.SetRecoverPoint("fb");

                Facebook.Unity.FB.FeedShare(
                    toId: string.Empty,
                    link: null,
                    linkName: string.Empty,
                    linkCaption: string.Empty,
                    linkDescription: message,
                    picture: new Uri(imageLink),
                    mediaSource: string.Empty,
                    callback: (result) =>
                    {
                        if (result.Error != null)
                        {
                            fbCancel = true;
                            fbDone = false;
                        }
                        else
                        {
                            Dictionary<string, object> res = parseResult(result.RawResult);
                            if (res.ContainsKey("cancelled"))
                            {
                                fbCancel = (bool)res["cancelled"];
                            }
                            fbDone = true;
                        }
                    });

                while (!fbDone && !fbCancel)
                    yield return 0;
            }

            // This branch reports fbDone, whereas coFacebookPostMessage reports !fbCancel.
            Platform.SafeCallback(callback, fbDone);
        }

        /// <summary>
        /// Each failure handler sets fbCancel. That ends any wait on the shared flags and stops the
        /// login and readiness coroutines at their fbCancel checks.
        /// </summary>
        static void facebookLoginFailed(string error)
        {
            Debug.Log("Facebook login failed: " + error);
            fbCancel = true;
        }

        static void facebookReauthorizationFailed(string error)
        {
            Debug.Log("facebookReauthorizationFailed : " + error);
            fbCancel = true;
        }

        static void facebookDialogFailed(string error)
        {
            Debug.Log("facebookDialogFailed: " + error);
            fbCancel = true;
        }

        /// <summary>
        /// Maps the composer result onto the shared flags: success ends waits as done, failure as
        /// cancelled.
        /// </summary>
        static void facebookComposerCompleted(bool didSucceed)
        {
            Debug.Log("facebookComposerCompletedEvent did succeed: " + didSucceed);
            if (didSucceed)
            {
                fbDone = true;
            }
            else
            {
                fbCancel = true;
            }
        }

        /// <summary>
        /// Any completed dialog counts as done, whatever the url.
        /// </summary>
        static void facebookDialogCompletedWithUrl(string url)
        {
            Debug.Log("facebookDialogCompletedWithUrl: " + url);
            fbDone = true;
        }

        static void facebookGraphRequestCompleted(object json)
        {
            Debug.Log("facebookGraphRequestCompleted succeed: " + json);
            fbDone = true;
        }

        static void facebookGraphRequestFailed(string error)
        {
            Debug.Log("facebookGraphRequestFailed failed : " + error);
            fbCancel = true;
        }

        /// <summary>
        /// The Twitter handlers touch only twDone and twCancel, not the Facebook flags.
        /// </summary>
        static void twitterLoginFailed(string err)
        {
            Debug.Log("twitterLoginFailed : " + err);
            twCancel = true;
        }

        static void twitterPostFailed(string err)
        {
            Debug.Log("twitterPostFailed : " + err);
            twCancel = true;
        }

        static void twitterRequestSucceeded(object obj)
        {
            twDone = true;
        }

        static void twitterPostSucceeded()
        {
            twDone = true;
        }

        static void twitterSheetCompleted(bool success)
        {
            if (success)
            {
                twDone = true;
            }
            else
            {
                twCancel = true;
            }
        }
    }
}
