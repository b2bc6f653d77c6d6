// Stand-in for the Android native dialogs plug-in: AndroidMessage and AndroidDialog stay open on the
// host's screen print until one of their buttons is tapped, which calls OnComplete.
using System;
using System.Collections.Generic;

public enum AndroidDialogResult { YES, NO, CLOSED }

public abstract class AndroidPopUp
{
	/// <summary>The pop-ups on the screen, oldest first.</summary>
	public static readonly List<AndroidPopUp> Open = new List<AndroidPopUp>();

	protected AndroidPopUp(string title, string message, params string[] buttons)
	{
		Title = title;
		Message = message;
		Buttons = buttons;
		Open.Add(this);
	}

	public string Title { get; private set; }
	public string Message { get; private set; }
	public string[] Buttons { get; private set; }

	public void Tap(int button)
	{
		Open.Remove(this);
		Complete(button);
	}

	protected abstract void Complete(int button);
}

public class AndroidMessage : AndroidPopUp
{
	private AndroidMessage(string title, string message, string ok) : base(title, message, ok) { }

	public Action OnComplete { get; set; }

	public static AndroidMessage Create(string title, string message, string ok) { return new AndroidMessage(title, message, ok); }

	protected override void Complete(int button) { if (OnComplete != null) OnComplete(); }
}

public class AndroidDialog : AndroidPopUp
{
	private AndroidDialog(string title, string message, string yes, string no) : base(title, message, yes, no) { }

	public Action<AndroidDialogResult> OnComplete { get; set; }

	public static AndroidDialog Create(string title, string message, string yes, string no) { return new AndroidDialog(title, message, yes, no); }

	protected override void Complete(int button) { if (OnComplete != null) OnComplete(button == 0 ? AndroidDialogResult.YES : AndroidDialogResult.NO); }
}
