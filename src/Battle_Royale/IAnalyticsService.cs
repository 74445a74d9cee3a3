/*
 * Analytics sink for named events and purchases, both given as strings.
 */
namespace Battle_Royale
{
	public interface IAnalyticsService
	{
		void Event(string eventName, string eventParam);
		void Purchase(string currency, string revenue);
		void Flush();
	}
}
