// Stand-in for the Facebook SDK (Facebook.Unity) with no network: logging in signs in at once the
// local user kept in facebook_local_user.json under Application.persistentDataPath (id, name, email,
// picture; written with defaults on first use, editable), and the Graph API answers "me" (fields),
// "me/picture" and "me/permissions" from that profile; a feed share is only logged.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facebook.MiniJSON;
using Newtonsoft.Json;
using UnityEngine;

namespace Facebook.Unity
{
	public enum HttpMethod { GET, POST, DELETE }

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public interface IResult
	{
		string Error { get; }
		IDictionary<string, object> ResultDictionary { get; }
		string RawResult { get; }
	}

	public interface ILoginResult : IResult { }

	public interface IGraphResult : IResult { }

	public interface IShareResult : IResult { }

	public class AccessToken
	{
		internal AccessToken(string tokenString, string userId)
		{
			TokenString = tokenString;
			UserId = userId;
		}

		public static AccessToken CurrentAccessToken { get; internal set; }
		public string TokenString { get; private set; }
		public string UserId { get; private set; }
	}

	class Result : ILoginResult, IGraphResult, IShareResult
	{
		internal Result(object answer, string error = null)
		{
			Error = error;
			RawResult = Json.Serialize(error == null ? answer : new Dictionary<string, object> { { "error", new Dictionary<string, object> { { "message", error } } } });
			ResultDictionary = Json.Deserialize(RawResult) as IDictionary<string, object>;
		}

		public string Error { get; private set; }
		public IDictionary<string, object> ResultDictionary { get; private set; }
		public string RawResult { get; private set; }
	}

	internal static class LocalUser
	{
		internal static Dictionary<string, string> Load()
		{
			string dir = Application.persistentDataPath;
			string path = Path.Combine(dir, "facebook_local_user.json");
			if (File.Exists(path)) return JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path));
			var user = new Dictionary<string, string>
			{
				{ "id", "1000000000000001" },
				{ "name", "Local Player" },
				{ "email", "local.player@example.com" },
				{ "picture", "file://" + Path.Combine(dir, "facebook_local_picture.png") }
			};
			Directory.CreateDirectory(dir);
			File.WriteAllText(path, JsonConvert.SerializeObject(user, Formatting.Indented));
			return user;
		}

		internal static string TokenOf(string userId) { return "local-facebook-token-" + userId; }
	}

	public static class FB
	{
		const string NoToken = "An active access token must be used to query information about the current user.";
		static readonly List<string> granted = new List<string>();
		static int posts;

		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) { LogIn(permissions, callback); }
		public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) { LogIn(permissions, callback); }

		static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			var user = LocalUser.Load();
			granted.AddRange((permissions ?? Enumerable.Empty<string>()).Except(granted).ToList());
			AccessToken.CurrentAccessToken = new AccessToken(LocalUser.TokenOf(user["id"]), user["id"]);
			Debug.Log("[Facebook] logged in " + user["id"] + " (" + string.Join(",", granted) + ")");
			if (callback != null) callback(new Result(new Dictionary<string, object>
			{
				{ "access_token", AccessToken.CurrentAccessToken.TokenString },
				{ "user_id", user["id"] },
				{ "granted_permissions", granted }
			}));
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
			granted.Clear();
			Debug.Log("[Facebook] logged out");
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			Result result = Graph(query, method);
			// The callback runs before API returns, unlike the SDK, which calls back later when
			// the Graph request completes.
			if (callback != null) callback(result);
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData)
		{
			// The form is dropped, as formData is in the other overload, because Graph takes no
			// form data; the SDK sends it as the request body.
			API(query, method, callback, (IDictionary<string, string>)null);
		}

		public static void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "", string linkDescription = "", Uri picture = null, string mediaSource = "", FacebookDelegate<IShareResult> callback = null)
		{
			// No share dialog opens: the result comes at once, an error when logged out, else a
			// post id made of the user id and a per-run counter, e.g. 1000000000000001_1.
			Result result;
			if (!IsLoggedIn) result = new Result(null, NoToken);
			else
			{
				Debug.Log("[Facebook] feed share: " + linkDescription + " " + picture);
				result = new Result(new Dictionary<string, object> { { "id", AccessToken.CurrentAccessToken.UserId + "_" + (++posts) } });
			}
			if (callback != null) callback(result);
		}

		static Result Graph(string query, HttpMethod method)
		{
			if (!IsLoggedIn) return new Result(null, NoToken);
			var user = LocalUser.Load();
			string[] parts = query.TrimStart('/').Split(new[] { '?' }, 2);
			var args = (parts.Length > 1 ? parts[1] : "").Split('&').Select(a => a.Split(new[] { '=' }, 2))
				.Where(a => a.Length == 2).ToDictionary(a => a[0], a => Uri.UnescapeDataString(a[1]));
			// Only these four method and path pairs are answered; any other query, such as a POST
			// or a path with a version prefix like v2.5/me, gets an error result instead of
			// reaching the Graph API.
			switch (method + " " + parts[0])
			{
				case "GET me":
					string fields;
					var me = new Dictionary<string, object> { { "id", user["id"] } };
					foreach (string field in (args.TryGetValue("fields", out fields) ? fields : "id,name").Split(','))
						if (user.ContainsKey(field)) me[field] = user[field];
					return new Result(me);
				case "GET me/picture":
					return new Result(new Dictionary<string, object> { { "data", new Dictionary<string, object> { { "url", user["picture"] }, { "is_silhouette", false } } } });
				case "GET me/permissions":
					return new Result(new Dictionary<string, object> { { "data", granted.Select(p => new Dictionary<string, object> { { "permission", p }, { "status", "granted" } }).ToList() } });
				case "DELETE me/permissions":
					granted.Clear();
					return new Result(new Dictionary<string, object> { { "success", true } });
			}
			return new Result(null, "Unsupported request in the Facebook stand-in: " + method + " " + query);
		}
	}
}
