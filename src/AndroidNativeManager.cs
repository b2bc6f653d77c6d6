/*
 * Implements INativeManager on Android by opening a one-button message or a two-button dialog.
 * When the user closes either one, the shared OnAlertClosed event fires with the index of the
 * pressed button.
 */
using UnityEngine;

public class AndroidNativeManager : INativeManager
{
    public AndroidNativeManager()
    {
    }

    public event System.EventHandler<EventArgs<int>> OnAlertClosed;

    public void ShowAlert(string title, string message)
    {
        AndroidMessage alert = AndroidMessage.Create (title, message, "OK");
        alert.OnComplete = delegate ()
        {
            if (OnAlertClosed != null)
            {
                // The single-button alert always reports index 0.
                OnAlertClosed (this, new EventArgs<int> (0));
            }
        };
    }

    public void ShowOptionAlert(string title, string message, string button1Text, string button2Text)
    {
        AndroidDialog alert = AndroidDialog.Create (title, message, button1Text, button2Text);
        alert.OnComplete = delegate (AndroidDialogResult result)
        {
            if (OnAlertClosed != null)
            {
                // YES maps to index 0, the first button. Any other result maps to 1.
                int button = (result == AndroidDialogResult.YES) ? 0 : 1;
                OnAlertClosed (this, new EventArgs<int> (button));
            }
        };
    }
}
