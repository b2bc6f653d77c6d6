/*
 * Sends a game invite through the Facebook SDK, logging in first when needed; the login callback
 * calls ShowRequestApp again only if login succeeded, and the request result text is printed.
 */
using UnityEngine;
using Facebook;

public class FacebookController : MonoBehaviour {

	// Use this for initialization
	void Start () {
		FB.Init(onInitComplete, null);
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	private void onInitComplete()
	{

	}
	
	private void onShowRequestDone(FBResult result)
	{
		print(result.Text);
	}

	
	private void onLoginRequest(FBResult result)
	{
		if (FB.IsLoggedIn)
		{
			ShowRequestApp();
		}
	}

	public void ShowRequestApp() {
		if (FB.IsLoggedIn)
		{
			var message = "Come play Mayan Treasures!";
			FB.AppRequest(message, null, null, null, null, string.Empty, string.Empty, onShowRequestDone);
		}
		else
		{
			FB.Login("public_profile, user_friends", onLoginRequest);
		}
	}

}
