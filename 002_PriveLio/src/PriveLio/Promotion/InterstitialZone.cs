/*
 * A place where an interstitial may show: the zone's name, when (on entering, on leaving, or both
 * as 3), the seconds to keep since the last ad, and the delay before showing.
 */
namespace PriveLio.Promotion
{
	public class InterstitialZone
	{
		public enum WHEN
		{
			ENTER = 1,
			EXIT = 2
		}

		public string Name;
		public WHEN When;
		public float Interval;
		public float Delay;

		public bool IsStatusMatch(string zoneName, WHEN status)
		{
			return Name == zoneName && (When & status) == status;
		}
	}
}
