/*
 * Reads the scene layout from a JSON text asset in Resources into an array of named entries, each
 * listing its scene and popup names; every read of Get loads and parses the file again.
 */
using UnityEngine;
using JsonFx.Json;

namespace SeltaVex
{
	public class SceneGraph
	{
		public SceneGraph.UnityScene[] uScenes;

		/// <summary>
		/// Yields null when the asset is missing or the JSON fails to parse, so callers must check
		/// the result before using uScenes.
		/// </summary>
		public static SceneGraph Get
		{
			get
			{
				SceneGraph ret = null;

				TextAsset jsonText = Resources.Load("SceneGraph", typeof(TextAsset)) as TextAsset;
				if (jsonText == null) {
					Debug.LogError ("SceneGraph.txt is not exist");
					return null;
				}

				try
				{
					ret = JsonReader.Deserialize<SceneGraph>(jsonText.text);
				}
				catch(JsonDeserializationException e)
				{
					int line, col;
					e.GetLineAndColumn(jsonText.text, out line, out col);

					Debug.LogError("SceneGraph JsonDeserializationException : " + e.Message + " on Line:" + line + "  Col:" + col);
				}


				return ret;
			}
		}
		
		public class UnityScene
		{
			public string name;
			public string[] scenes;
			public string[] popups;
		}
	}	
}
