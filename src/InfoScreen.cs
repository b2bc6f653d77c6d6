/*
 * Shows a four-slide horizontal info screen over a background, with a back button. The scroller is
 * created on the first Show and reused afterwards; the back handler destroys the background and
 * button, empties the scroller and unregisters its touches, then raises InfoScreenClosed.
 */
using System;
using UnityEngine;

public class InfoScreen : MonoBehaviour
	{
	public event EventHandler InfoScreenClosed;

	public TLUIToolkit infoToolkit;

	private TlUIScrollableHorizontalLayout scroller;

	public void Show()
		{
		GoogleAnalyticsV3.getInstance().LogScreen("Info");

		var backgroundSprite = infoToolkit.SpriteWithName("back_info.png", Constants.ZIndex.Popup);
		backgroundSprite.positionCenter();

		// initialize scroller
		if (scroller == null)
			{
			scroller = new TlUIScrollableHorizontalLayout(infoToolkit);
			scroller.setSize(Screen.width, Screen.height);
			scroller.positionCenter();
			scroller.zIndex = 10f;
			}
		else
			{
			// The back handler unregistered the reused scroller, so later shows register it again.
			infoToolkit.addToTouchables(scroller);
			}

		// add items
		for (int i = 0; i <= 3; i++)
			{
			var item = infoToolkit.SpriteWithName(string.Format("info_screen_{0}.png", i), Constants.ZIndex.Popup);
			scroller.addChild(item);
			}

		// scroll to first slide
		scroller.scrollTo(0, false);

		var backButton = infoToolkit.ButtonWithName("btn_back.png", Constants.ZIndex.Popup, true, false);
		backButton.positionFromTopLeft(0.02f, 0.01f);
		backButton.onTouchUp += (a) => 
								{
								backgroundSprite.destroy();
								backButton.destroy();
								scroller.RemoveAllChildren();
								infoToolkit.removeFromTouchables(scroller);
								
								if (InfoScreenClosed != null)
									InfoScreenClosed(this, EventArgs.Empty);
								};
		}
}
