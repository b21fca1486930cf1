/*
 * Backs the JSON loader with text files under Application.dataPath, keeping context strings in
 * PlayerPrefs and refusing writes with an error log. For example, the static subPath "en" with
 * path "items" reads Data/text/en/items.txt.
 */
using UnityEngine;
using JsonFx.Json;
using System.IO;
using PriveLio;

public class ResourceFileSystem : IJsonFileSystem
{
    public static string subPath;

	public ResourceFileSystem()
	{

	}

    public string LoadContext(string key)
    {
        return PlayerPrefs.GetString(key);
    }

    public void SaveContext(string key, string content)
    {
        PlayerPrefs.SetString(key, content);
    }

	public string Read(string path)
	{
        return File.ReadAllText(Application.dataPath + "/Data/text/" + subPath + "/" + path + ".txt");
	}

	public void Write(string path, string content)
	{
        UnityEngine.Debug.LogError("ResourceFileSystem.Write is not implemented while writing " + path);
    }
}
