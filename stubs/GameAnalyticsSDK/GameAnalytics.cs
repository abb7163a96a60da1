// Stand-in for the GameAnalytics SDK: design events are written to the engine log instead of being sent.
namespace GameAnalyticsSDK {

	public static class GameAnalytics {
		public static void NewDesignEvent(string eventName) {
			UnityEngine.Debug.Log("GameAnalytics: " + eventName);
		}
	}
}
