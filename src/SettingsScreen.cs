/*
 * Builds a modal settings popup from toolkit sprites in Show and tears it down in CloseWithOption.
 * The sound toggle writes straight to AudioManager. When unlocked, the quick spin switch saves the
 * preference and raises OnQuickSpinSettingChanged; when locked, it shows a native alert whose
 * result can close the screen with openStore set. OnGUI draws text labels in screen rectangles
 * that also anchor the button positions, so Initialize must run before the buttons are placed.
 */
using System;
using UnityEngine;

public class SettingsScreen : MonoBehaviour {
    public TLUIToolkit settingsToolkit;

    public FontManager fontManager;
    public AudioManager audioManager;

    public GUIStyle textStyle;
    
    bool isShowing;
    INativeManager _nativeManager;

    TLUISprite backgroundSprite;
    TLUISprite backButton;
    TLUISprite settingsPanel;

    TLUISprite audioButton;
    TLUISprite quickSpinButton;

    /// <summary>
    /// A rect at 0,0 marks that Initialize has not run yet.
    /// </summary>
    Rect soundLabelRect = new Rect(0, 0, 0, 0);
    Rect quickSpinLabelRect = new Rect(0, 0, 0, 0);

    public event EventHandler<EventArgs<bool>> SettingsScreenClosed;

    public event EventHandler<EventArgs<bool>> OnQuickSpinSettingChanged;

    private void Initialize() {
        float xSound = Screen.width * 0.25f;
        float ySound = Screen.height * 0.4f;
        float height = Screen.height * 0.1f;
        float width = Screen.width * 0.25f;
        soundLabelRect = new Rect(xSound, ySound, width, height);

        float xQuickSpin = Screen.width * 0.16f;
        float yQuickSpin = Screen.height * 0.58f;
        float widthQuickSpin = width * 1.5f;
        quickSpinLabelRect = new Rect(xQuickSpin, yQuickSpin, widthQuickSpin, height);
    }

    public void Show(INativeManager nativeManager) {
        GameModel.SharedInstance.GoogleAnalytics.LogScreen("Settings");
        _nativeManager = nativeManager;

        if (soundLabelRect.x == 0 && soundLabelRect.y == 0) {
            Initialize();
        }

        backgroundSprite = settingsToolkit.SpriteWithName("back_info.png", Constants.ZIndex.Popup);
        backgroundSprite.positionCenter();

        settingsPanel = settingsToolkit.SpriteWithName("settings_panel.png", Constants.ZIndex.Popup);
        settingsPanel.scale = new Vector3(settingsPanel.scale.x*1.1f, settingsPanel.scale.y*1.1f, settingsPanel.scale.z);
        settingsPanel.SetAlpha(0.5f);
        settingsPanel.positionFromBottom(0.12f);

        var btnAudio = settingsToolkit.StateButtonWithNames(
            Constants.ZIndex.Popup, true, "btn_audio.png", "btn_mute.png");
        // Scales against a 960 by 640 reference, using the larger ratio: at 1136 by 640, xs is
        // about 1.18 and ys is 1, so the button grows by 1.18.
        float xs = Screen.width/960.0f;
        float ys = Screen.height/640.0f;
        float s = Math.Max(xs, ys);
        btnAudio.scale = new Vector3(s, s, 1.0f);
        // GUI rects measure y down from the top, so y is negated for the sprite; the button sits
        // just right of the sound label.
        btnAudio.position = new Vector3(soundLabelRect.x + soundLabelRect.width, -soundLabelRect.y, Constants.ZIndex.Popup);
        // State 1 means sound on.
        btnAudio.state = audioManager.IsAudioEnabled ? 1 : 0;
        btnAudio.onStateChange += (b, i) => {
            audioManager.IsAudioEnabled = btnAudio.state == 1;
        };
        audioButton = btnAudio;

        if (MyPlayerPrefs.IsQuickSpinUnlocked) {
            var button = settingsToolkit.StateButtonWithNames(
                Constants.ZIndex.Popup, false, "switch_off.png", "switch_on.png");
            // Placed at 80 percent of the label width.
            button.position = new Vector3(quickSpinLabelRect.x + 0.8f * quickSpinLabelRect.width, -quickSpinLabelRect.y, Constants.ZIndex.Popup);
            button.state = MyPlayerPrefs.IsQuickSpinOn ? 1 : 0;
            button.onStateChange += (b, i) => {
                var isOn = button.state == 1;
                MyPlayerPrefs.IsQuickSpinOn = isOn;
                this.OnQuickSpinSettingChanged.Raise(this, new EventArgs<bool>(isOn));
            };
            quickSpinButton = button;
        } else {
            var button = settingsToolkit.ButtonWithName("switch_locked.png", Constants.ZIndex.Popup);
            button.position = new Vector3(quickSpinLabelRect.x + 0.8f * quickSpinLabelRect.width,
                                          -quickSpinLabelRect.y,
                                          Constants.ZIndex.Popup);
            // The alert handler is added on each tap and removes itself when the alert closes, so
            // it runs once per alert.
            button.onTouchUp += a => {
                _nativeManager.OnAlertClosed += FeatureLockedAlertOnClose;
                _nativeManager.ShowOptionAlert("Feature Locked", "This feature is locked.", "Cancel", "Unlock");
            };
            quickSpinButton = button;
        }

        var backButton = settingsToolkit.ButtonWithName("btn_back.png", Constants.ZIndex.Popup, true);
        backButton.positionFromTopLeft(0.02f, 0.016f);
        backButton.onTouchUp += (a) => CloseWithOption(false);
        this.backButton = backButton;

        textStyle = fontManager.StyleForSettingsScreen();

        isShowing = true;
    }

    void FeatureLockedAlertOnClose(object sender, EventArgs<int> e) {
        _nativeManager.OnAlertClosed -= FeatureLockedAlertOnClose;
        // A result of 1 closes the screen with openStore true; any other result leaves the screen
        // open.
        if (e.Data == 1) {
            CloseWithOption(true);
        }
    }

    /// <summary>
    /// Destroys every sprite made in Show, so Show must have run first; listeners receive openStore
    /// to decide what to do next.
    /// </summary>
    void CloseWithOption(bool openStore) {
        isShowing = false;
        
        backgroundSprite.destroy();
        backButton.destroy();
        settingsPanel.destroy();
        audioButton.destroy();
        quickSpinButton.destroy();

        if (SettingsScreenClosed != null) {
            SettingsScreenClosed(this, new EventArgs<bool>(openStore));
        }
    }

    /// <summary>
    /// Immediate-mode labels are drawn each GUI pass, but only while the screen is showing.
    /// </summary>
    void OnGUI() {
        if (isShowing) {
            GUI.Label(soundLabelRect, "Sound:", textStyle);
            GUI.Label(quickSpinLabelRect, "Quick Spin:", textStyle);
        }
    }
}
