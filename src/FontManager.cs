/*
 * Picks one of four GUIStyle font sizes from the screen width. The width is bucketed once, on the
 * first style request, into one of the four SCREEN_SIZE values, and each style method maps that
 * bucket to a style, with the settings screen sharing the control panel's mapping.
 */
using UnityEngine;

public class FontManager : MonoBehaviour {

	static readonly int SCREEN_SIZE_SMALL = 480;
	static readonly int SCREEN_SIZE_MEDIUM = 800;
	static readonly int SCREEN_SIZE_LARGE = 1024;
	static readonly int SCREEN_SIZE_SUPER_LARGE = 1280;

	public GUIStyle fontStyle14;
	public GUIStyle fontStyle20;
	public GUIStyle fontStyle24;
	public GUIStyle fontStyle30;
	
	/// <summary>
	/// Zero means not yet measured; SetScreenSize replaces it with a bucket value, so the width is
	/// read only once.
	/// </summary>
	private int screenSize;
	
	public GUIStyle StyleForLoadingIndicator() {
		if (screenSize == 0) {
			SetScreenSize();
		}
		
		if (screenSize == SCREEN_SIZE_SMALL) {
			return fontStyle20;
		} else if (screenSize == SCREEN_SIZE_MEDIUM) {
			return fontStyle24;
		} else if (screenSize == SCREEN_SIZE_LARGE || screenSize == SCREEN_SIZE_SUPER_LARGE) {
			return fontStyle30;
		}
		
		return fontStyle20;
	}
	
	public GUIStyle StyleForControlPanel() {
		if (screenSize == 0) {
			SetScreenSize();
		}
		
		if (screenSize == SCREEN_SIZE_SMALL) {
			return fontStyle14;
		} else if (screenSize == SCREEN_SIZE_MEDIUM) {
			return fontStyle20;
		} else if (screenSize == SCREEN_SIZE_LARGE) {
			return fontStyle24;
		} else if (screenSize == SCREEN_SIZE_SUPER_LARGE) {
			return fontStyle30;
		}
		
		return fontStyle14;
	}
	
	public GUIStyle StyleForSettingsScreen() {
		return StyleForControlPanel();
	}

	private void SetScreenSize() {
		// Takes the largest threshold the width reaches, else small; a 900-pixel-wide screen
		// becomes 800, giving font 24 for loading and 20 for the control panel.
		screenSize = Screen.width >= SCREEN_SIZE_SUPER_LARGE ? SCREEN_SIZE_SUPER_LARGE :
						Screen.width >= SCREEN_SIZE_LARGE ? SCREEN_SIZE_LARGE :
							Screen.width >= SCREEN_SIZE_MEDIUM ? SCREEN_SIZE_MEDIUM :
								SCREEN_SIZE_SMALL;
	}

}
