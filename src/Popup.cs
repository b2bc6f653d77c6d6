/*
 * Modal wheel picker for lines, bet per line, autoplay count or test case. Show builds a backdrop,
 * a scroller of touchable rows with labels and locks, padding the values with two blank rows
 * before and after, so row r holds value index r − 2; the spinner is five rows tall. OK picks the
 * row nearest the highlight, writes it to the game model and records HasSelectedValue or
 * FeatureLocked; Close tears the sprites down, keeps the scroller for the next Show and raises
 * PopupClosed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Popup : MonoBehaviour
	{
	public TLUIToolkit pickerToolkit;

	public event EventHandler PopupClosed;
	/// <summary>
	/// Both flags are reset by Show and set by SelectAndClose before PopupClosed is raised, so
	/// handlers can read the outcome.
	/// </summary>
	public bool HasSelectedValue { get; private set; }
	public bool FeatureLocked { get; private set; }

	private PickerType pickerType;
	private TLUIText text;
	private UITextInstance[] labels;
	private TLUIButton[] buttons;
	private TLUISprite spinnerBack;
	private TLUIScrollableVerticalLayout scroller;
	private TLUISprite highlightedItem;
	private TLUIButton okButton;
	private float itemWidth, itemHeight;
	/// <summary>
	/// Everything in this list is removed from the toolkit by Close; labels and scroller rows are
	/// cleaned up separately.
	/// </summary>
	private IList<TLUISprite> childSprites = new List<TLUISprite>();

	public void Show(PickerType pickerType)
		{
		HasSelectedValue = false;
		FeatureLocked = false;

		this.pickerType = pickerType;
		var pickerValues = GetPickerValues();

		var isLocked = false;
		if (pickerType == PickerType.Autoplay)
			{
			// Autoplay and bet pickers show locks while their feature is locked; lines and test
			// pickers never do.
			isLocked = !MyPlayerPrefs.IsAutoSpinUnlocked;
			}
		else if (pickerType == PickerType.Bets)
			{
			isLocked = !MyPlayerPrefs.IsMaxBetUnlocked;
			}

		// add background 
		var popupBack = pickerToolkit.ButtonWithName("modalView_back.png", Constants.ZIndex.Popup, false, true);
		// A 65 percent opaque backdrop, made a button so touches outside the frame can close the
		// popup.
		popupBack.color = new Color(1f, 1f, 1f, 0.65f);
		popupBack.positionCenter();
		childSprites.Add(popupBack);

		// add spinner background
		spinnerBack = pickerToolkit.SpriteWithName("spinner_background.png", Constants.ZIndex.Popup);
		spinnerBack.scale = new Vector3(spinnerBack.scale.x * 2f, spinnerBack.scale.y * 2f, spinnerBack.scale.z);
		spinnerBack.positionFromBottom(0.25f);
		childSprites.Add(spinnerBack);

		// initialize scroller
		if (scroller == null)
			{
			scroller = new TLUIScrollableVerticalLayout(pickerToolkit);
			scroller.setSize(spinnerBack.width, spinnerBack.height);
			scroller.position = spinnerBack.position;
			scroller.zIndex = 5f;
			}
		else
			{
			// Close unregisters the reused scroller, so a second Show must register it again.
			pickerToolkit.addToTouchables(scroller);
			}

		// Text scales with width against 1280; a 640-pixel screen draws labels at half size.
		var textScaleAdjustment = Screen.width / 1280f;
		text = new TLUIText(pickerToolkit, "textFont45", "textFont45.png");

		// add items
		buttons = new TLUIButton[pickerValues.Length];
		labels = new UITextInstance[pickerValues.Length];
		// Item height is a fifth of the spinner, so scrolling by one index moves exactly one row.
		itemHeight = spinnerBack.height / 5;
		itemWidth = spinnerBack.width;
		var scale = Vector3.zero;
		
		for (int i = 0; i < pickerValues.Length; i++)
			{
			// add as scrollable item
			buttons[i] = pickerToolkit.ButtonWithName("empty.png", Constants.ZIndex.Popup, false, false);

			// Copied so each tap handler keeps its own row; tapping row j scrolls to value index j
			// − 2, the value shown on that row.
			var j = i;
			// make it touchable for inner items
			buttons[i].onTouchUp += (a) => ScrollToIndex(j - 2);

			// All rows use the same empty sprite, so the scale that stretches the first row to
			// itemWidth by itemHeight is reused for the rest.
			if (i == 0)
				{
				var widthRatio = itemWidth / buttons[i].width;
				var heightRatio = itemHeight / buttons[i].height;
				scale = new Vector3(
					buttons[i].scale.x * widthRatio,
					buttons[i].scale.y * heightRatio,
					buttons[i].scale.z);
				}

			buttons[i].scale = scale;
			scroller.addChild(buttons[i]);



			// add labels
			labels[i] = text.addTextInstance(pickerValues[i], 0, 0, textScaleAdjustment);
			labels[i].alignMode = UITextAlignMode.Center;
			labels[i].verticalAlignMode = UITextVerticalAlignMode.Middle;
			labels[i].zIndex = Constants.ZIndex.Popup - 1;
			labels[i].parentUIObject = buttons[i];
			labels[i].positionCenter();

			// Blank padding rows trim to empty and never get a lock.
			if (isLocked && !string.IsNullOrEmpty(pickerValues[i].Trim()))
				{
				var isItemLocked = true;
				if (pickerType == PickerType.Bets)
					{
					// Bets: rows 2 to 4, the first three real bets, are over 1.0 and stay locked,
					// and rows 5 and up are unlocked. SelectAndClose refuses the same bets.
					if (i >= 5)
						isItemLocked = false;
					}
				else if (pickerType == PickerType.Autoplay)
					{
					// Row 8 is value index 6, the only autoplay choice SelectAndClose accepts
					// while auto spin is locked.
					if (i == 8)
						isItemLocked = false;
					}

				if (isItemLocked)
					{
					Debug.Log("item locked");
					var lockSprite = pickerToolkit.SpriteWithName("lock.png", Constants.ZIndex.Popup);
					lockSprite.scale *= 0.8f;
					lockSprite.zIndex = Constants.ZIndex.Popup - 1;
					lockSprite.parentUIObject = buttons[i];
					lockSprite.positionFromBottomLeft(0.25f, 0.12f);
					childSprites.Add(lockSprite);
					}
				}
			}

		// set initial position
		var index = GetInitialSelectedIndex();
		// Jumps without animation so the picker opens on the current model value.
		ScrollToIndex(index, false);


		// add highlighted item
		highlightedItem = pickerToolkit.SpriteWithName("spinner_selected.png", Constants.ZIndex.Popup - 2);
		// The highlight marks the row that FindIndexOfItemClosestToSpinnerCenter measures against.
		highlightedItem.ScaleWidthTo(itemWidth);
		highlightedItem.color = new Color(0.8f, 0.8f, 1f, 0.3f);
		highlightedItem.positionFromBottom(0.4842f);
		childSprites.Add(highlightedItem);


		// add highlight frame
		var selectedFrame = pickerToolkit.SpriteWithName("spinner_frame.png", Constants.ZIndex.Popup - 2);
		selectedFrame.scale = new Vector3(selectedFrame.scale.x * 2f, selectedFrame.scale.y * 2f, selectedFrame.scale.z);
		selectedFrame.positionFromBottom(0);
		childSprites.Add(selectedFrame);

		// add icon
		var spriteName = pickerType == PickerType.Lines ? "icon_lines.png" : 
				(pickerType == PickerType.Bets ? "icon_bet.png" : "icon_autoplay.png");
		var icon = pickerToolkit.SpriteWithName(spriteName, Constants.ZIndex.Popup - 2);
		icon.scale = new Vector3(icon.scale.x, icon.scale.y, icon.scale.z);
		icon.positionFromTop(0.05f);
		childSprites.Add(icon);

		// add buttons
		okButton = pickerToolkit.ButtonWithName("btn_ok.png", Constants.ZIndex.Popup - 2, true, false);
		okButton.positionFromBottom(0.05f);
		okButton.onTouchUp += (a) => SelectAndClose();
		childSprites.Add(okButton);

		// set touch listener so that we don't dismiss popup when the users touches inside the spinner frame
		popupBack.onTouchUp2 += (object sender, TouchEventArgs args) => 
									{
										var touchPoint = args.Touch.position;
										// Only a touch outside the spinner frame dismisses,
										// without changing the model or the flags.
										if (!IsInsideSprite(touchPoint, selectedFrame))
											Close();
									};
		}

	private void ScrollToIndex(int index, bool withAnimation = true)
		{
		// Negative offset of index rows; index 3 with 40-pixel rows scrolls to -120.
		scroller.scrollTo((int)(-index * itemHeight), withAnimation);
		}

	private string[] GetPickerValues()
		{
		if (pickerType == PickerType.Lines)
			{
			var lines = GameModel.SharedInstance.NumberOfLines;
			// Values run downward, and rows whose number falls outside 1..lines stay blank. With
			// 25 lines, 29 rows are built, row 2 shows 25 and row 26 shows 1, so value index k
			// shows 25 − k, matching the NumberOfLines − index used by GetInitialSelectedIndex and
			// SelectAndClose.
			var values = new string[lines + 4];
			for (int i = 0; i < values.Length; i++)
				{
				var number = 27 - i;
				values[i] = (number >= 1 && number <= lines) ? number.ToString() : " ";
				}

			return values;
			}
		else if (pickerType == PickerType.Bets)
			{
			var bets = GameModel.SharedInstance.Bets;
			var values = new string[bets.Length + 4];

			for (int i = 0; i < values.Length; i++)
				{
				// Two blank rows pad each end and row i shows bets[i − 2] as currency; three bets
				// give seven rows.
				values[i] = (i < 2 || i >= values.Length - 2) ? " " : string.Format("{0:C}", bets[i - 2]);
				}

			return values;
			}
		else if (pickerType == PickerType.Autoplay)
			{
			var numOfAutoplays = GameModel.SharedInstance.NumberOfAutoplays;
			var values = new string[numOfAutoplays.Length + 4];
			
			for (int i = 0; i < values.Length; i++)
				{
				values[i] = (i < 2 || i >= values.Length - 2) ? " " : numOfAutoplays[i - 2].ToString();
				}

			return values;
			}
		else if (pickerType == PickerType.Test)
			{
			var testCases = GameModel.SharedInstance.TestCases;
			var values = new string[testCases.Length + 4];
			
			for (int i = 0; i < values.Length; i++)
				{
				values[i] = (i < 2 || i >= values.Length - 2) ? " " : testCases[i - 2].Name;
				}

			return values;
		}

		return new string[] { };
	}

	private int GetInitialSelectedIndex()
		{
		if (pickerType == PickerType.Lines)
			{
			// Turns the betted line count into a value index; betting 20 of 25 lines gives 5.
			return GameModel.SharedInstance.NumberOfLines - GameModel.SharedInstance.NumberOfLinesBetted;
			}
		else if (pickerType == PickerType.Bets)
			{
			// IndexOf returns -1 when the current bet is not in the list.
			return Array.IndexOf(GameModel.SharedInstance.Bets, GameModel.SharedInstance.BetPerLine);
			}
		else if (pickerType == PickerType.Autoplay)
			{
			return Array.IndexOf(GameModel.SharedInstance.NumberOfAutoplays, GameModel.SharedInstance.SelectedNumberOfAutoplays);
			}
		else if (pickerType == PickerType.Test)
			{
			return 0;
			}

		return 0;
		}

	private void SelectAndClose()
		{
		// The result is a value index, without the two leading blank rows.
		var index = FindIndexOfItemClosestToSpinnerCenter();

		if (pickerType == PickerType.Lines)
			{
			var lines = GameModel.SharedInstance.NumberOfLines - index;
			if (lines != GameModel.SharedInstance.NumberOfLinesBetted)
				{
				GameModel.SharedInstance.ChangeBetNumberOfLines(lines);
				HasSelectedValue = true;
				}
			}
		else if (pickerType == PickerType.Bets)
			{
			var bet = GameModel.SharedInstance.Bets[index];
			// Bets above 1.0 are refused while max bet is locked; the model is left unchanged and
			// only FeatureLocked is set.
			if (bet > 1.0m && !MyPlayerPrefs.IsMaxBetUnlocked)
				{
				FeatureLocked = true;
				}
			else
				{
				// Picking the current bet again leaves HasSelectedValue false.
				if (bet != GameModel.SharedInstance.BetPerLine)
					{
					GameModel.SharedInstance.ChangeBetPerLine(bet);
					HasSelectedValue = true;
					}
				}
			}
		else if (pickerType == PickerType.Autoplay)
		    {
			if (!MyPlayerPrefs.IsAutoSpinUnlocked && index != 6)
				{
				FeatureLocked = true;
				}
			else
				{
				var numOfAutoplays = GameModel.SharedInstance.NumberOfAutoplays[index];
				// Unlike lines and bets, an autoplay pick counts as selected even when unchanged.
				GameModel.SharedInstance.SelectedNumberOfAutoplays = numOfAutoplays;
				HasSelectedValue = true;
				}
		    }
		else if (pickerType == PickerType.Test)
			{
			var testCase = GameModel.SharedInstance.TestCases[index];
			GameModel.SharedInstance.SelectedTestCase = testCase;
			HasSelectedValue = true;
			}

		Close();
		}

	public void Close()
		{
		// remove label instances
		foreach (var item in labels)
			{
			// Labels are not in childSprites, so they are destroyed here.
			item.destroy();
			}

		// remove child sprites
		foreach (var item in childSprites)
			{
			pickerToolkit.removeElement(item);
			}
		childSprites.Clear();

		// The scroller itself is kept for reuse; only its rows and its touch registration go.
		scroller.RemoveAllChildren();
		
		pickerToolkit.removeFromTouchables(scroller);
			
		if (PopupClosed != null)
			PopupClosed(this, EventArgs.Empty);
		}

	private int FindIndexOfItemClosestToSpinnerCenter()
		{
		var previousDistance = 99999f;
		// Starts at row 2, the first value row, and walks down while the distance to the highlight
		// shrinks. The first rise at row i means row i − 1 was nearest, returned as value index i
		// − 3; if no rise is seen, 0 is returned.
		for (int i = 2; i < buttons.Length; i++)
			{
			var distance = Math.Abs(buttons[i].position.y - highlightedItem.position.y);
			if (distance < previousDistance)
				{
				previousDistance = distance;
				}
			else
				{
				return i - 3;
				}
			}

		return 0;
		}

	private bool IsInsideSprite(Vector2 point, TLUISprite sprite)
		{
		// Box test from the sprite's position, extending by width and height; with position (100,
		// 50) and size 200 by 80, point (150, 120) is inside.
		return point.x >= sprite.position.x && point.x <= (sprite.position.x + sprite.width) &&
				point.y >= sprite.position.y && point.y <= (sprite.position.y + sprite.height);
		}
	}
