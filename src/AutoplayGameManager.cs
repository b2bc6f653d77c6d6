/*
 * Runs a set number of automatic spins one after another, then hands control back. TakeOverControl
 * subscribes to the stop button and reel events and schedules the first spin. Each reels-stopped
 * event evaluates the result. The next spin then starts either from a timed Perform call or, when
 * win lines are shown, from the flash-finished event. A free-game trigger pushes a free-game
 * manager instead of scheduling a spin. ReleaseControl removes the three subscriptions.
 */
using System;
using UnityEngine;

public class AutoplayGameManager : IGameManager
{
	private GameController gameController;
	private int numberOfGames, numberOfGamePlayed;
	/// <summary>
	/// Set by the stop button, but it only takes effect at the next PlayNextGame call, so the spin
	/// already running still completes.
	/// </summary>
	private bool isStoppingAutoplay;

	public AutoplayGameManager ()
	{
		this.numberOfGames = GameModel.SharedInstance.SelectedNumberOfAutoplays;
		this.numberOfGamePlayed = 0;
	}

	public void TakeOverControl(GameController gameController)
	{
		Debug.Log ("Autoplay");

		this.gameController = gameController;
		gameController.audioManager.SetGameMode (GameMode.Autoplay);

		gameController.controlPanel.StopAutoPlayButtonClicked += StopAutoPlayButtonOnClicked;
		gameController.reels.ReelsStopped += ReelsOnStopped;
		gameController.reels.FinishedFlashAllWinLines += ReelsOnFinishedFlashAllWinLines;

		gameController.controlPanel.ChangeGameStateTo (GameState.AutoSpin);
		gameController.Perform (PlayNextGame, 0.3f);
	}

	private void StopAutoPlayButtonOnClicked (object sender, EventArgs args)
	{
		isStoppingAutoplay = true;
	}

	private void ReelsOnStopped (object sender, EventArgs args)
	{
		CheckGameResult ();
	}

	private void CheckGameResult ()
	{
		Symbol[][] symbolsOnReels = gameController.reels.GetSymbolsOnReels ();

		GameResult gameResult = GameModel.SharedInstance.CheckGameResult (symbolsOnReels, false);

		if (gameResult.FreeGamesTriggered > 0) {
			gameController.reels.ShowFreeGameSymbols (gameResult.FreeGameSymbols);
			// No next spin is scheduled on this path; the pushed manager takes over from here.
			gameController.PushGameManager (new FreeGameManager (gameResult.FreeGamesTriggered));
		} else if (gameResult.ScatterWin > 0 || gameResult.WinLines.Length > 0) {
			gameController.audioManager.PlayWinningEffect (gameResult);
			if (gameResult.ScatterWin > 0) {
				gameController.reels.ShowScatters (gameResult.ScatterSymbols);
			}
			if (gameResult.WinLines.Length > 0) {
				gameController.reels.ShowWinLines (gameResult.WinLines, false);
			} else {
				// A scatter-only win raises no line-flash event to continue the loop, so the next
				// spin is scheduled after 3 seconds.
				gameController.Perform (PlayNextGame, 3f);
			}
		} else {
			gameController.Perform (PlayNextGame, 1f);
		}

		gameController.controlPanel.setBalance (GameModel.SharedInstance.Balance);
		if (gameResult.TotalWin > 0) {
			gameController.controlPanel.setTotalWin (gameResult.TotalWin);
		}

		GameModel.SharedInstance.GoogleAnalytics.LogEvent ("Gameplay", "Spin", "Autoplay", 1);
		GameModel.SharedInstance.GoogleAnalytics.LogEvent ("Coins", "Collect", "Game", (long)gameResult.TotalWin);
	}

	private void ReelsOnFinishedFlashAllWinLines (object sender, EventArgs args)
	{
		PlayNextGame ();
	}

	private void PlayNextGame ()
	{
		// The count goes up before the check, so with 3 autoplays the first three calls spin and
		// the fourth pops this manager.
		this.numberOfGamePlayed++;
		if (isStoppingAutoplay || numberOfGamePlayed > numberOfGames) {
			gameController.PopGameManager ();
		} else {
			gameController.controlPanel.setTotalWin (0);
			gameController.controlPanel.ShowMessage (string.Format ("Autoplay {0} of {1}", numberOfGamePlayed, numberOfGames));
			GameModel.SharedInstance.PlayGame ();
			gameController.reels.StartSpin ();
		}
		gameController.controlPanel.setBalance (GameModel.SharedInstance.Balance);
	}



	public void ReleaseControl()
	{
		gameController.controlPanel.StopAutoPlayButtonClicked -= StopAutoPlayButtonOnClicked;
		gameController.reels.ReelsStopped -= ReelsOnStopped;
		gameController.reels.FinishedFlashAllWinLines -= ReelsOnFinishedFlashAllWinLines;
	}
}
