// Stand-in for Firebase.Storage with no server: a reference can be made from any URL, and a
// download fails at once with a StorageException (retry limit exceeded, as with no network),
// writing nothing.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Firebase.Storage
{
	public class DownloadState
	{
		public long BytesTransferred { get; }
		public long TotalByteCount { get; }
	}

	public class StorageProgress<T> : IProgress<T>
	{
		readonly Action<T> handler;

		public StorageProgress(Action<T> handler) { this.handler = handler; }

		public void Report(T value) { handler(value); }
	}

	public sealed class StorageException : Exception
	{
		internal StorageException(int errorCode, string message) : base(message) { ErrorCode = errorCode; }

		public int ErrorCode { get; private set; }
		public int HttpResultCode { get { return 0; } }
		public bool IsRecoverableException { get { return true; } }
	}

	public class FirebaseStorage
	{
		public static FirebaseStorage DefaultInstance { get; } = new FirebaseStorage();

		public StorageReference GetReferenceFromUrl(string fullUrl) { return new StorageReference(fullUrl); }
	}

	public class StorageReference
	{
		readonly string url;

		internal StorageReference(string url) { this.url = url; }

		public Task GetFileAsync(string destinationFilePath, IProgress<DownloadState> progressHandler = null, CancellationToken cancelToken = default(CancellationToken))
		{
			UnityEngine.Debug.Log("[Storage] no server: cannot download " + url);
			return Task.FromException(new StorageException(-13030, "Retry limit exceeded: no storage server for " + url));
		}
	}
}
