// Stand-in for Unity's WWW and WWWForm: a real HTTP GET run with System.Net.Http on a background task; a
// coroutine waits on it with "yield return", and error holds the failure (null on success).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task<string> request;

		public WWW(string url)
		{
			request = Task.Run(async () =>
			{
				try
				{
					using (var response = await client.GetAsync(url))
						return response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase;
				}
				catch (Exception e)
				{
					return e.Message;
				}
			});
		}

		public bool isDone { get { return request.IsCompleted; } }
		public string error { get { return request.IsCompleted ? request.Result : null; } }
		public override bool keepWaiting { get { return !isDone; } }

		public static string EscapeURL(string s) { return HttpUtility.UrlEncode(s); }
		public static string UnEscapeURL(string s) { return HttpUtility.UrlDecode(s); }
	}

	public class WWWForm
	{
		readonly List<KeyValuePair<string, object>> fields = new List<KeyValuePair<string, object>>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, object>(fieldName, value)); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { fields.Add(new KeyValuePair<string, object>(fieldName, contents)); }
	}
}
