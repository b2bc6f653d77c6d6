/*
 * Gives control to the store screen. Taking over subscribes to the screen's close event and then
 * shows the screen with the controller's purchase and native managers. When the screen closes,
 * this manager pops itself off the controller, and releasing control unsubscribes.
 */
using System;

/// <summary>
/// Shows the store and hands control back when it is closed.
/// </summary>
public class StoreGameManager : IGameManager
{
    private GameController gameController;

    #region IGameManager implementation

    public void TakeOverControl(GameController gameController)
    {
        this.gameController = gameController;
        gameController.storeScreen.StoreScreenClosed += StoreScreenOnClosed;
        gameController.storeScreen.Show(gameController.IAPManager, gameController.NativeManager);
    }

    void StoreScreenOnClosed(object sender, EventArgs args)
    {
        gameController.PopGameManager();
    }

    public void ReleaseControl()
    {
        gameController.storeScreen.StoreScreenClosed -= StoreScreenOnClosed;
    }

    #endregion
}
