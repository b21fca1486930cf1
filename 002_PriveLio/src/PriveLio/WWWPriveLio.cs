using System.Collections.Generic;
using UnityEngine;

namespace PriveLio
{
	public static class WWWPriveLio
	{
		public static string GetParametar(Dictionary<string, string> dic) {
			string param = string.Empty;
			foreach (System.Collections.Generic.KeyValuePair<string, string> pair in dic) {
				param += pair.Key + "=" + pair.Value + "&";
			}
			string query = param.Length > 0 ? param.Substring(0,param.Length - 1) : param;
			return UnityEngine.WWW.EscapeURL(Encryptor.Encrypt(query));
		}
	}
}
