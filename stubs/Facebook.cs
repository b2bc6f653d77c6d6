// Stand-in for the Facebook SDK: Init calls back, a login succeeds, and an app request is answered
// with a text that says what was asked. Nothing reaches a network.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate(FBResult result);
}

public class FBResult
{
	public FBResult(string text) { Text = text; }

	public string Text { get; private set; }
}

public static class FB
{
	public static bool IsLoggedIn { get; private set; }

	public static void Init(Facebook.InitDelegate onInitComplete, Facebook.HideUnityDelegate onHideUnity)
	{
		onInitComplete();
	}

	public static void Login(string scope, Facebook.FacebookDelegate callback)
	{
		IsLoggedIn = true;
		Debug.Log("Facebook: logged in with " + scope);
		callback(new FBResult("logged in"));
	}

	public static void AppRequest(string message, string[] to, List<object> filters, string[] excludeIds,
		int? maxRecipients, string data, string title, Facebook.FacebookDelegate callback)
	{
		callback(new FBResult(string.Format("app request sent: message \"{0}\", to {1}", message,
			to == null ? "friends the player picks" : string.Join(", ", to))));
	}
}
