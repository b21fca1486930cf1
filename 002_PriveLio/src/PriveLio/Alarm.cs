/*
 * A scheduled device notification, by its index (AlarmAndroid, AlarmDummy).
 */
namespace PriveLio
{
	public static class Alarm
	{
		public class Entry
		{
			public int index;
		}
	}
}
