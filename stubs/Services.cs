// Plain stand-ins for the analytics, leaderboard and ad services (GoogleAnalyticsManager,
// GooglePlayManager, GoogleMobileAdsDemoScript): each logs what it would send or show.
using UnityEngine;

public class GoogleAnalyticsManager
{
	static GoogleAnalyticsManager shared = new GoogleAnalyticsManager();

	public static GoogleAnalyticsManager GA() => shared;
	public void LogScreen(string title) => Debug.Log("analytics screen: " + title);
	public void LogEvent(string category, string action, string label, long value) => Debug.Log("analytics event: " + category + ", " + action + ", " + label);
}

public static class GooglePlayManager
{
	public static void PostTotalScoresToLeaderboard(int score) => Debug.Log("leaderboard score: " + score);
}

public class GoogleMobileAdsDemoScript
{
	public static GoogleMobileAdsDemoScript sharedAdmob = new GoogleMobileAdsDemoScript();

	public void ShowInterstitial() => Debug.Log("ad: interstitial shown");
}
