// Stand-in for the TL* sprite toolkit plug-in: sprites, buttons, state buttons, texts and the two
// scroll layouts, kept as data for the host's screen print and taps. Positions are screen pixels of
// the top-left corner, with y negative downward. Images are blank placeholders of one default size,
// but for the few that a layout measures.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum UITextAlignMode { Left, Center, Right }

public enum UITextVerticalAlignMode { Top, Middle, Bottom }

public class TouchEventArgs : EventArgs
{
	public Touch Touch { get; set; }
}

public class TLUIToolkit : MonoBehaviour
{
	private readonly List<TLUIObject> touchables = new List<TLUIObject>();

	/// <summary>What this toolkit draws, in the order it was made.</summary>
	public readonly List<TLUIObject> Elements = new List<TLUIObject>();

	public TLUISprite SpriteWithName(string imageName, int zIndex)
	{
		return Add(new TLUISprite(this, imageName), zIndex);
	}

	public TLUIButton ButtonWithName(string imageName, int zIndex, bool highlighted = false, bool modal = false)
	{
		var button = Add(new TLUIButton(this, imageName), zIndex);
		addToTouchables(button);
		return button;
	}

	public TLUIStateButton StateButtonWithNames(int zIndex, bool highlighted, params string[] imageNames)
	{
		var button = Add(new TLUIStateButton(this, imageNames), zIndex);
		addToTouchables(button);
		return button;
	}

	private T Add<T>(T element, int zIndex) where T : TLUIObject
	{
		element.zIndex = zIndex;
		Elements.Add(element);
		return element;
	}

	public void removeElement(TLUIObject element) { element.destroy(); }
	public void addToTouchables(TLUIObject element) { if (!touchables.Contains(element)) touchables.Add(element); }
	public void removeFromTouchables(TLUIObject element) { touchables.Remove(element); }

	/// <summary>Shown and touchable; a layout's child only while its layout is.</summary>
	public bool IsTouchable(TLUIObject element)
	{
		return !element.hidden && (element.Layout != null ? Elements.Contains(element) && IsTouchable(element.Layout) : touchables.Contains(element));
	}
}

public class TLUIObject
{
	private Vector3 localPosition;

	protected TLUIObject(TLUIToolkit toolkit) { Toolkit = toolkit; }

	public TLUIToolkit Toolkit { get; private set; }
	public TLUIObject parentUIObject { get; set; }
	public TLUIObject Layout { get; set; }
	public float zIndex { get; set; }
	public bool hidden { get; set; }
	public virtual float width { get; protected set; }
	public virtual float height { get; protected set; }

	public Vector3 position
	{
		get { return parentUIObject != null ? parentUIObject.position + localPosition : localPosition; }
		set
		{
			localPosition = parentUIObject != null ? value - parentUIObject.position : value;
			Moved();
		}
	}

	protected virtual void Moved() { }

	private float ParentWidth { get { return parentUIObject != null ? parentUIObject.width : Screen.width; } }
	private float ParentHeight { get { return parentUIObject != null ? parentUIObject.height : Screen.height; } }

	private void PlaceInParent(float left, float top)
	{
		var origin = parentUIObject != null ? parentUIObject.position : Vector3.zero;
		position = new Vector3(origin.x + left, origin.y - top, position.z);
	}

	public void positionCenter() { PlaceInParent((ParentWidth - width) / 2, (ParentHeight - height) / 2); }
	public void positionFromTop(float percent) { PlaceInParent((ParentWidth - width) / 2, percent * ParentHeight); }
	public void positionFromBottom(float percent) { PlaceInParent((ParentWidth - width) / 2, (1 - percent) * ParentHeight - height); }
	public void positionFromTopLeft(float top, float left) { PlaceInParent(left * ParentWidth, top * ParentHeight); }
	public void positionFromBottomLeft(float bottom, float left) { PlaceInParent(left * ParentWidth, (1 - bottom) * ParentHeight - height); }

	public virtual void destroy()
	{
		Toolkit.Elements.Remove(this);
		Toolkit.removeFromTouchables(this);
	}
}

public class TLUISprite : TLUIObject
{
	private static readonly Dictionary<string, Vector2> IMAGE_SIZES = new Dictionary<string, Vector2> {
		{ "spinner_background.png", new Vector2(200, 190) }, { "spinner_selected.png", new Vector2(200, 38) },
	};
	private static readonly Vector2 DEFAULT_SIZE = new Vector2(128, 128);

	public TLUISprite(TLUIToolkit toolkit, string imageName) : base(toolkit)
	{
		ImageName = imageName;
		scale = new Vector3(1, 1, 1);
		color = new Color(1, 1, 1, 1);
	}

	public virtual string ImageName { get; private set; }
	public Vector3 scale { get; set; }
	public Color color { get; set; }

