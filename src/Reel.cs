/*
 * Drives one slot-machine reel column: a ring of symbol sprites that Update moves through a state
 * machine of a short upward bounce, a full spin, slowing down, an overshoot and a settle.
 * StartSpin records where the reel must stop, and StopSpin asks it to stop. Update then jumps
 * firstSymbolIndex near that index, lets two more symbols pass, and raises ReelReadyToStop and
 * then ReelStopped. SpinReelWithSpeed and MoveSymbolDownBy move the sprites every frame, and
 * LayoutSymbols snaps the whole ring back to exact pixel rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Reel : MonoBehaviour {
    /// <summary>
    /// Defaults to Stopped, the first enum value, so StartSpin works before any other call.
    /// </summary>
    ReelState state;

    public int reelIndex;
    /// <summary>
    /// Index into symbols of the top sprite of the ring; IndexesOnReel walks the array from here
    /// with wrap-around.
    /// </summary>
    int firstSymbolIndex;
    Symbol[] symbols;

    public TLUIToolkit gameplayToolkit;
    Vector3 reelsBackgroundPosition = Vector3.zero;

    int stopIndex;

    bool initialized = false;

    /// <summary>
    /// Distance scrolled since the last symbol was recycled; it goes negative while the reel
    /// bounces upward.
    /// </summary>
    float yOffsetTotal;
    float symbolHeight;
    float bouncingHeight;

    bool isRunningTest;
    int stoppingIndexForTest;

    readonly object locker = new object();

    private int predeterminedStoppingIndex = -1;

    public event EventHandler ReelReadyToStop;

    public event EventHandler ReelStopped;

    public bool QuickSpinMode { get; set; }

    /// <summary>
    /// If SetReelsBackgroundPosition has not run yet, that call does the layout once initialized is
    /// true, so the two calls can come in either order.
    /// </summary>
    void Start() {
        initialized = false;
        InitializeSymbols();

        symbolHeight = symbols[0].Sprite.height;
        // A third of a symbol is both the start bounce and the stop overshoot.
        bouncingHeight = symbolHeight / 3.0f;
        firstSymbolIndex = 0;

        if (reelsBackgroundPosition != Vector3.zero) {
            LayoutSymbols();
        }

        initialized = true;
    }

    public void SetReelsBackgroundPosition(Vector3 position) {
        reelsBackgroundPosition = position;

        if (initialized) {
            LayoutSymbols();
        }
    }

    void InitializeSymbols() {
        // Each Symbol in the shared model array is given a new sprite, so calling this again
        // replaces the Sprite on the same objects.
        this.symbols = GameModel.SharedInstance.Symbols[reelIndex];

        for (int i = 0; i < symbols.Length; i++) {
            var currentSprite = gameplayToolkit.SpriteWithName(symbols[i].ImageName, Constants.ZIndex.Symbols);
            symbols[i].Sprite = currentSprite;
        }
    }

    public void ResetSymbols() {
        InitializeSymbols();
        LayoutSymbols();
    }

    void Update() {
        // StartSpin and StopSpin take the same lock, so a state change cannot interleave with a
        // frame step.
        lock (locker) {
            if (state == ReelState.Starting) {
                SpinReelWithSpeed(-3);

                if (yOffsetTotal < -bouncingHeight) {
                    state = ReelState.Spinning;
                }
            } else if (state == ReelState.Spinning) {
                SpinReelWithSpeed(15);
            } else if (state == ReelState.Stopping) {
                // With stopping index 7, stopIndex is 5; two more symbols scroll in, and when
                // first reaches 5, IndexesOnReel yields 5, 6, 7, so 7 sits at the third row. Index
                // 1 on 20 symbols wraps stopIndex to 19.
                firstSymbolIndex = GetReelStoppingIndex();
                LayoutSymbols();

                stopIndex = firstSymbolIndex - 2;
                if (stopIndex < 0) { stopIndex += symbols.Length; }
               
                yOffsetTotal = 0;
                state = ReelState.SlowingDown;
            } else if (state == ReelState.SlowingDown) {
                SpinReelWithSpeed(9);
                if (firstSymbolIndex == stopIndex) { state = ReelState.Inertia; }
            } else if (state == ReelState.Inertia) {
                SpinReelWithSpeed(6);
                if (yOffsetTotal > bouncingHeight) {
                    state = ReelState.ReadyToStop;
                    ReelReadyToStop.Raise(this);
                }
            } else if (state == ReelState.ReadyToStop) {
                // Scrolls back up until the offset crosses zero, then snaps to rows so no fraction
                // is left.
                SpinReelWithSpeed(-3);

                if (yOffsetTotal < 0) {
                    LayoutSymbols();
                    state = ReelState.Stopped;
                    ReelStopped.Raise(this);
                }
            }
        }
    }

    /// <summary>
    /// Speed is in symbol heights per second and is tripled in quick spin; at speed 15 and 60 fps,
    /// each frame moves a quarter symbol. Past one symbol, the previous last element becomes first
    /// and is placed one symbolHeight above the old first sprite.
    /// </summary>
    public void SpinReelWithSpeed(int speed) {
        if (QuickSpinMode) {
            speed = 3 * speed;
        }

        float delta = symbolHeight * Time.deltaTime * speed;
        yOffsetTotal += delta;

        MoveSymbolDownBy(delta);

        if (yOffsetTotal > symbolHeight) {
            int symbolIndex = firstSymbolIndex;

            firstSymbolIndex--;
            if (firstSymbolIndex == -1) { firstSymbolIndex = symbols.Length - 1; }

            float y = symbols[symbolIndex].Sprite.position.y + symbolHeight;
            symbols[firstSymbolIndex].Sprite.SetYPosition(y);

            yOffsetTotal -= symbolHeight;
        }
    }

    public void MoveSymbolDownBy(float offset) {
        // Only the first sprite is offset; each following sprite goes at its predecessor's y minus
        // height, truncated to int, which keeps the column free of gaps.
        bool first = true;
        int pastPosition = 0;
        foreach (int index in IndexesOnReel()) {
            if (first) {
                symbols[index].Sprite.YPositionIncrease(-offset);
                first = false;
            } else {
                symbols[index].Sprite.position = new Vector3(symbols[index].Sprite.position.x,
                                                             pastPosition,
                                                             symbols[index].Sprite.position.z);
            }

            pastPosition = (int)(symbols[index].Sprite.position.y - symbols[index].Sprite.height);
        }
    }

    void LayoutSymbols() {
        var indexes = IndexesOnReel().ToArray();
        int currentY = 0;
        for (int i = 0; i < indexes.Length; i++) {
            int index = indexes[i];

            if (i == 0) {
                currentY = -(int)Math.Round(reelsBackgroundPosition.y + 2 * symbols[index].Sprite.height);
            }

            // On a 960-wide screen, reel 0 sits at x 105 and reel 1 at x 255.
            int x = (int)Math.Round(Screen.width * (0.109375 + 0.15625 * reelIndex));
            symbols[index].Sprite.pixelsFromTopLeft(currentY, x);
            currentY += (int)symbols[index].Sprite.height;
        }
    }

    /// <summary>
    /// Ignored unless Stopped, so repeated calls during a spin keep the first index.
    /// </summary>
    public void StartSpin(int index) {
        lock (locker) {
            if (state == ReelState.Stopped) {
                this.predeterminedStoppingIndex = index;

                yOffsetTotal = 0;
                state = ReelState.Starting;
            }
        }
    }

    public void StopSpin() {
        lock (locker) {
            if (state == ReelState.Spinning) {
                state = ReelState.Stopping;
            }
        }
    }

    /// <summary>
    /// Yields every index once, e.g. 3, 4, 0, 1, 2 for five symbols with first 3.
    /// </summary>
    IEnumerable<int> IndexesOnReel() {
        for (var i = firstSymbolIndex; i < symbols.Length; i++) {
            yield return i;
        }
        for (var i = 0; i < firstSymbolIndex; i++) {
            yield return i;
        }
    }

    /// <summary>
    /// A test index wins once and is then cleared.
    /// </summary>
    int GetReelStoppingIndex() {
        int index = -1;
        if (isRunningTest) {
            isRunningTest = false;
            index = stoppingIndexForTest;
        } else {
            index = predeterminedStoppingIndex;
        }
        return index;
    }

    public TLUISprite SymbolAt(int index) {
        // Position 0 is the third ring entry, as in GetIndex. With 20 symbols, first 19 and index
        // 1, the sum is 22, which wraps once to 2.
        var actualIndex = firstSymbolIndex + index + 2;
        if (actualIndex >= symbols.Length) { actualIndex = actualIndex - symbols.Length; }
        return symbols[actualIndex].Sprite;
    }

    public int GetIndex() {
        var indexes = IndexesOnReel().Skip(2).ToArray();
        return indexes[0];
    }

    public Symbol[] GetSymbolsOnReel() {
        // Takes ring positions 2 to 4 and reverses them, so the entry at position 4 comes first.
        return IndexesOnReel()
            .Skip(2)
            .Take(3)
            .Reverse()
            .Select(i => symbols[i])
            .ToArray();
    }

    public int GetNumberOfSymbolsOnReel() {
        return symbols.Length;
    }

    public void SetStoppingIndexForTest(int index) {
        isRunningTest = true;
        stoppingIndexForTest = index;
    }

    enum ReelState {
        Stopped, Starting, Spinning, Stopping, SlowingDown, Inertia, ReadyToStop
    }
}
