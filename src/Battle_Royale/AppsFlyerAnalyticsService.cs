/*
 * Implements the analytics service interface with bodies that do nothing, so events, purchases and
 * flushes sent to it are discarded.
 */
namespace Battle_Royale
{
	public class AppsFlyerAnalyticsService : BaseObj, IAnalyticsService
	{
		public AppsFlyerAnalyticsService() { }

		protected override void OnSpawn() {}

		public void Event(string eventName)
		{
			Event(eventName, string.Empty);
		}

		public void Event(string eventName, string eventParam)
		{
			return;
		}

		public void Purchase(string currency, string revenue)
		{
			return;
		}

		public void Flush()
		{
			return;
		}
	}
}