	private Vector2 ImageSize { get { Vector2 size; return IMAGE_SIZES.TryGetValue(ImageName, out size) ? size : DEFAULT_SIZE; } }
	public override float width { get { return ImageSize.x * scale.x; } }
	public override float height { get { return ImageSize.y * scale.y; } }

	public void SetAlpha(float alpha) { color = new Color(color.r, color.g, color.b, alpha); }
	public void ScaleWidthTo(float newWidth) { scale = scale * (newWidth / width); }
	public void SetYPosition(float y) { position = new Vector3(position.x, y, position.z); }
	public void YPositionIncrease(float offset) { SetYPosition(position.y + offset); }
	public void pixelsFromTopLeft(int top, int left) { position = new Vector3(left, -top, position.z); }

	/// <summary>Blinks three times, dimming and restoring its alpha, then ends.</summary>
	public IEnumerator Flash()
	{
		var alpha = color.a;
		for (int i = 0; i < 3; i++)
		{
			SetAlpha(alpha * 0.3f);
			yield return new WaitForSeconds(0.2f);
			SetAlpha(alpha);
			yield return new WaitForSeconds(0.2f);
		}
	}
}

public class TLUIButton : TLUISprite
{
	public TLUIButton(TLUIToolkit toolkit, string imageName) : base(toolkit, imageName) { }

	public event Action<TLUIButton> onTouchUp;
	public event EventHandler<TouchEventArgs> onTouchUp2;

	/// <summary>A touch that ends on the button's centre; the touch is in engine screen points, y upward.</summary>
	public virtual void Tap()
	{
		if (onTouchUp != null) onTouchUp(this);
		var touch = new Touch { position = new Vector2(position.x + width / 2, Screen.height + position.y - height / 2) };
		if (onTouchUp2 != null) onTouchUp2(this, new TouchEventArgs { Touch = touch });
	}
}

public class TLUIStateButton : TLUIButton
{
	public TLUIStateButton(TLUIToolkit toolkit, string[] imageNames) : base(toolkit, imageNames[0]) { ImageNames = imageNames; }

	public string[] ImageNames { get; private set; }
	public int state { get; set; }
	public override string ImageName { get { return ImageNames[state]; } }

	public event Action<TLUIStateButton, int> onStateChange;

	public override void Tap()
	{
		state = (state + 1) % ImageNames.Length;
		if (onStateChange != null) onStateChange(this, state);
		base.Tap();
	}
}

/// <summary>Lays its children out in a row or a column, moved by the scroll offset; a scroll ends at once.</summary>
public class TLUIScrollableLayout : TLUIObject
{
	private readonly List<TLUISprite> children = new List<TLUISprite>();
	private readonly bool vertical;
	private int offset;

	protected TLUIScrollableLayout(TLUIToolkit toolkit, bool vertical) : base(toolkit)
	{
		this.vertical = vertical;
		toolkit.addToTouchables(this);
	}

	public void setSize(float width, float height) { this.width = width; this.height = height; }

	public void addChild(TLUISprite child)
	{
		child.Layout = this;
		children.Add(child);
		Moved();
	}

	public void scrollTo(int newOffset, bool animated)
	{
		offset = newOffset;
		Moved();
	}

	public void RemoveAllChildren()
	{
		foreach (var child in children) child.destroy();
		children.Clear();
	}

	protected override void Moved()
	{
		float along = offset;
		foreach (var child in children)
		{
			child.position = vertical ? new Vector3(position.x, position.y - along, child.position.z)
				: new Vector3(position.x + along, position.y, child.position.z);
			along += vertical ? child.height : child.width;
		}
	}
}

public class TLUIScrollableVerticalLayout : TLUIScrollableLayout
{
	public TLUIScrollableVerticalLayout(TLUIToolkit toolkit) : base(toolkit, true) { }
}

public class TlUIScrollableHorizontalLayout : TLUIScrollableLayout
{
	public TlUIScrollableHorizontalLayout(TLUIToolkit toolkit) : base(toolkit, false) { }
}

public class TLUIText
{
	private readonly TLUIToolkit toolkit;

	public TLUIText(TLUIToolkit toolkit, string fontName, string textureName) { this.toolkit = toolkit; }

	public UITextInstance addTextInstance(string text, float x, float y, float scale)
	{
		var instance = new UITextInstance(toolkit, text, scale) { position = new Vector3(x, -y, 0) };
		toolkit.Elements.Add(instance);
		return instance;
	}
}

public class UITextInstance : TLUIObject
{
	public UITextInstance(TLUIToolkit toolkit, string text, float scale) : base(toolkit)
	{
		this.text = text;
		// Every glyph has a fixed size, unlike the toolkit, which measures each glyph of the named
		// font. At scale 1, "Autoplay: locked" (16 characters) is 352 by 45.
		width = text.Length * 22 * scale;
		height = 45 * scale;
	}

	public string text { get; private set; }
	public UITextAlignMode alignMode { get; set; }
	public UITextVerticalAlignMode verticalAlignMode { get; set; }
}
