/*
 * Fans analytics calls out to the registered services: each Event, Purchase or Flush call is
 * forwarded in registration order to every added service. A service added twice gets each call
 * twice.
 */
namespace Battle_Royale
{
	using System.Collections.Generic;

	public class Analytics : BaseObj, IAnalyticsService
	{
		private List<IAnalyticsService> services = new List<IAnalyticsService>();

		public Analytics() { }

		public void Init() { }

		public void AddService(IAnalyticsService service)
		{
			services.Add(service);
		}

		/// <summary>
		/// Forwards with an empty parameter rather than null.
		/// </summary>
		public void Event(string eventName)
		{
			Event(eventName, string.Empty);
		}

		public void Event(string eventName, string eventParam)
		{
			for (var i = 0; i < services.Count; ++i)
				services[i].Event(eventName, eventParam);
		}

		public void Purchase(string currency, string revenue)
		{
			for (var i = 0; i < services.Count; ++i)
				services[i].Purchase(currency, revenue);
		}

		public void Flush()
		{
			for (var i = 0; i < services.Count; ++i)
				services[i].Flush();
		}
	}
}
