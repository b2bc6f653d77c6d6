using UnityEngine;

public class InvalidFundsDialog : MonoBehaviour {
	
	public UIButton closeButton;
	public UIButton storeButton;

	// Use this for initialization
	void Start () {
		storeButton.onClick.Add(new EventDelegate(Hide));
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Showing plays the alpha tween backwards and hiding plays it forwards, so the tween's forward
	/// direction fades the dialog out.
	/// </summary>
	public void Show() {
		GetComponent<TweenAlpha>().PlayReverse();
	}

	public void Hide() {
		GetComponent<TweenAlpha>().PlayForward();
	}
}
