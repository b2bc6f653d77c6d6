using System.Linq;
using UnityEngine;

/// <summary>
/// Plays the game's sounds: effects one at a time over a looping background. With audio off, it plays
/// nothing.
/// </summary>
public class AudioManager : MonoBehaviour {
    /// <summary>
    /// A win of this many times the bet or more is a big win.
    /// </summary>
    static readonly float BIG_WIN_RATIO = 10f;

    public AudioClip reelsStartClip;
    public AudioClip reelsSpinClip;
    public AudioClip reelStopClip;
    public AudioClip scatterStopClip;
    public AudioClip winClip;
    public AudioClip bigWinClip;
    public AudioClip wildWinClip;
    public AudioClip specialTriggerClip;
    public AudioClip specialTriggerBackgroundClip;
    public AudioClip featureSummaryClip;
    public AudioClip infoBackgroundClip;

    AudioSource effects;
    AudioSource background;
    GameMode gameMode;

    void Start() {
        effects = gameObject.AddComponent<AudioSource>();
        background = gameObject.AddComponent<AudioSource>();
        background.loop = true;
    }

    public bool IsAudioEnabled {
        get { return MyPlayerPrefs.IsAudioOn; }
        set {
            MyPlayerPrefs.IsAudioOn = value;
            if (!value) {
                StopBackground();
            }
        }
    }

    public void SetGameMode(GameMode gameMode) {
        this.gameMode = gameMode;
    }

    public void PlayReelsStart() {
        PlayEffect(reelsStartClip);
    }

    /// <summary>
    /// In free games, their own background music goes on while the reels spin.
    /// </summary>
    public void PlayReelsSpinBackground() {
        if (gameMode != GameMode.FreeGame) {
            PlayBackground(reelsSpinClip);
        }
    }

    /// <summary>
    /// Gets the reels stopped so far; the last of them has just stopped.
    /// </summary>
    public void PlayReelStop(Symbol[][] stoppedReels) {
        var stoppedReel = stoppedReels[stoppedReels.Length - 1];
        PlayEffect(stoppedReel.Any(s => s.IsScatter) ? scatterStopClip : reelStopClip);
        if (stoppedReels.Length == GameModel.SharedInstance.Symbols.Length && gameMode != GameMode.FreeGame) {
            StopBackground();
        }
    }

    public void PlayWinningEffect(GameResult gameResult) {
        if (gameResult.HasWildSymbol) {
            PlayEffect(wildWinClip);
        } else {
            PlayEffect(gameResult.WinBetRatio >= BIG_WIN_RATIO ? bigWinClip : winClip);
        }
    }

    public void PlaySpecialTriggerEffect() {
        PlayEffect(specialTriggerClip);
    }

    public void PlaySpecialTriggerBackground() {
        PlayBackground(specialTriggerBackgroundClip);
    }

    public void PlayFeatureSummary() {
        PlayEffect(featureSummaryClip);
    }

    public void PlayInfoBackground() {
        PlayBackground(infoBackgroundClip);
    }

    public void StopBackground() {
        background.Stop();
    }

    void PlayEffect(AudioClip clip) {
        if (IsAudioEnabled) {
            effects.PlayOneShot(clip);
        }
    }

    void PlayBackground(AudioClip clip) {
        if (IsAudioEnabled) {
            background.clip = clip;
            background.Play();
        }
    }
}
