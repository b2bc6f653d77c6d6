/*
 * Runs a free-games feature as a game manager pushed onto GameController. TakeOverControl switches
 * audio and visuals to free-game mode and subscribes to reel events, then StartPlayingFreeGames
 * records the balance and starts the first spin. Each spin runs through PlayNextGame, which counts
 * it and starts the reels, then ReelsOnStopped, where CheckGameResult scores the reels and chooses
 * how the next PlayNextGame is reached. A retrigger adds games to the count while the feature
 * runs. When the count is used up, PlayNextGame shows a profit summary and pops the manager, and
 * ReleaseControl restores normal mode and unsubscribes.
 */
using UnityEngine;
using System;

public class FreeGameManager : IGameManager
{
    private GameController gameController;
    /// <summary>
    /// Total spins in the feature; grows when a spin retriggers free games.
    /// </summary>
    private int numberOfGames;
    /// <summary>
    /// Incremented on every PlayNextGame call, so it reaches numberOfGames + 1 on the call that
    /// ends the feature.
    /// </summary>
    private int numberOfGamePlayed;
    /// <summary>
    /// Balance taken before the first free spin; the summary profit is the current balance minus
    /// this.
    /// </summary>
    private decimal oldBalance;
    private ExpandedReelGenerator expandedReelGenerator;
    /// <summary>
    /// Reel indexes drawn as all-wild for the current spin, set in PlayNextGame and read in
    /// CheckGameResult.
    /// </summary>
    private int[] expandedReelIndexes;

    public FreeGameManager(int numberOfGames)
    {
        GameModel.SharedInstance.GoogleAnalytics.LogEvent("Gameplay", "Freegame", "Won", numberOfGames);
        this.numberOfGames = numberOfGames;
        numberOfGamePlayed = 0;
        expandedReelGenerator = new ExpandedReelGenerator();
    }

    #region IGameManager implementation

    public void TakeOverControl(GameController gameController)
    {
        this.gameController = gameController;
        gameController.audioManager.SetGameMode(GameMode.FreeGame);
        gameController.audioManager.PlaySpecialTriggerEffect();
        gameController.background.ChangeToFreeGame();
        gameController.reels.ChangeToFreeGameBackground();
        // These handlers drive the whole spin loop; ReleaseControl removes them, otherwise they
        // would keep firing after another manager takes control.
        gameController.reels.ReelsStopped += ReelsOnStopped;
        gameController.reels.FinishedFlashAllWinLines += ReelsOnFinishedFlashAllWinLines;
        gameController.Perform(StartPlayingFreeGames, 3.0f);
    }

    private void StartPlayingFreeGames()
    {
        oldBalance = GameModel.SharedInstance.Balance;
        gameController.animations.ChangeGameModeTo(GameMode.FreeGame);

        if (GameModel.SharedInstance.UseDifferentMathsInFreeGames)
        {
            GameModel.SharedInstance.ChangeGameMath(GameMode.FreeGame);
            gameController.reels.ResetReels();
        }
        gameController.controlPanel.ChangeGameStateTo(GameState.Spin);
        gameController.audioManager.PlaySpecialTriggerBackground();
        PlayNextGame();
    }

    private void ReelsOnStopped(object sender, EventArgs args)
    {
        CheckGameResult();   
    }

    private void CheckGameResult()
    {
        var symbols = gameController.reels.GetSymbolsOnReels();
        // Each expanded reel has its whole visible column replaced with three wilds before
        // scoring, so the model pays wilds there whatever actually stopped.
        foreach (var expandedReelIndex in expandedReelIndexes)
        {
            symbols[expandedReelIndex] = new[] { Symbol.Wild, Symbol.Wild, Symbol.Wild };
        }
        // Passing true makes the model multiply the win and add it to Win instead of replacing it.
        var result = GameModel.SharedInstance.CheckGameResult(symbols, true);
        gameController.controlPanel.winLabel.text = result.TotalWin.ToString("C2");

        // A retrigger takes precedence: win lines and scatters from the same spin are not shown,
        // though their amount is already in TotalWin and the balance.
        if (result.FreeGamesTriggered > 0)
        {
            // Show free games symbols
            gameController.reels.ShowFreeGameSymbols(result.FreeGameSymbols);
            // Increase the number of free games
            this.numberOfGames += result.FreeGamesTriggered;
            gameController.Perform(PlayNextGame, 3.0f);
        }
        else if (result.ScatterWin > 0 || result.WinLines.Length > 0)
        {
            if (result.ScatterWin > 0)
            {
                gameController.reels.ShowScatters(result.ScatterSymbols);
            }
            
            if (result.WinLines.Length > 0)
            {
                // No next game is scheduled here; the FinishedFlashAllWinLines handler calls
                // PlayNextGame once the lines finish flashing.
                gameController.reels.ShowWinLines(result.WinLines, false);
            }
            else
            {
                // A scatter win with no lines raises no flashing event, so the next game is handed
                // to Perform directly.
                gameController.Perform(PlayNextGame, 3.0f);
            }
        }
        else
        {
            gameController.Perform(PlayNextGame, 1.0f);
        }

        gameController.controlPanel.setBalance(GameModel.SharedInstance.Balance);
        gameController.controlPanel.setTotalWin(result.TotalWin);
        GameModel.SharedInstance.GoogleAnalytics.LogEvent("Gameplay", "Spin", "Freegame", 1);
    }

