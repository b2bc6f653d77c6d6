/*
 * Lays out the bottom row of toolkit buttons, each raising one event for whichever manager
 * listens, and keeps the NGUI labels for balance, bet, win and messages. Button visibility follows
 * two switches: the game state set by ChangeGameStateTo and whether the game UI is shown. While
 * idle, Update rotates the model's scrolling messages every few seconds.
 */
using System;
using UnityEngine;

/// <summary>
/// The buttons along the bottom, each raising its event, and the labels for money, bet, messages and
/// free games.
/// </summary>
public class ControlPanel : MonoBehaviour {
    static readonly float MESSAGE_SECONDS = 3f;

    public TLUIToolkit controlPanelToolkit;

    public UILabel balanceLabel;
    public UILabel betPerLineLabel;
    public UILabel linesLabel;
    public UILabel totalBetLabel;
    public UILabel winLabel;
    public UILabel messageLabel;
    public UILabel freeGamesLeftLabel;
    public UILabel freeGamesPlayedLabel;
    public UILabel freeGamesProfitLabel;
    public UIWidget summaryPanel;

    public event EventHandler SpinButtonClicked;
    public event EventHandler LinesButtonClicked;
    public event EventHandler BetButtonClicked;
    public event EventHandler AutoplayButtonClicked;
    public event EventHandler StopAutoPlayButtonClicked;
    public event EventHandler InfoButtonClicked;
    public event EventHandler SettingsButtonClicked;
    public event EventHandler TestButtonClicked;

    GameState gameState;
    bool isShowingGameUI = true;
    TLUIButton[] gameButtons;
    TLUIButton stopAutoplayButton;
    /// <summary>
    /// Starting at the full interval makes the first idle frame show a message at once.
    /// </summary>
    float messageTimer = MESSAGE_SECONDS;
    int messageIndex;

    void Start() {
        // Each button's lambda raises one event, so the listeners decide what a tap means.
        gameButtons = new[] {
            AddButton("btn_info.png", 0.01f, () => InfoButtonClicked.Raise(this)),
            AddButton("btn_settings.png", 0.12f, () => SettingsButtonClicked.Raise(this)),
            AddButton("btn_test.png", 0.23f, () => TestButtonClicked.Raise(this)),
            AddButton("btn_lines.png", 0.36f, () => LinesButtonClicked.Raise(this)),
            AddButton("btn_bet.png", 0.49f, () => BetButtonClicked.Raise(this)),
            AddButton("btn_autoplay.png", 0.62f, () => AutoplayButtonClicked.Raise(this)),
            AddButton("btn_spin.png", 0.84f, () => SpinButtonClicked.Raise(this)),
        };
        // Takes the autoplay button's place while autoplay runs.
        stopAutoplayButton = AddButton("btn_stop_autoplay.png", 0.62f, () => StopAutoPlayButtonClicked.Raise(this));
        ShowButtons();

        // The labels start from the model's balance and bet, with no win.
        setBalance(GameModel.SharedInstance.Balance);
        setBet();
        setTotalWin(0);
    }

    TLUIButton AddButton(string imageName, float left, Action onTouch) {
        var button = controlPanelToolkit.ButtonWithName(imageName, Constants.ZIndex.ControlPanel, true);
        button.positionFromBottomLeft(0.02f, left);
        button.onTouchUp += a => onTouch();
        return button;
    }

    /// <summary>
    /// While idle, the message line shows the scrolling messages in turn.
    /// </summary>
    void Update() {
        if (gameState != GameState.Idle) { return; }

        messageTimer += Time.deltaTime;
        // Once 3 seconds pass, the next message shows and the index wraps, so with four messages
        // it goes 0, 1, 2, 3, 0; ShowMessage resets the timer, so a message shown from elsewhere
        // also holds for 3 seconds.
        if (messageTimer >= MESSAGE_SECONDS) {
            var messages = GameModel.SharedInstance.ScrollingMessages;
            ShowMessage(messages[messageIndex]);
            messageIndex = (messageIndex + 1) % messages.Length;
        }
    }

    /// <summary>
    /// Any state but Idle starts a game, which takes down the last free games summary.
    /// </summary>
    public void ChangeGameStateTo(GameState state) {
        gameState = state;
        if (state != GameState.Idle) {
            summaryPanel.alpha = 0;
        }
        ShowButtons();
    }

    void ShowButtons() {
        foreach (var button in gameButtons) {
            // The seven game buttons show only when idle with the UI shown; the stop button shows
            // only in AutoSpin, so during Spin no button shows.
            button.hidden = !isShowingGameUI || gameState != GameState.Idle;
        }
        stopAutoplayButton.hidden = !isShowingGameUI || gameState != GameState.AutoSpin;
    }

    public void ShowGameUI(bool show) {
        isShowingGameUI = show;
        ShowButtons();
        if (show) {
            ShowLabels();
        } else {
            HideLabels();
        }
    }

    public void HideLabels() {
        SetLabelsVisible(false);
    }

    public void ShowLabels() {
        SetLabelsVisible(true);
    }

    void SetLabelsVisible(bool visible) {
        // The summary panel is hidden and shown along with the labels.
        foreach (var label in new UIWidget[] { balanceLabel, betPerLineLabel, linesLabel, totalBetLabel, winLabel, messageLabel, freeGamesLeftLabel, summaryPanel }) {
            label.SetVisible(visible);
        }
    }

    public void setBalance(decimal balance) {
        // C2 follows the current culture, which Program sets to en-US, so 1234.5 reads $1,234.50.
        balanceLabel.text = balance.ToString("C2");
    }

    public void setTotalWin(decimal win) {
        winLabel.text = win.ToString("C2");
    }

    public void setBet() {
        var gameModel = GameModel.SharedInstance;
        betPerLineLabel.text = gameModel.BetPerLine.ToString("C2");
        linesLabel.text = gameModel.NumberOfLinesBetted.ToString();
        totalBetLabel.text = gameModel.Bet.ToString("C2");
    }

    public void ShowMessage(string message) {
        messageLabel.text = message;
        messageTimer = 0;
    }
}
