// Stand-in for Firebase.Database with no server: the whole tree is kept in firebase_database.json
// under Application.persistentDataPath; each write reads, changes and saves it, null and empty
// values are dropped as the real database drops them, and the Task is complete when returned.
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using PluginSupport;

namespace Firebase.Database
{
	public class FirebaseDatabase
	{
		public static FirebaseDatabase DefaultInstance { get; } = new FirebaseDatabase();

		public DatabaseReference RootReference { get { return new DatabaseReference(new string[0]); } }
	}

	public class DatabaseReference
	{
		const string File = "firebase_database.json";
		readonly string[] path;

		internal DatabaseReference(string[] path) { this.path = path; }

		public DatabaseReference Child(string pathString)
		{
			return new DatabaseReference(path.Concat(pathString.Split(new[] { '/' }, System.StringSplitOptions.RemoveEmptyEntries)).ToArray());
		}

		public Task SetRawJsonValueAsync(string jsonValue)
		{
			JToken value = JsonTree.Parse(jsonValue);
			lock (LocalStore.Gate) LocalStore.Save(File, Put(LocalStore.Load(File), 0, value));
			return Task.CompletedTask;
		}

		JToken Put(JToken node, int i, JToken value)
		{
			if (i == path.Length) return Prune(value);
			var obj = node as JObject ?? new JObject();
			JToken child = Put(obj[path[i]], i + 1, value);
			if (child == null) obj.Remove(path[i]);
			else obj[path[i]] = child;
			return obj.HasValues ? obj : null;
		}

		static JToken Prune(JToken value)
		{
			if (value.Type == JTokenType.Null) return null;
			var obj = value as JObject;
			if (obj == null) return value;
			foreach (var p in obj.Properties().ToList())
			{
				JToken v = Prune(p.Value);
				if (v == null) p.Remove();
				else p.Value = v;
			}
			return obj.HasValues ? obj : null;
		}
	}
}
