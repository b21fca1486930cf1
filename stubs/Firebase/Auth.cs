// Stand-in for Firebase.Auth with no server: a Facebook credential is checked against the Facebook
// stand-in's local user; users and the signed-in user id are kept in firebase_auth.json under
// Application.persistentDataPath ({"current": uid, "users": {uid: {...}}}) until SignOut.
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Firebase.Auth
{
	public class Credential
	{
		internal string provider, token;
	}

	public static class FacebookAuthProvider
	{
		public static Credential GetCredential(string accessToken)
		{
			return new Credential { provider = "facebook.com", token = accessToken };
		}
	}

	public class FirebaseUser
	{
		internal FirebaseUser(string userId, JToken data)
		{
			UserId = userId;
			DisplayName = (string)data["displayName"];
			Email = (string)data["email"];
		}

		public string UserId { get; private set; }
		public string DisplayName { get; private set; }
		public string Email { get; private set; }
	}

	public class FirebaseAuth
	{
		const string File = "firebase_auth.json";

		public static FirebaseAuth DefaultInstance { get; } = new FirebaseAuth();

		public Task<FirebaseUser> SignInWithCredentialAsync(Credential credential)
		{
			var profile = Facebook.Unity.LocalUser.Load();
			if (credential.provider != "facebook.com" || credential.token != Facebook.Unity.LocalUser.TokenOf(profile["id"]))
				return Task.FromException<FirebaseUser>(new FirebaseException(17004, "The supplied auth credential is malformed or has expired."));
			string uid = "local-facebook-" + profile["id"];
			var data = new JObject
			{
				["displayName"] = profile["name"],
				["email"] = profile.TryGetValue("email", out string email) ? email : null,   // an account may have none
				["photoUrl"] = profile["picture"],
				["providerId"] = credential.provider
			};
			lock (LocalStore.Gate)
			{
				JObject store = LocalStore.Load(File) as JObject ?? new JObject { ["users"] = new JObject() };
				store["users"][uid] = data;
				store["current"] = uid;
				LocalStore.Save(File, store);
			}
			UnityEngine.Debug.Log("[Auth] signed in " + uid);
			// The task is already complete when returned, unlike Firebase's, which finishes after
			// a server round trip.
			return Task.FromResult(new FirebaseUser(uid, data));
		}

		public void SignOut()
		{
			lock (LocalStore.Gate)
			{
				JToken store = LocalStore.Load(File);
				if (store == null || store["current"].Type == JTokenType.Null) return;
				store["current"] = null;
				LocalStore.Save(File, store);
			}
			UnityEngine.Debug.Log("[Auth] signed out");
		}
	}
}
