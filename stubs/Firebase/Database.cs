// Stand-in for Firebase.Database with no server: the whole tree is kept in firebase_database.json in
// one folder shared by every player of this machine (HOST_CLOUD_DATA, else CloudData beside the
// program); each write reads, changes and saves it, null and empty values are dropped as the real
// database drops them, a read gives the value at the path as raw JSON (null where it holds nothing),
// and the Task is complete when returned.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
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

		static string Folder
		{
			get
			{
				string folder = Environment.GetEnvironmentVariable("HOST_CLOUD_DATA");
				return string.IsNullOrEmpty(folder) ? Path.Combine(AppContext.BaseDirectory, "CloudData") : folder;
			}
		}

		public DatabaseReference Child(string pathString)
		{
			return new DatabaseReference(path.Concat(pathString.Split(new[] { '/' }, System.StringSplitOptions.RemoveEmptyEntries)).ToArray());
		}

		public Task SetRawJsonValueAsync(string jsonValue)
		{
			JToken value = JsonTree.Parse(jsonValue);
			lock (LocalStore.Gate) LocalStore.Save(File, Put(LocalStore.Load(File, Folder), 0, value), Folder);
			return Task.CompletedTask;
		}

		public Task<DataSnapshot> GetValueAsync()
		{
			JToken node;
			lock (LocalStore.Gate) node = LocalStore.Load(File, Folder);
			foreach (string key in path) node = (node as JObject)?[key];
			return Task.FromResult(new DataSnapshot(node));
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

	public class DataSnapshot
	{
		readonly JToken value;

		internal DataSnapshot(JToken value) { this.value = value; }

		public string GetRawJsonValue() { return value == null ? null : value.ToString(Formatting.None); }
	}
}
