using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Animations over the symbols of wins and scatters, and the expanded reels of free games.
/// </summary>
public class Animations : MonoBehaviour {
    public TLUIToolkit animationsToolkit;

    readonly IList<TLUISprite> symbolAnimations = new List<TLUISprite>();
    readonly IList<TLUISprite> expandedReels = new List<TLUISprite>();

    /// <summary>
    /// Plays the animation of the symbol with that index over the symbol's sprite until stopped.
    /// </summary>
    public void AnimateSymbol(int symbolIndex, TLUISprite symbolSprite) {
        var animation = animationsToolkit.SpriteWithName(string.Format("symbol_animation_{0}.png", symbolIndex), Constants.ZIndex.Animations);
        animation.position = symbolSprite.position;
        symbolAnimations.Add(animation);
        StartCoroutine(Animate(animation));
    }

    IEnumerator Animate(TLUISprite animation) {
        while (true) {
            yield return animation.Flash();
        }
    }

    public void StopAllSymbolAnimations() {
        StopAllCoroutines();
        RemoveAll(symbolAnimations);
    }

    /// <summary>
    /// A change of mode ends what the old mode was showing.
    /// </summary>
    public void ChangeGameModeTo(GameMode gameMode) {
        StopAllSymbolAnimations();
        HideAllExpandedReels();
    }

    public void ShowExpandedReelAtIndex(int reelIndex) {
        var expandedReel = animationsToolkit.SpriteWithName("expanded_reel.png", Constants.ZIndex.Animations);
        // The same column as the reel's symbols, over the three rows.
        int x = (int)System.Math.Round(Screen.width * (0.109375 + 0.15625 * reelIndex));
        expandedReel.position = new Vector3(x, -Screen.height * 0.15f, Constants.ZIndex.Animations);
        expandedReels.Add(expandedReel);
    }

    public void HideAllExpandedReels() {
        RemoveAll(expandedReels);
    }

    void RemoveAll(IList<TLUISprite> sprites) {
        foreach (var sprite in sprites) {
            animationsToolkit.removeElement(sprite);
        }
        sprites.Clear();
    }
}