    void ReelsOnFinishedFlashAllWinLines(object sender, EventArgs e)
    {
        PlayNextGame();
    }

    private void PlayNextGame()
    {
        gameController.controlPanel.setBalance(GameModel.SharedInstance.Balance);
        numberOfGamePlayed++;
        // With numberOfGames 10: the first call gives played 1 and left 9 and shows Free Games
        // Left: 10, counting the spin about to start; played 10 gives left 0 and the last spin;
        // played 11 gives -1, showing the summary and popping the manager below.
        var freeGamesLeft = numberOfGames - numberOfGamePlayed;
        if (freeGamesLeft >= 0)
        { 
            gameController.controlPanel.freeGamesLeftLabel.alpha = 1;
            if (freeGamesLeft == 0)
            {
                gameController.controlPanel.freeGamesLeftLabel.text = "Last Free Game!";
            }
            else
            {
                gameController.controlPanel.freeGamesLeftLabel.text = string.Format("Free Games Left: {0}", freeGamesLeft + 1);
            }
        } else {
            var profit = GameModel.SharedInstance.Balance - oldBalance;
            // The cast to long drops the fraction, so a profit of 12.75 is logged as 12.
            GameModel.SharedInstance.GoogleAnalytics.LogEvent("Coins", "Collect", "Freegames", (long)profit);
            gameController.controlPanel.freeGamesLeftLabel.alpha = 0;
            // Show the summary panel
            gameController.controlPanel.freeGamesPlayedLabel.text = numberOfGames.ToString();
            gameController.controlPanel.freeGamesProfitLabel.text = profit.ToString("C2");
            gameController.controlPanel.summaryPanel.alpha = 1;
            gameController.audioManager.PlayFeatureSummary();
        }

        // Same condition as freeGamesLeft below zero; the summary panel set above stays visible
        // after the pop.
        if (numberOfGamePlayed > numberOfGames)
        {
            gameController.PopGameManager();
        }
        else
        {
            gameController.controlPanel.ShowMessage(string.Format("Free Games {0} of {1}", numberOfGamePlayed, numberOfGames));
            if (GameModel.SharedInstance.HasExpandingReelsInFreeGames)
            {
                expandedReelIndexes = expandedReelGenerator.NextExpandedReels();
            }
            else
            {
                expandedReelIndexes = new int[0];
            }
            // Clears the previous spin's expanded reels and total win first; the new expanded
            // reels are shown only after StartSpin.
            gameController.animations.HideAllExpandedReels();
            gameController.controlPanel.setTotalWin(0);
            gameController.reels.StartSpin();
            foreach (var expandedReelIndex in expandedReelIndexes)
            {
                gameController.animations.ShowExpandedReelAtIndex(expandedReelIndex);
            }
        }
    }

    /// <summary>
    /// Undoes TakeOverControl and unsubscribes the reel handlers so later normal spins are not
    /// scored as free games.
    /// </summary>
    public void ReleaseControl()
    {
        gameController.audioManager.StopBackground();
        gameController.background.ChangeToNormal();
        gameController.reels.ChangeToNormalBackground();
        gameController.animations.ChangeGameModeTo(GameMode.Normal);
        if (GameModel.SharedInstance.UseDifferentMathsInFreeGames)
        {
            GameModel.SharedInstance.ChangeGameMath(GameMode.Normal);
            gameController.reels.ResetReels();
        }
        gameController.reels.ReelsStopped -= ReelsOnStopped;
        gameController.reels.FinishedFlashAllWinLines -= ReelsOnFinishedFlashAllWinLines;
    }

    #endregion
}
