/*
 * Builds the main menu and the game scene in code by creating objects, adding components and
 * filling their public fields by hand. Main menu buttons are NGUI buttons the host can tap by
 * name. The game scene creates its toolkits first, then the audio manager, the views that use
 * them, the game controller and the invalid funds dialog. Only then does it hand the controller
 * its references, and it returns the controller to the host.
 */
using UnityEngine;

/// <summary>
/// Builds the two scenes as the editor's scene files would: the objects, their components, and the
/// public fields that the scene sets. Components start in the order they are added here.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Each call makes a new object, parents it (null leaves it at the root) and returns the
	/// component added to it.
	/// </summary>
	private static T Add<T>(string name, Transform parent = null) where T : Component, new()
	{
		var gameObject = new GameObject(name);
		gameObject.transform.parent = parent;
		return gameObject.AddComponent<T>();
	}

	private static UILabel Label(string name, string text = "", Transform parent = null)
	{
		var label = Add<UILabel>(name, parent);
		label.text = text;
		return label;
	}

	/// <summary>
	/// The callback goes into onClick, which the host runs when this object is tapped by name.
	/// </summary>
	private static UIButton Button(string name, EventDelegate.Callback onClick, Transform parent = null)
	{
		var button = Add<UIButton>(name, parent);
		button.onClick.Add(new EventDelegate(onClick));
		return button;
	}

	/// <summary>
	/// Adds the manager to the given object and fills its four styles, sized 14, 20, 24 and 30.
	/// </summary>
	private static FontManager Fonts(GameObject gameObject)
	{
		var fontManager = gameObject.AddComponent<FontManager>();
		fontManager.fontStyle14 = new GUIStyle { fontSize = 14 };
		fontManager.fontStyle20 = new GUIStyle { fontSize = 20 };
		fontManager.fontStyle24 = new GUIStyle { fontSize = 24 };
		fontManager.fontStyle30 = new GUIStyle { fontSize = 30 };
		return fontManager;
	}

	private static AudioClip Clip(string name)
	{
		// A clip that carries only its name.
		return new AudioClip { name = name };
	}

	public static void BuildMainMenu()
	{
		// The menu controller lives on the toolkit's own object and gets that toolkit, a font
		// manager and its two labels; Play and Invite are NGUI buttons.
		var mainMenu = Add<TLUIToolkit>("MainMenu");
		var controller = mainMenu.gameObject.AddComponent<MainMenuController>();
		controller.mainMenuToolkit = mainMenu;
		controller.fontManager = Fonts(mainMenu.gameObject);
		controller.tapToPlayLabel = Label("TapToPlayLabel", "Tap to play");
		controller.loadingLabel = Label("LoadingLabel", "Loading...");
		Button("Play", controller.onTouchPlay);

		var facebook = Add<FacebookController>("Facebook");
		Button("Invite", facebook.ShowRequestApp);
	}

	public static GameController BuildGameScene()
	{
		// All ten toolkits come first, before any component that uses them, since components start
		// in the order they are added.
		var backgroundToolkit = Add<TLUIToolkit>("BackgroundToolkit");
		var reelsToolkit = Add<TLUIToolkit>("ReelsToolkit");
		var freeGameReelsToolkit = Add<TLUIToolkit>("FreeGameReelsToolkit");
		var gameplayToolkit = Add<TLUIToolkit>("GameplayToolkit");
		var animationsToolkit = Add<TLUIToolkit>("AnimationsToolkit");
		var controlPanelToolkit = Add<TLUIToolkit>("ControlPanelToolkit");
		var popupToolkit = Add<TLUIToolkit>("PopupToolkit");
		var infoToolkit = Add<TLUIToolkit>("InfoToolkit");
		var settingsToolkit = Add<TLUIToolkit>("SettingsToolkit");
		var storeToolkit = Add<TLUIToolkit>("StoreToolkit");

		// One audio manager is shared by the reels, the settings screen and the game controller.
		var audioManager = Add<AudioManager>("AudioManager");
		audioManager.reelsStartClip = Clip("reels_start");
		audioManager.reelsSpinClip = Clip("reels_spin");
		audioManager.reelStopClip = Clip("reel_stop");
		audioManager.scatterStopClip = Clip("scatter_stop");
		audioManager.winClip = Clip("win");
		audioManager.bigWinClip = Clip("big_win");
		audioManager.wildWinClip = Clip("wild_win");
		audioManager.specialTriggerClip = Clip("free_games_trigger");
		audioManager.specialTriggerBackgroundClip = Clip("free_games_music");
		audioManager.featureSummaryClip = Clip("free_games_summary");
		audioManager.infoBackgroundClip = Clip("info_music");

		var background = Add<Background>("Background");
		background.backgroundToolkit = backgroundToolkit;

		var lines = Add<Lines>("Lines");
		lines.gameplayToolkit = gameplayToolkit;

		var animations = Add<Animations>("Animations");
		animations.animationsToolkit = animationsToolkit;

		var reels = Add<Reels>("Reels");
		reels.backgroundToolkit = reelsToolkit;
		reels.backgroundFreeGameToolkit = freeGameReelsToolkit;
		reels.lines = lines;
		reels.animations = animations;
		reels.audioManager = audioManager;
		// Five reels, each a child of the Reels object and knowing its index from 0 to 4, share
		// the gameplay toolkit with Lines.
		var reel = new Reel[5];
		for (int i = 0; i < reel.Length; i++)
		{
			reel[i] = Add<Reel>("Reel" + i, reels.transform);
			reel[i].reelIndex = i;
			reel[i].gameplayToolkit = gameplayToolkit;
		}
		reels.reel0 = reel[0];
		reels.reel1 = reel[1];
		reels.reel2 = reel[2];
		reels.reel3 = reel[3];
		reels.reel4 = reel[4];

		var controlPanel = Add<ControlPanel>("ControlPanel");
		controlPanel.controlPanelToolkit = controlPanelToolkit;
		controlPanel.balanceLabel = Label("BalanceLabel");
		controlPanel.betPerLineLabel = Label("BetPerLineLabel");
		controlPanel.linesLabel = Label("LinesLabel");
		controlPanel.totalBetLabel = Label("TotalBetLabel");
		controlPanel.winLabel = Label("WinLabel");
		controlPanel.messageLabel = Label("MessageLabel");
		controlPanel.freeGamesLeftLabel = Label("FreeGamesLeftLabel");
		// The free games left label and the summary start at alpha 0, which the host treats as not
		// showing; the summary's two labels are its children.
		controlPanel.freeGamesLeftLabel.alpha = 0;
		controlPanel.summaryPanel = Add<UIWidget>("FreeGamesSummary");
		controlPanel.summaryPanel.alpha = 0;
		controlPanel.freeGamesPlayedLabel = Label("FreeGamesPlayedLabel", "", controlPanel.summaryPanel.transform);
		controlPanel.freeGamesProfitLabel = Label("FreeGamesProfitLabel", "", controlPanel.summaryPanel.transform);

		var popup = Add<Popup>("Popup");
		popup.pickerToolkit = popupToolkit;

		var infoScreen = Add<InfoScreen>("InfoScreen");
		infoScreen.infoToolkit = infoToolkit;

		var settingsScreen = Add<SettingsScreen>("SettingsScreen");
		settingsScreen.settingsToolkit = settingsToolkit;
		settingsScreen.fontManager = Fonts(settingsScreen.gameObject);
		settingsScreen.audioManager = audioManager;

		var storeScreen = Add<StoreScreen>("StoreScreen");
		storeScreen.storeToolkit = storeToolkit;

		// The controller is added before the dialog because the dialog's Store button needs its
		// ShowStore; its own fields are set last, once everything exists.
		var gameController = Add<GameController>("GameController");
		Add<GoogleAnalyticsV3>("GAv3", gameController.transform);

		// The dialog is a widget at alpha 0 with an alpha tween, and holds its message and its
		// Close and Store buttons as children.
		var invalidFundsDialog = Add<UIWidget>("InvalidFundsDialog").gameObject.AddComponent<InvalidFundsDialog>();
		invalidFundsDialog.GetComponent<UIWidget>().alpha = 0;
		invalidFundsDialog.gameObject.AddComponent<TweenAlpha>();
		Label("InvalidFundsLabel", "Not enough coins for this bet.", invalidFundsDialog.transform);
		invalidFundsDialog.closeButton = Button("Close", invalidFundsDialog.Hide, invalidFundsDialog.transform);
		invalidFundsDialog.storeButton = Button("Store", gameController.ShowStore, invalidFundsDialog.transform);

		gameController.background = background;
		gameController.controlPanel = controlPanel;
		gameController.reels = reels;
		gameController.lines = lines;
		gameController.animations = animations;
		gameController.popup = popup;
		gameController.infoScreen = infoScreen;
		gameController.settingsScreen = settingsScreen;
		gameController.storeScreen = storeScreen;
		gameController.audioManager = audioManager;
		gameController.invalidFundsDialog = invalidFundsDialog;
		return gameController;
	}
}
