/*
 * Keeps exactly one centered background sprite, swapping between the normal and free game images.
 */
using UnityEngine;

/// <summary>
/// The game's background, swapped for the free games one while they run.
/// </summary>
public class Background : MonoBehaviour {
    public TLUIToolkit backgroundToolkit;

    TLUISprite backgroundSprite;

    void Start() {
        ShowBackground("back_normal.png");
    }

    public void ChangeToFreeGame() {
        ShowBackground("back_free_game.png");
    }

    public void ChangeToNormal() {
        ShowBackground("back_normal.png");
    }

    /// <summary>
    /// Removes the old sprite before adding the new one, so each change leaves one background
    /// sprite rather than piling them up.
    /// </summary>
    void ShowBackground(string imageName) {
        if (backgroundSprite != null) {
            backgroundToolkit.removeElement(backgroundSprite);
        }
        backgroundSprite = backgroundToolkit.SpriteWithName(imageName, Constants.ZIndex.Background);
        backgroundSprite.positionCenter();
    }
}
