/*
 * Drives the whole game through the host's text commands, one job a test. Each test starts from a
 * new host on its own PlayerPrefs file, supplied by HostTest. It taps and waits its way through
 * the screens, then checks the screen text that Run returns and the Output where analytics,
 * billing and audio lines are printed. StopReelsAt fixes where the next spin lands so win and
 * balance figures are exact, and Model reads GameModel state directly. Tests that count analytics
 * hits run quit first, the command that dispatches them.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// The jobs, played through the host. "Wild 23" stops show B Z B T A over Q E Z A J over T B A N Q:
/// lines 2, 6 and 18 pay three B (250 a line bet) and line 14 three Q (20), 77.00 at 0.10 a line.
/// </summary>
public class GameTests : HostTest
{
	/// <summary>
	/// One stopping index per reel, in reel order, passed to StopReelsAt before a spin.
	/// </summary>
	private static readonly int[] WILD_23 = { 9, 13, 72, 0, 0 };

	[Fact]
	public void PlayShowsLoadingThenTheGame()
	{
		// Play first shows only the loading label; the game screen and its GameController appear
		// after a one-second wait.
		var screen = Run("tap Play");
		Assert.Contains("label LoadingLabel: Loading...", screen);
		Assert.DoesNotContain("TapToPlayLabel", screen);

		screen = Run("wait 1");
		Assert.NotNull(Game);
		Assert.Contains("sprite btn_spin.png", screen);
		Assert.Matches("sprite symbol_[A-Z].png", screen);
	}

	[Fact]
	public void InviteLogsInThenSendsTheRequest()
	{
		Run("tap Invite");
		// The (.|\n)* lets the match cross lines, so it checks that the login line comes before
		// the app request line.
		Assert.Matches("logged in(.|\n)*app request sent: message \"Come play", Output.ToString());
	}

	[Fact]
	public void GameStartsWithTheSavedBalanceAndTheBet()
	{
		// The balance is saved before StartGame, so the 500 shown proves the game reads it when it
		// starts.
		PlayerPrefs.SetFloat("balance", 500);
		var screen = StartGame();
		Assert.Contains("label BalanceLabel: $500.00", screen);
		Assert.Contains("label BetPerLineLabel: $0.10", screen);
		Assert.Contains("label LinesLabel: 25", screen);
		// The total bet is the bet per line times the lines: 0.10 × 25 = 2.50.
		Assert.Contains("label TotalBetLabel: $2.50", screen);
		Assert.Contains("Analytics: session started", Output.ToString());
		Assert.Contains("Billing: store initialised", Output.ToString());
	}

	[Fact]
	public void SpinTakesTheBetAndCreditsTheWinOfTheSymbolsShown()
	{
		StartGame();
		StopReelsAt(WILD_23);
		var screen = Run("tap btn_spin.png", "wait 1");
		// The stake is taken before the reels stop: 1,000.00 less the 2.50 total bet leaves
		// 997.50.
		Assert.Contains("label BalanceLabel: $997.50", screen);
		// The spin button is hidden while the reels turn.
		Assert.DoesNotContain("btn_spin.png", screen);

		screen = Run("wait 5");
		Assert.Contains("reels row 1: B Z B T A", screen);
		Assert.Contains("label WinLabel: $77.00", screen);
		// 997.50 plus the 77.00 win gives 1,074.50, shown with a thousands separator under the
		// en-US culture.
		Assert.Contains("label BalanceLabel: $1,074.50", screen);
		Assert.Matches("sprite line(2|6|14|18).png", screen);
		Assert.Contains("sprite btn_spin.png", screen);
	}

	[Fact]
	public void SpinWithTooLittleShowsTheDialogAndTakesNothing()
	{
		// A balance of 1.00 is below the 2.50 total bet.
		PlayerPrefs.SetFloat("balance", 1);
		StartGame();
		var screen = Run("tap btn_spin.png", "wait 1");
		Assert.Contains("panel InvalidFundsDialog", screen);
		Assert.Contains("label BalanceLabel: $1.00", screen);

		screen = Run("tap Close");
		Assert.DoesNotContain("InvalidFundsDialog", screen);
	}

	[Fact]
	public void LinesPickerSetsTheLinesAndOnlyThoseLinesPay()
	{
		StartGame();
		var screen = Run("tap btn_lines.png", "tap 5", "tap btn_ok.png");
		Assert.Contains("label LinesLabel: 5", screen);
		// With 5 lines the total bet is 5 × 0.10 = 0.50.
		Assert.Contains("label TotalBetLabel: $0.50", screen);

		StopReelsAt(WILD_23);
		screen = Run("tap btn_spin.png", "wait 6");
		Assert.Contains("label WinLabel: $25.00", screen);
	}

	[Fact]
	public void BetPickerSetsTheBetAndALockedBetBringsTheAlert()
	{
		StartGame();
		var screen = Run("tap btn_bet.png", "tap $0.50", "tap btn_ok.png");
		Assert.Contains("label BetPerLineLabel: $0.50", screen);
		// 0.50 × 25 lines = 12.50.
		Assert.Contains("label TotalBetLabel: $12.50", screen);

		screen = Run("tap btn_bet.png", "tap $2.00", "tap btn_ok.png");
		Assert.Contains("dialog \"Feature Locked\"", screen);
		screen = Run("tap Cancel");
		Assert.DoesNotContain("dialog", screen);
		Assert.DoesNotContain("store_", screen);
		// Cancelling the alert keeps the earlier 0.50 bet and opens no store screen.
		Assert.Equal(0.50m, Model.BetPerLine);
	}

	[Fact]
	public void AutoplayPlaysTheCountThenGivesBackControl()
	{
		StartGame();
		var screen = Run("tap btn_autoplay.png", "tap 5", "tap btn_ok.png", "wait 1");
		Assert.Contains("label MessageLabel: Autoplay 1 of 5", screen);
		Assert.Contains("sprite btn_stop_autoplay.png", screen);

		screen = Run("wait 400");
		Assert.Contains("sprite btn_spin.png", screen);
		Run("quit");
		// Five autoplay spins each log one Autoplay hit once quit dispatches them.
		Assert.Equal(5, Regex.Matches(Output.ToString(), "Gameplay/Spin/Autoplay").Count);
	}

	[Fact]
	public void StopEndsAutoplayAfterTheCurrentSpin()
	{
		StartGame();
		Run("tap btn_autoplay.png", "tap 5", "tap btn_ok.png", "wait 1", "tap btn_stop_autoplay.png");
		var screen = Run("wait 400");
		Assert.Contains("sprite btn_spin.png", screen);
		Run("quit");
		// Stop lets the spin already under way finish, so exactly one Autoplay hit is logged.
		Assert.Single(Regex.Matches(Output.ToString(), "Gameplay/Spin/Autoplay"));
	}

	[Fact]
	public void ALockedAutoplayCountBringsTheAlert()
	{
		StartGame();
		Run("tap btn_autoplay.png");
		// Every count but 5 shows a lock, 0 included.
		Assert.Equal(7, Regex.Matches(Output.ToString(), "item locked").Count);
		// 10 is one of the locked counts, so confirming it raises the alert.
		var screen = Run("tap 10", "tap btn_ok.png");
		Assert.Contains("dialog \"Feature Locked\"", screen);
	}

	[Fact]
	public void TestSpinStopsOnTheCaseIndexes()
	{
		StartGame();
		// The test picker's case sets the stops, which the two rows asserted below confirm.
		var screen = Run("tap btn_test.png", "tap Scatter 12", "tap btn_ok.png", "wait 6");
		Assert.Contains("reels row 1: B S C T A", screen);
		Assert.Contains("reels row 2: Q K S A J", screen);
		Assert.Contains("label WinLabel: $12.50", screen);
		Assert.Contains("sprite symbol_animation_9.png", screen);
	}

	[Fact]
	public void FreeGamesRunToTheSummaryAndBack()
	{
		StartGame();
		var screen = Run("tap btn_test.png", "tap Free Games", "tap btn_ok.png", "wait 9");
		Assert.Contains("sprite back_free_game.png", screen);
		Assert.Contains("label FreeGamesLeftLabel: Free Games Left: ", screen);
		var balance = Model.Balance;

		screen = Run("wait 600");
		Assert.Contains("sprite back_normal.png", screen);
		Assert.Contains("sprite btn_spin.png", screen);
		// The free games count must be at least the 10 that three scatters trigger in RulesTests.
		var played = int.Parse(Regex.Match(screen, "FreeGamesPlayedLabel: (\\d+)").Groups[1].Value);
		Assert.True(played >= 10);
		// The profit label must equal what the balance gained over the free games, formatted as
		// en-US currency.
		Assert.Contains(string.Format("FreeGamesProfitLabel: {0:C2}", Model.Balance - balance), screen);
	}

	[Fact]
	public void FreeGamesStartedInAutoplayGoBackToAutoplay()
	{
		StartGame();
		Run("tap btn_autoplay.png", "tap 5", "tap btn_ok.png");
		// The first autoplay spin stops on these indexes and enters free games.
		StopReelsAt(8, 16, 20, 0, 48);
		var screen = Run("wait 9");
		Assert.Contains("sprite back_free_game.png", screen);

		Run("wait 900", "quit");
		var hits = Output.ToString();
		// An Autoplay hit logged after the first Freegame hit shows that autoplay resumed once the
		// free games ended.
		Assert.True(hits.IndexOf("Gameplay/Spin/Freegame") < hits.LastIndexOf("Gameplay/Spin/Autoplay"));
		Assert.Equal(5, Regex.Matches(hits, "Gameplay/Spin/Autoplay").Count);
	}

	[Fact]
	public void InfoShowsTheSlidesAndGoesBack()
	{
		StartGame();
		var screen = Run("tap btn_info.png");
		for (int i = 0; i < 4; i++) Assert.Contains(string.Format("sprite info_screen_{0}.png", i), screen);
		Assert.DoesNotContain("BalanceLabel", screen);
		Assert.Contains("Audio: playing info_music", Output.ToString());

		screen = Run("tap btn_back.png");
		Assert.DoesNotContain("info_screen", screen);
		Assert.Contains("label BalanceLabel", screen);
	}

	[Fact]
	public void SettingsTurnSoundOffAndARestartKeepsItAndTheBalance()
	{
		StartGame();
		var screen = Run("tap btn_settings.png", "wait 0.1");
		Assert.Contains("gui label Sound: (font size 20)", screen);
		Assert.Contains("gui label Quick Spin: (font size 20)", screen);
		Assert.Contains("sprite btn_mute.png", screen);

		Run("tap btn_audio.png", "tap btn_back.png");
		// The output length is recorded here so that only the spin's output is searched for audio
		// lines.
		var printed = Output.ToString().Length;
		screen = Run("tap btn_spin.png", "wait 6");
		Assert.DoesNotContain("Audio:", Output.ToString().Substring(printed));
		var afterSpin = Regex.Match(screen, "label BalanceLabel: .*").Value;

		// Restart quits and rebuilds the host on the same PlayerPrefs file, so whatever survives
		// must have been saved.
		Restart();
		screen = StartGame();
		Assert.Contains(afterSpin, screen);
		screen = Run("tap btn_settings.png");
		// The settings screen now shows btn_audio where it first showed btn_mute, so the sound
		// choice was kept.
		Assert.Contains("sprite btn_audio.png", screen);
	}

	[Fact]
	public void LockedQuickSpinBringsTheAlertAndUnlockOpensTheStore()
	{
		StartGame();
		var screen = Run("tap btn_settings.png", "tap switch_locked.png");
		Assert.Contains("dialog \"Feature Locked\"", screen);
		screen = Run("tap Cancel");
		Assert.Contains("sprite switch_locked.png", screen);

		// Unlock opens the store, which by default does not report a payment, so Quick Spin stays
		// locked.
		screen = Run("tap switch_locked.png", "tap Unlock", "wait 0.1");
		Assert.DoesNotContain("switch_locked.png", screen);
		Assert.Contains("text \"Quick Spin: locked\"", screen);
	}

	[Fact]
	public void BoughtQuickSpinStopsTheReelsSoonerAndIsSaved()
	{
		StartGame();
		((AndroidIAPManager)Game.IAPManager).AnswersPaid = true;
		// With the store set just above to answer paid, buying quick spin unlocks its switch.
		Run("tap btn_settings.png", "tap switch_locked.png", "tap Unlock", "tap store_quick_spin.png", "tap btn_back.png");
		var screen = Run("tap btn_settings.png", "tap switch_off.png");
		Assert.Contains("sprite switch_on.png", screen);
		Assert.True(MyPlayerPrefs.IsQuickSpinOn);

		// Two seconds is enough for the reels to stop and the spin button to return with quick
		// spin on; the other spin tests wait six.
		screen = Run("tap btn_back.png", "tap btn_spin.png", "wait 2");
		Assert.Contains("sprite btn_spin.png", screen);
	}

	[Fact]
	public void StoreAnswersUnpaidAndTheFeatureStaysLocked()
	{
		StartGame();
		// Choosing the locked $2.00 bet and then Unlock replaces the game screen with the store.
		var screen = Run("tap btn_bet.png", "tap $2.00", "tap btn_ok.png", "tap Unlock", "wait 0.1");
		Assert.Contains("text \"Quick Spin: locked\"", screen);
		Assert.Contains("text \"Autoplay: locked\"", screen);
		Assert.Contains("text \"Max Bet: locked\"", screen);
		Assert.DoesNotContain("BalanceLabel", screen);

		screen = Run("tap store_autoplay.png");
		// The store answers unpaid, so the purchase fails and nothing is saved.
		Assert.Contains("dialog \"Purchase Failed\"", screen);
		screen = Run("tap OK");
		Assert.Contains("text \"Autoplay: locked\"", screen);
		Assert.False(MyPlayerPrefs.IsAutoSpinUnlocked);

		screen = Run("tap btn_back.png");
		Assert.Contains("sprite btn_spin.png", screen);
		Assert.Contains("label BalanceLabel", screen);
	}

	[Fact]
	public void PaidFeaturesUnlockAutoplayAndMaxBet()
	{
		StartGame();
		((AndroidIAPManager)Game.IAPManager).AnswersPaid = true;
		// Both purchases go through while the store answers paid.
		var screen = Run("tap btn_autoplay.png", "tap 10", "tap btn_ok.png", "tap Unlock", "tap store_autoplay.png", "tap store_max_bet.png");
		Assert.Contains("text \"Autoplay: unlocked\"", screen);
		Assert.Contains("text \"Max Bet: unlocked\"", screen);

		screen = Run("tap btn_back.png", "tap btn_bet.png", "tap $2.00", "tap btn_ok.png");
		Assert.Contains("label BetPerLineLabel: $2.00", screen);
		screen = Run("tap btn_autoplay.png", "tap 10", "tap btn_ok.png", "wait 1");
		Assert.Contains("label MessageLabel: Autoplay 1 of 10", screen);
	}

	[Fact]
	public void QuitDispatchesTheHitsAndStopsTheSession()
	{
		StartGame();
		Run("tap btn_spin.png", "wait 6", "quit");
		// The Normal spin hit is printed before the session stops.
		Assert.Matches("Analytics: hit event Gameplay/Spin/Normal 1(.|\n)*Analytics: session stopped", Output.ToString());
	}
}
