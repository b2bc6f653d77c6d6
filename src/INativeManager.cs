using System;

/// <summary>
/// Native alerts. OnAlertClosed carries the index of the button that closed the alert.
/// </summary>
public interface INativeManager
{
    event EventHandler<EventArgs<int>> OnAlertClosed;

    void ShowAlert(string title, string message);

    void ShowOptionAlert(string title, string message, string button1Text, string button2Text);
}
