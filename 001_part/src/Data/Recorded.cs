/*
 * Base of the data objects that carry a record, the player's part of them (cleared, locked,
 * received, options). The record is not game data: it is read on first touch from the file
 * system's LoadContext under the object's key (a new T when none was saved) and written back as
 * JSON by SaveContext.
 */
using JsonFx.Json;

namespace Data
{
	public class Recorded<T> where T : class, new()
	{
		public string key;

		T __record;

		[JsonIgnore]
		public T record
		{
			get
			{
				if (__record == null)
				{
					string context = DataContainer<Root>.FileSystem.LoadContext(key);
					__record = string.IsNullOrEmpty(context) ? new T() : JsonReader.Deserialize<T>(context);
				}
				return __record;
			}
		}

		public void SaveContext()
		{
			DataContainer<Root>.FileSystem.SaveContext(key, JsonWriter.Serialize(record));
		}
	}
}
