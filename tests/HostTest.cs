using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the host as a player does, on PlayerPrefs of its own and a new GameModel, and keeps what it
/// prints.
/// </summary>
public abstract class HostTest : IDisposable
{
	private readonly TextWriter console = Console.Out;
	protected readonly StringWriter Output = new StringWriter();
	protected GameHost Host;

	protected HostTest()
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = new CultureInfo("en-US");
		PlayerPrefs.FilePath = Path.GetTempFileName();
		Console.SetOut(Output);
		Start();
	}

	private void Start()
	{
		PlayerPrefs.Reload();
		typeof(GameModel).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		Host = new GameHost();
	}

	protected static GameModel Model { get { return GameModel.SharedInstance; } }

	protected GameController Game { get { return Host.GameController; } }

	protected string Run(params string[] commands)
	{
		foreach (var command in commands) Host.Execute(command);
		return Host.Screen();
	}

	protected string StartGame()
	{
		return Run("tap Play", "wait 1");
	}

	protected void Restart()
	{
		Host.Quit();
		Start();
	}

	/// <summary>The next spin stops on these indexes, one a reel.</summary>
	protected void StopReelsAt(params int[] indexes)
	{
		var reels = new[] { Game.reels.reel0, Game.reels.reel1, Game.reels.reel2, Game.reels.reel3, Game.reels.reel4 };
		for (int i = 0; i < reels.Length; i++) reels[i].SetStoppingIndexForTest(indexes[i]);
	}

	public void Dispose()
	{
		Engine.Unload();
		Console.SetOut(console);
		File.Delete(PlayerPrefs.FilePath);
	}
}
