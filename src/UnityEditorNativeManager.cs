/*
 * Implements INativeManager in the editor with empty alert methods, so no dialog appears and
 * OnAlertClosed is never raised here.
 */
using UnityEngine;

public class UnityEditorNativeManager : INativeManager
{
    public UnityEditorNativeManager ()
    {
    }

    public event System.EventHandler<EventArgs<int>> OnAlertClosed;

    public void ShowAlert(string title, string message)
    {
    }

    public void ShowOptionAlert(string title, string message, string button1Text, string button2Text)
    {
    }
}
