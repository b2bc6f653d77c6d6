// Stand-in for the Google Analytics plug-in: it records the hits that the game logs and prints them
// when they are dispatched. Nothing is sent anywhere.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
	private static GoogleAnalyticsV3 instance;
	private readonly List<string> hits = new List<string>();

	public GoogleAnalyticsV3() { instance = this; }

	public static GoogleAnalyticsV3 getInstance() { return instance; }

	public void StartSession() { Debug.Log("Analytics: session started"); }
	public void StopSession() { Debug.Log("Analytics: session stopped"); }
	public void LogScreen(string title) { hits.Add("screen " + title); }

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		hits.Add(string.Format("event {0}/{1}/{2} {3}", eventCategory, eventAction, eventLabel, value));
	}

	public void DispatchHits()
	{
		foreach (var hit in hits) Debug.Log("Analytics: hit " + hit);
		hits.Clear();
	}
}
