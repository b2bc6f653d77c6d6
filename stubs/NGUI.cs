// Stand-in for the NGUI plug-in: widgets and labels with alpha, buttons with onClick, and TweenAlpha,
// only as far as the game's scripts and the host use them.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public float alpha = 1f;

	/// <summary>The alpha that shows: this widget's times that of the widgets above it.</summary>
	public float finalAlpha
	{
		get
		{
			var parent = transform.parent != null ? transform.parent.GetComponent<UIWidget>() : null;
			return alpha * (parent != null ? parent.finalAlpha : 1f);
		}
	}
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
}

public class UIWidgetContainer : MonoBehaviour { }

public class UIButton : UIWidgetContainer
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
}

public class EventDelegate
{
	public delegate void Callback();

	private readonly Callback callback;

	public EventDelegate(Callback callback) { this.callback = callback; }

	public void Execute() { callback(); }
}

public static class NGUITools
{
	public static void SetActive(GameObject go, bool state) { go.SetActive(state); }
}

/// <summary>Fades the widget on its GameObject: forward to the "to" alpha, reverse back to "from".</summary>
public class TweenAlpha : MonoBehaviour
{
	public float from = 1f;
	public float to = 0f;

	public void PlayForward() { GetComponent<UIWidget>().alpha = to; }
	public void PlayReverse() { GetComponent<UIWidget>().alpha = from; }
}
