/*
 * Handles the normal game while it has control from the controller. TakeOverControl subscribes to
 * the control panel, reels, popup and settings events, and ReleaseControl removes the same
 * handlers. A spin takes the bet through the model and starts the reels. When the reels stop, the
 * result decides between pushing a free game manager and showing wins and going back to idle. When
 * a picker closes, its result is read according to the picker last shown.
 */
using System;
using UnityEngine;

/// <summary>
/// The game between features: spins on the player's touch, opens the pickers, info and settings, and
/// hands control to the autoplay and free game managers.
/// </summary>
public class NormalGameManager : IGameManager
{
    private GameController gameController;
    /// <summary>
    /// Set by ShowPicker so PopupOnClosed knows which kind of value was chosen.
    /// </summary>
    private PickerType shownPicker;

    #region IGameManager implementation

    /// <summary>
    /// Every handler added here is removed in ReleaseControl, since other managers are pushed over
    /// this one.
    /// </summary>
    public void TakeOverControl(GameController gameController)
    {
        this.gameController = gameController;
        gameController.audioManager.SetGameMode(GameMode.Normal);
        // Setting Idle shows the game buttons again whenever this manager takes control.
        gameController.controlPanel.ChangeGameStateTo(GameState.Idle);

        var controlPanel = gameController.controlPanel;
        controlPanel.SpinButtonClicked += SpinButtonOnClicked;
        controlPanel.LinesButtonClicked += LinesButtonOnClicked;
        controlPanel.BetButtonClicked += BetButtonOnClicked;
        controlPanel.AutoplayButtonClicked += AutoplayButtonOnClicked;
        controlPanel.TestButtonClicked += TestButtonOnClicked;
        controlPanel.InfoButtonClicked += InfoButtonOnClicked;
        controlPanel.SettingsButtonClicked += SettingsButtonOnClicked;
        gameController.reels.ReelsStopped += ReelsOnStopped;
        gameController.popup.PopupClosed += PopupOnClosed;
        gameController.settingsScreen.SettingsScreenClosed += SettingsScreenOnClosed;
    }

    public void ReleaseControl()
    {
        var controlPanel = gameController.controlPanel;
        // Each removal must match a subscription in TakeOverControl; a handler left attached would
        // still answer while another manager has control.
        controlPanel.SpinButtonClicked -= SpinButtonOnClicked;
        controlPanel.LinesButtonClicked -= LinesButtonOnClicked;
        controlPanel.BetButtonClicked -= BetButtonOnClicked;
        controlPanel.AutoplayButtonClicked -= AutoplayButtonOnClicked;
        controlPanel.TestButtonClicked -= TestButtonOnClicked;
        controlPanel.InfoButtonClicked -= InfoButtonOnClicked;
        controlPanel.SettingsButtonClicked -= SettingsButtonOnClicked;
        gameController.reels.ReelsStopped -= ReelsOnStopped;
        gameController.popup.PopupClosed -= PopupOnClosed;
        gameController.settingsScreen.SettingsScreenClosed -= SettingsScreenOnClosed;
    }

    #endregion

    private void SpinButtonOnClicked(object sender, EventArgs args)
    {
        Spin(() => gameController.reels.StartSpin());
    }

    public void RunTestCase()
    {
        Spin(() => gameController.reels.StartSpinForTest(GameModel.SharedInstance.SelectedTestCase));
    }

    /// <summary>
    /// Takes the bet and starts the reels; with a balance under the bet it takes nothing and shows
    /// the invalid funds dialog. The spin button stays hidden until the reels stop.
    /// </summary>
    private void Spin(Action startReels)
    {
        var gameModel = GameModel.SharedInstance;
        // With a balance of 5 and a bet of 10, nothing is taken and no state changes; with a
        // balance of 20, PlayGame runs and the panel shows the new balance and a zero win.
        if (gameModel.Balance < gameModel.Bet)
        {
            gameController.invalidFundsDialog.Show();
            return;
        }

        gameModel.PlayGame();
        // Spin hides every button, so no second spin can start before ReelsStopped.
        gameController.controlPanel.ChangeGameStateTo(GameState.Spin);
        gameController.controlPanel.setBalance(gameModel.Balance);
        gameController.controlPanel.setTotalWin(0);
        startReels();
    }

