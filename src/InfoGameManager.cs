/*
 * Game manager that shows the info screen and hides control-panel labels while it holds control;
 * when the screen raises InfoScreenClosed it pops itself off the controller. ReleaseControl
 * unsubscribes before restoring the labels, so the handler cannot fire again.
 */
using UnityEngine;
using System;

public class InfoGameManager : IGameManager
{
    private GameController gameController;


    public InfoGameManager()
    {
    }

    #region IGameManager implementation

    public void TakeOverControl(GameController gameController)
    {
        this.gameController = gameController;
        this.gameController.controlPanel.HideLabels();
        this.gameController.infoScreen.Show();
        this.gameController.infoScreen.InfoScreenClosed += InfoScreenOnClosed;
        gameController.audioManager.PlayInfoBackground();
    }

    void InfoScreenOnClosed (object sender, EventArgs args)
    {
        gameController.PopGameManager();
    }

    public void ReleaseControl()
    {
        gameController.infoScreen.InfoScreenClosed -= InfoScreenOnClosed;
        gameController.audioManager.StopBackground();
        gameController.controlPanel.ShowLabels();
    }

    #endregion
}
