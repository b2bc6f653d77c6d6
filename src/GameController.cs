/*
 * Wires the game scene together: starts the analytics session, creates the store and native
 * managers, and keeps a stack of game managers where the top one has control. Each push, pop or
 * replace first calls ReleaseControl on the manager losing control, then TakeOverControl on the
 * one gaining it. It also forwards the quick-spin setting to the reels, runs delayed actions as
 * coroutines, and routes the locked-feature alert to the store.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GameController : MonoBehaviour {
	
	public Background background;
	public ControlPanel controlPanel;
	public Reels reels;
	public Lines lines;
	public Animations animations;
	public Popup popup;
	public InfoScreen infoScreen;
	public SettingsScreen settingsScreen;
	public StoreScreen storeScreen;
	public AudioManager audioManager;
	public InvalidFundsDialog invalidFundsDialog;
	
	public IIAPManager IAPManager { get; private set; }
	public INativeManager NativeManager { get; private set; }
	
	private Stack<IGameManager> gameManagers = new Stack<IGameManager>();
	
	// Use this for initialization
	void Start () {
		// The analytics component is looked up on a child object named GAv3.
		GameModel.SharedInstance.GoogleAnalytics = this.transform.Find("GAv3").GetComponent<GoogleAnalyticsV3>();
		GameModel.SharedInstance.GoogleAnalytics.StartSession();

		// start at normal game manager
		PushGameManager(new NormalGameManager());
		
		IAPManager = new AndroidIAPManager();
		IAPManager.InitializeStore();

		NativeManager = new AndroidNativeManager();

		settingsScreen.OnQuickSpinSettingChanged += (object sender, EventArgs<bool> e) => reels.QuickSpinMode = e.Data;
	}

	void OnDestroy()
		{
		GameModel.SharedInstance.GoogleAnalytics.DispatchHits();
		GameModel.SharedInstance.GoogleAnalytics.StopSession();
		}

	public void PushGameManager(IGameManager gameManager) {
		if (gameManagers.Count > 0) {
			gameManagers.Peek().ReleaseControl();
		}
		
		gameManager.TakeOverControl(this);
		gameManagers.Push(gameManager);
	}
	
	public void PopGameManager() {
		// The bottom manager is never popped, so at least one stays in control.
		if (gameManagers.Count < 2)
        {
            throw new System.InvalidOperationException(string.Format("There is only {0} game manager on stack, can't pop it off from stack.", gameManagers.Count));
        }
        
        gameManagers.Pop().ReleaseControl();
        gameManagers.Peek().TakeOverControl(this);
		
		controlPanel.ShowGameUI(true);
	}
	
	public void ReplaceGameManager(IGameManager gameManager) {
		if (gameManagers.Count > 0) {
			// Swaps only the top entry, so the stack depth stays the same; on an empty stack this
			// acts like a push.
			gameManagers.Pop().ReleaseControl();
		}
		
		gameManager.TakeOverControl(this);
		gameManagers.Push(gameManager);
	}
	
	private string DumpSymbolsOnReels(Symbol[][] symbols) {
		var buffer = string.Empty;
		for (int rowIndex = 0; rowIndex < 3; rowIndex++) {
			for (int reelIndex = 0; reelIndex < 5; reelIndex++) {
				// The array is indexed reel first, then row; the output prints three rows of five
				// names.
				buffer += symbols[reelIndex][rowIndex].Name + ", ";
			}
			buffer += "\n";
		}
		
		return buffer;
	}
	
	public void Perform(Action action, float withDelayInSeconds = 0) {
		StartCoroutine(DoPerform(action, withDelayInSeconds));
	}
	
	/// <summary>
	/// Even with zero delay the action runs after the coroutine's first yield, never inside the
	/// Perform call itself.
	/// </summary>
	private System.Collections.IEnumerator DoPerform(Action action, float delayInSeconds) {
		yield return new WaitForSeconds(delayInSeconds);
		action.Invoke();
	}
	
	public void DumpGameManagers() {
		var text = string.Empty;
		foreach (IGameManager gm in gameManagers) {
			text += gm.GetType().ToString() + ", ";
		}
		Debug.Log(text);
	}
	
	public void RunTestCase() {
		// Throws InvalidCastException if the top manager is not a NormalGameManager.
		var gm = (NormalGameManager)gameManagers.Peek();
		gm.RunTestCase();
	}

	public void ShowFeatureLockedAlert()
		{
		NativeManager.OnAlertClosed += FeatureLockedAlertOnClose;
		NativeManager.ShowOptionAlert("Feature Locked", "This feature is locked.", "Cancel", "Unlock");
		}

	private void FeatureLockedAlertOnClose(object sender, EventArgs<int> e)
		{
		// The handler unsubscribes itself first, so each alert runs it once and later alerts don't
		// stack extra calls.
		NativeManager.OnAlertClosed -= FeatureLockedAlertOnClose;
		if (e.Data == 1)
			{
			ShowStore();
			}
		}

	public void ShowStore()
		{
		// reset game UI
		controlPanel.ShowGameUI(false);

		// The store manager takes control first; Perform defers the scroll until after this call
		// returns.
		PushGameManager(new StoreGameManager());
		// show store
		Perform(() => storeScreen.ScrollToFeatureProducts());
		}
}
