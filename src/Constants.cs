/// <summary>
/// Holds shared constants. ZIndex gives layer values for reels, symbols, background, control panel,
/// animations, lines and popups, spaced 30 apart from 180 down to 10. PlayerPrefsKeys gives the
/// string keys for unlock and settings flags.
/// </summary>
public static class Constants
{	
	public static class ZIndex
	{
		public static readonly int Reels = 180;
		public static readonly int Symbols = 150;
		public static readonly int Background = 120;
		public static readonly int ControlPanel = 90;
		public static readonly int Animations = 60;
		public static readonly int Lines = 30;
		public static readonly int Popup = 10;
	}

	public static class PlayerPrefsKeys 
	{
		public static readonly string QuickSpinUnlocked = "quick_spin_unlocked";
		public static readonly string QuickSpinOn = "quick_spin_on";
		public static readonly string AutoplayUnlocked = "autoplay_unlocked";
		public static readonly string MaxBetUnlocked = "max_bet_unlocked";
		public static readonly string AudioOn = "audio_on";
	}
}
