/*
 * Drives the game from text commands instead of a device. The constructor resets the engine's
 * shared state and builds the main menu. Each line then goes through Execute to tapping, waiting
 * or printing the screen. Waiting runs frames one at a time and, before each one, loads any level
 * a frame asked for, which replaces every object with the game scene and keeps its controller.
 * Tapping and the screen dump both read the live engine objects: toolkit elements, NGUI widgets,
 * immediate-mode labels and open dialogs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// Does the engine's part for the game: loads the scenes, runs frames, and carries out the player's
/// commands tap, wait, screen and quit.
/// </summary>
public class GameHost
{
	/// <summary>
	/// Clears engine objects, open dialogs and any pending level so the main menu is built on an
	/// empty engine, then runs one frame before the first command.
	/// </summary>
	public GameHost()
	{
		Engine.Unload();
		AndroidPopUp.Open.Clear();
		Application.LevelToLoad = null;
		Scenes.BuildMainMenu();
		Engine.RunFrame();
	}

	/// <summary>Set once the game scene is loaded.</summary>
	public GameController GameController { get; private set; }

	/// <summary>Returns false on quit.</summary>
	public bool Execute(string line)
	{
		// Splits at the first space only, so "tap Tap to play" gives the command tap and the
		// argument "Tap to play".
		var words = line.Trim().Split(new[] { ' ' }, 2);
		var argument = words.Length > 1 ? words[1].Trim() : string.Empty;
		switch (words[0])
		{
			case "tap": Tap(argument); break;
			case "wait": Wait(float.Parse(argument, CultureInfo.InvariantCulture)); break;
			case "screen": Console.Write(Screen()); break;
			case "quit": Quit(); return false;
			case "": break;
			default: Console.WriteLine("unknown command: " + line.Trim()); break;
		}
		return true;
	}

	public void Wait(float seconds)
	{
		// The frame count is recomputed on each pass; with a deltaTime of 0.02, wait 1.5 runs 75
		// frames, and a wait under half a frame runs none.
		for (int frame = 0; frame < Math.Round(seconds / Time.deltaTime); frame++)
		{
			// A level asked for during one frame is loaded before the next frame runs.
			if (Application.LevelToLoad != null) LoadLevel();
			Engine.RunFrame();
		}
	}

	private void LoadLevel()
	{
		var level = Application.LevelToLoad;
		// Cleared before unloading so the same request is not loaded twice; any name but GameScene
		// leaves the engine empty.
		Application.LevelToLoad = null;
		Engine.Unload();
		if (level == "GameScene") GameController = Scenes.BuildGameScene();
		else Console.WriteLine("no scene named " + level);
	}

	public void Quit()
	{
		Engine.Unload();
		PlayerPrefs.Save();
	}

	private static IEnumerable<TLUIToolkit> Toolkits
	{
		get { return Engine.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<TLUIToolkit>()).Where(t => t != null); }
	}

	/// <summary>The alpha that shows through the NGUI widgets on the object and above it.</summary>
	private static float Alpha(GameObject gameObject)
	{
		// Walks up from the object and returns the finalAlpha of the nearest widget; an object
		// with no widget above it counts as fully opaque.
		for (var transform = gameObject.transform; transform != null; transform = transform.parent)
		{
			var widget = transform.GetComponent<UIWidget>();
			if (widget != null) return widget.finalAlpha;
		}
		return 1f;
	}

	private static bool Shows(GameObject gameObject)
	{
		return gameObject.activeInHierarchy && Alpha(gameObject) > 0;
	}

	/// <summary>An open dialog's button first, then a toolkit button by image name or by the text on it, then an NGUI button.</summary>
	public void Tap(string name)
	{
		var dialog = AndroidPopUp.Open.LastOrDefault();
		if (dialog != null)
		{
			// Only the newest dialog takes taps; a name that is not among its buttons is reported,
			// and nothing else is tried.
			if (dialog.Buttons.Contains(name)) dialog.Tap(Array.IndexOf(dialog.Buttons, name));
			else Console.WriteLine("a dialog is open; its buttons: " + string.Join(", ", dialog.Buttons));
			return;
		}

		// The lowest zIndex wins, which is the front, since Screen lists the highest zIndex first
		// as the back.
		var button = Toolkits.SelectMany(t => t.Elements.Select(e => ButtonNamed(t, e, name))).Where(b => b != null)
			.OrderBy(b => b.zIndex).FirstOrDefault();
		if (button != null)
		{
			button.Tap();
			return;
		}

		var nguiButton = Engine.Objects.Where(o => o.name == name && Shows(o)).Select(o => o.GetComponent<UIButton>()).FirstOrDefault(b => b != null);
		if (nguiButton != null)
		{
			// Copies the handlers first, so a handler that changes onClick does not break the
			// loop.
			foreach (var onClick in nguiButton.onClick.ToList()) onClick.Execute();
			return;
		}
		Console.WriteLine("nothing to tap named " + name);
	}

	private static TLUIButton ButtonNamed(TLUIToolkit toolkit, TLUIObject element, string name)
	{
		var text = element as UITextInstance;
		// A text that reads the name stands for its parent button; any other element must itself
		// be a touchable button that matches by image name or by one of a state button's image
		// names.
		var button = (text != null && text.text == name ? text.parentUIObject : element) as TLUIButton;
		if (button == null || !toolkit.IsTouchable(button)) return null;
		var stateButton = button as TLUIStateButton;
		return text != null || button.ImageName == name || (stateButton != null && stateButton.ImageNames.Contains(name)) ? button : null;
	}

	private static bool OnScreen(TLUIObject element)
	{
		var position = element.position;
		// x grows to the right and y falls below 0 going down, so an element shows when its box
		// overlaps 0..width across and -height..0 down; on a screen 960 wide, an element at x -50
		// with width 100 still shows.
		return !element.hidden && position.x + element.width > 0 && position.x < UnityEngine.Screen.width &&
			position.y > -UnityEngine.Screen.height && position.y - element.height < 0;
	}

	/// <summary>What the screen shows, from the back to the front.</summary>
	public string Screen()
	{
		var screen = new StringBuilder();
		foreach (var element in Toolkits.SelectMany(t => t.Elements).Where(OnScreen).OrderByDescending(e => e.zIndex).ToList())
		{
			var at = string.Format(CultureInfo.InvariantCulture, " at ({0:0},{1:0})", element.position.x, element.position.y);
			var sprite = element as TLUISprite;
			if (sprite != null)
				screen.AppendLine("sprite " + sprite.ImageName + at + (sprite.color.a < 1 ? string.Format(CultureInfo.InvariantCulture, " alpha {0:0.##}", sprite.color.a) : ""));
			var text = element as UITextInstance;
			if (text != null) screen.AppendLine("text \"" + text.text + "\"" + at);
		}
		if (GameController != null)
		{
			var symbols = GameController.reels.GetSymbolsOnReels();
			// Row index 2 is printed first as reels row 1, and row index 0 last as row 3.
			for (int row = 2; row >= 0; row--)
				screen.AppendLine("reels row " + (3 - row) + ": " + string.Join(" ", symbols.Select(reel => reel[row].Name)));
		}
		foreach (var gameObject in Engine.Objects.Where(Shows))
		{
			var label = gameObject.GetComponent<UILabel>();
			if (label != null) screen.AppendLine("label " + gameObject.name + ": " + label.text);
			else if (gameObject.GetComponent<UIWidget>() != null) screen.AppendLine("panel " + gameObject.name);
			if (gameObject.GetComponent<UIButton>() != null) screen.AppendLine("button " + gameObject.name);
		}
		foreach (var drawn in GUI.Drawn)
			screen.AppendLine(string.Format(CultureInfo.InvariantCulture, "gui label {0} at ({1:0},{2:0})", drawn.Value, drawn.Key.x, drawn.Key.y));
		foreach (var dialog in AndroidPopUp.Open)
			screen.AppendLine(string.Format("dialog \"{0}\": {1} [{2}]", dialog.Title, dialog.Message, string.Join("] [", dialog.Buttons)));
		return screen.ToString();
	}
}