    private void ReelsOnStopped(object sender, EventArgs args)
    {
        var gameResult = GameModel.SharedInstance.CheckGameResult(gameController.reels.GetSymbolsOnReels());

        // A free game trigger leaves the panel in Spin and hands over to a FreeGameManager for
        // that many games; only the other branch returns to Idle.
        if (gameResult.FreeGamesTriggered > 0)
        {
            gameController.reels.ShowFreeGameSymbols(gameResult.FreeGameSymbols);
            gameController.PushGameManager(new FreeGameManager(gameResult.FreeGamesTriggered));
        }
        else
        {
            // Win lines flash together, then one by one until the next spin.
            if (gameResult.WinLines.Length > 0)
            {
                gameController.reels.ShowWinLines(gameResult.WinLines);
            }
            if (gameResult.ScatterWin > 0)
            {
                gameController.reels.ShowScatters(gameResult.ScatterSymbols);
            }
            if (gameResult.TotalWin > 0)
            {
                gameController.audioManager.PlayWinningEffect(gameResult);
            }
            gameController.controlPanel.ChangeGameStateTo(GameState.Idle);
        }

        // Runs in both branches after CheckGameResult, so the balance shown is the model's balance
        // after the result is checked.
        gameController.controlPanel.setBalance(GameModel.SharedInstance.Balance);
        gameController.controlPanel.setTotalWin(gameResult.TotalWin);

        GameModel.SharedInstance.GoogleAnalytics.LogEvent("Gameplay", "Spin", "Normal", 1);
        // The cast truncates the decimal win, so 12.75 coins is logged as 12.
        GameModel.SharedInstance.GoogleAnalytics.LogEvent("Coins", "Collect", "Game", (long)gameResult.TotalWin);
    }

    private void LinesButtonOnClicked(object sender, EventArgs args)
    {
        ShowPicker(PickerType.Lines);
    }

    private void BetButtonOnClicked(object sender, EventArgs args)
    {
        ShowPicker(PickerType.Bets);
    }

    private void AutoplayButtonOnClicked(object sender, EventArgs args)
    {
        ShowPicker(PickerType.Autoplay);
    }

    private void TestButtonOnClicked(object sender, EventArgs args)
    {
        ShowPicker(PickerType.Test);
    }

    private void ShowPicker(PickerType pickerType)
    {
        shownPicker = pickerType;
        gameController.popup.Show(pickerType);
    }

    private void PopupOnClosed(object sender, EventArgs args)
    {
        var popup = gameController.popup;
        // A locked feature shows an alert and applies nothing; a close without a selection does
        // nothing.
        if (popup.FeatureLocked)
        {
            gameController.ShowFeatureLockedAlert();
        }
        else if (popup.HasSelectedValue)
        {
            if (shownPicker == PickerType.Autoplay)
            {
                gameController.PushGameManager(new AutoplayGameManager());
            }
            else if (shownPicker == PickerType.Test)
            {
                gameController.RunTestCase();
            }
            else
            {
                // The lines and bet pickers only need the panel's bet labels refreshed from the
                // model.
                gameController.controlPanel.setBet();
            }
        }
    }

    private void InfoButtonOnClicked(object sender, EventArgs args)
    {
        gameController.PushGameManager(new InfoGameManager());
    }

    private void SettingsButtonOnClicked(object sender, EventArgs args)
    {
        gameController.settingsScreen.Show(gameController.NativeManager);
    }

    private void SettingsScreenOnClosed(object sender, EventArgs<bool> args)
    {
        // True asks for the store once the settings screen closes.
        if (args.Data)
        {
            gameController.ShowStore();
        }
    }
}
