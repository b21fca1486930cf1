// Stand-in for the Firebase Unity SDK's core (namespace Firebase): the dependency check answers
// Available at once; LocalStore keeps the Auth and Database stand-ins' JSON files under
// Application.persistentDataPath or the folder given.
using System;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Firebase
{
	public enum DependencyStatus
	{
		Available,
		UnavailableDisabled,
		UnavailableInvalid,
		UnavailableMissing,
		UnavailablePermission,
		UnavailableUpdating,
		UnavailableUpdaterequired,
		UnavailableOther
	}

	public class FirebaseException : Exception
	{
		public FirebaseException(int errorCode, string message) : base(message)
		{
			ErrorCode = errorCode;
		}

		public int ErrorCode { get; private set; }
	}

	public sealed class FirebaseApp
	{
		public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
		{
			return Task.FromResult(DependencyStatus.Available);
		}
	}

	internal static class LocalStore
	{
		internal static readonly object Gate = new object();

		internal static JToken Load(string file, string folder = null)
		{
			string path = Path.Combine(folder ?? UnityEngine.Application.persistentDataPath, file);
			return File.Exists(path) ? PluginSupport.JsonTree.Parse(File.ReadAllText(path)) : null;
		}

		internal static void Save(string file, JToken data, string folder = null)
		{
			string dir = folder ?? UnityEngine.Application.persistentDataPath;
			Directory.CreateDirectory(dir);
			File.WriteAllText(Path.Combine(dir, file), data == null ? "null" : data.ToString());
		}
	}
}
