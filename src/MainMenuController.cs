/*
 * Main menu that, on a play tap, hides the tap prompt, shows the loading label and starts loading
 * GameScene in the background.
 */
using UnityEngine;

public class MainMenuController : MonoBehaviour {

	public TLUIToolkit mainMenuToolkit;
	public FontManager fontManager;
	
	public UILabel tapToPlayLabel;
	public UILabel loadingLabel;
	
	private bool isLoading;
	private GUIStyle textStyle;
	private float loadingTimer;
	private Rect loadingTextRect;
	
	void Start () {
		loadingLabel.SetVisible(false);
	}
	
	public void onTouchPlay() {
		isLoading = true;
		
		loadingLabel.SetVisible(true);
		tapToPlayLabel.SetVisible(false);
		
		Application.LoadLevelAsync("GameScene");
	}
}
