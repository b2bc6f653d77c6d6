/*
 * Runs five Reel components as one spin. It picks a random stop index for each reel, starts them
 * all, and after a delay stops reel 0; each ReelStopped then stops the next reel, and the last one
 * raises ReelsStopped. Each ReelReadyToStop plays a stop sound chosen from the symbols landed so
 * far. After a spin, the Show methods animate results, and isPlayingAnimations lets the next
 * StartSpin clear them. The background sprite is swapped between two toolkits for normal and free
 * games.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class Reels : MonoBehaviour {
    public TLUIToolkit backgroundToolkit;
    public TLUIToolkit backgroundFreeGameToolkit;
    public Reel reel0;
    public Reel reel1;
    public Reel reel2;
    public Reel reel3;
    public Reel reel4;
    private int[] predeterminedSymbolIndexes;

    public Lines lines;
    public Animations animations;
    public AudioManager audioManager;

    public event EventHandler ReelsStopped;

    public event EventHandler FinishedFlashAllWinLines;

    Reel[] reels;
    bool isPlayingAnimations;
    bool isSpinning;
    TLUISprite reelsBackground;

    bool _quickSpinMode;

    /// <summary>
    /// The setter walks reels, so it needs the array that Start builds.
    /// </summary>
    public bool QuickSpinMode {
        get { return _quickSpinMode; }
        set {
            _quickSpinMode = value;
            foreach (Reel reel in reels) {
                reel.QuickSpinMode = _quickSpinMode;
            }
        }
    }

    void Start() {
        reelsBackground = backgroundToolkit.SpriteWithName("back_normal_reels.png", Constants.ZIndex.Reels);
        reelsBackground.positionFromTop(0.15f);

        reels = new[] { reel0, reel1, reel2, reel3, reel4 };

        foreach (Reel reel in reels) {
            // Each reel waits for this position before it lays out its symbols.
            reel.SetReelsBackgroundPosition(reelsBackground.position);
            reel.ReelReadyToStop += ReelOnReadyToStop;
            reel.ReelStopped += ReelOnStopped;
        }
        this.QuickSpinMode = MyPlayerPrefs.IsQuickSpinOn;
    }

    /// <summary>
    /// StoppingIndexes needs one entry per reel; these override, for this spin only, the random
    /// indexes that StartSpin still generates.
    /// </summary>
    public void StartSpinForTest(TestCase testCase) {
        var testIndexes = testCase.StoppingIndexes;
        int i = 0;
        foreach (var reel in reels) {
            reel.SetStoppingIndexForTest(testIndexes[i]);
            i++;
        }
        StartSpin();
    }

    public void StartSpin() {
        if (isPlayingAnimations) {
            StopAllAnimations();
        }
        audioManager.PlayReelsStart();
        audioManager.PlayReelsSpinBackground();

        isSpinning = true;
        
        this.predeterminedSymbolIndexes = GetPredeterminedSymbolIndexes();
        
        for (int i = 0; i < reels.Length; i++) {
            reels[i].StartSpin(predeterminedSymbolIndexes[i]);
        }

        // Only reel 0 is stopped by the coroutine; ReelOnStopped stops the rest in order.
        StartCoroutine(SpinForAWhileThenStop());
    }

    IEnumerator SpinForAWhileThenStop() {
        float delayTime = QuickSpinMode ? 0.2f : 1.8f;
        yield return new WaitForSeconds(delayTime);
        reels[0].StopSpin();
    }

    void ReelOnReadyToStop(object sender, EventArgs args) {
        // Cleared as soon as any reel nears its stop, even while later reels still spin.
        isSpinning = false;
        int index = (sender as Reel).reelIndex;
        // Covers reel 0 through the reel now stopping, so the sound can depend on what has landed.
        Symbol[][] symbolsOnReels = GetSymbolsFromReel0ToReelAtIndex(index);
        audioManager.PlayReelStop(symbolsOnReels);
    }

    void ReelOnStopped(object sender, EventArgs args) {
        isSpinning = false;
        int index = (sender as Reel).reelIndex;
        if (index < reels.Length - 1) {
            reels[index + 1].StopSpin();
        } else {
            ReelsStopped.Raise(this);
        }
    }

    public TLUISprite SymbolAt(int reelIndex, int symbolIndex) {
        return reels[reelIndex].SymbolAt(symbolIndex);
    }

    public Symbol[][] GetSymbolsOnReels() {
        return reels
            .Select(r => r.GetSymbolsOnReel())
            .ToArray();
    }

    Symbol[][] GetSymbolsFromReel0ToReelAtIndex(int reelIndex) {
        return reels
            .Take(reelIndex + 1)
            .Select(r => r.GetSymbolsOnReel())
            .ToArray();
    }

    public void ShowWinLines(WinLine[] winLines, bool flashEachLineAfterFlashAll = true) {
        if (isSpinning) { return; }

        isPlayingAnimations = true;

        int[] turnOnLines = winLines.Select(l => l.LineNumber - 1).ToArray();
        lines.FlashLines(turnOnLines);

        Symbol[] allSymbols = winLines.SelectMany(wl => wl.WiningSymbols).Distinct().ToArray();
        foreach (Symbol symbol in allSymbols) {
            if (symbol.IsWild || symbol.IsScatter) {
                animations.AnimateSymbol(symbol.Index, symbol.Sprite);
            } else {
                StartCoroutine(symbol.Sprite.Flash());
            }
        }

        // A handler is added on each call and removed through RemoveLineFlashEventHandlers when it
        // fires; it then either starts the line-by-line loop or ends and raises
        // FinishedFlashAllWinLines.
        lines.FinishedFlashLines += (sender, args) => {
            lines.RemoveLineFlashEventHandlers();

            if (flashEachLineAfterFlashAll) {
                ShowWinLinesOneByOne(winLines);
            } else {
                isPlayingAnimations = false;
                animations.StopAllSymbolAnimations();
                FinishedFlashAllWinLines.Raise(this);
            }
        };
    }

    /// <summary>
    /// Loops without end, one line at a time: with indexes 2, 6, 11, finishing 11 gives position 3,
    /// which wraps to 0. An index not in the list gives -1 + 1 = 0. Only StopAllAnimations ends the
    /// loop by removing the handlers. winLines must not be empty.
    /// </summary>
    void ShowWinLinesOneByOne(WinLine[] winLines) {
        int[] lineIndexes = winLines.Select(l => l.LineNumber - 1).ToArray();

        lines.FinishedFlashLine += (sender, args) => {
            int index = args.LineIndex;
            int nextIndex = Array.IndexOf(lineIndexes, index) + 1;
            if (nextIndex >= lineIndexes.Length) {
                nextIndex = 0;
            }
            ShowWinLine(lineIndexes[nextIndex], winLines[nextIndex].WiningSymbols);
        };

        ShowWinLine(lineIndexes[0], winLines[0].WiningSymbols);
    }

    void ShowWinLine(int lineIndex, Symbol[] symbols) {
        lines.FlashLine(lineIndex);
        foreach (Symbol symbol in symbols) {
            StartCoroutine(symbol.Sprite.Flash());
        }
    }

    void StopAllAnimations() {
        if (isPlayingAnimations) {
            isPlayingAnimations = false;

            lines.RemoveLineFlashEventHandlers();
            lines.StopAllAnimations();
            animations.StopAllSymbolAnimations();
        }
    }

    public void ShowScatters(Symbol[] scatters) {
        if (scatters.Length > 0) {
            isPlayingAnimations = true;
            foreach (var scatter in scatters) {
                animations.AnimateSymbol(scatter.Index, scatter.Sprite);
            }
        }
    }

    public void ShowFreeGameSymbols(Symbol[] symbols) {
        if (symbols.Length > 0) {
            isPlayingAnimations = true;
            foreach (var symbol in symbols) {
                animations.AnimateSymbol(symbol.Index, symbol.Sprite);
            }
        }
    }

    /// <summary>
    /// Each swap removes the current sprite from one toolkit, so the calls must alternate, starting
    /// from normal. The reels keep their earlier layout.
    /// </summary>
    public void ChangeToFreeGameBackground() {
        backgroundToolkit.removeElement(reelsBackground);
        reelsBackground = backgroundFreeGameToolkit.SpriteWithName("back_free_game_reels.png", Constants.ZIndex.Reels);
        reelsBackground.positionFromTop(0.15f);
    }

    public void ChangeToNormalBackground() {
        backgroundFreeGameToolkit.removeElement(reelsBackground);
        reelsBackground = backgroundToolkit.SpriteWithName("back_normal_reels.png", Constants.ZIndex.Reels);
        reelsBackground.positionFromTop(0.15f);
    }

    public void ResetReels() {
        foreach (var reel in reels) {
            reel.ResetSymbols();
        }
    }

    public int[] GetPredeterminedSymbolIndexes() {
        this.predeterminedSymbolIndexes = new int[reels.Length];
        for (int i = 0; i < reels.Length; i++) {
            // The int overload of Random.Range excludes the maximum, so each result is a valid
            // index into that reel's symbols.
            predeterminedSymbolIndexes[i] = UnityEngine.Random.Range(0, reels[i].GetNumberOfSymbolsOnReel());
        }
        return this.predeterminedSymbolIndexes;
    }
}
