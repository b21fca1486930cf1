/*
 * Where the JSON loader reads its text files (Read, Write by path) and keeps each data object's
 * record (LoadContext, SaveContext by the object's key).
 */
namespace PriveLio
{
	public interface IJsonFileSystem
	{
		string LoadContext(string key);
		void SaveContext(string key, string content);
		string Read(string path);
		void Write(string path, string content);
	}
}
