/*
 * Checks GameModel.CheckGameResult on hand-built grids, outside any spin. Grid turns three row
 * strings into five reels of symbols, so each test spells out a board. Results are compared in
 * line-bet or total-bet multiples and in balance and Win totals.
 */
using System.Linq;
using Xunit;

/// <summary>
/// The scoring rules that a spin rests on, on grids given top row first, at 0.10 a line on 25 lines.
/// </summary>
public class RulesTests : HostTest
{
	private static Symbol[][] Grid(string top, string middle, string bottom)
	{
		// Each reel array runs bottom, middle, top, so index 0 is the bottom row.
		return Enumerable.Range(0, 5).Select(reel => new[] { bottom[reel], middle[reel], top[reel] }.Select(c => new Symbol(c)).ToArray()).ToArray();
	}

	[Fact]
	public void AWildExtendsTheRunOfTheSymbolAfterIt()
	{
		var result = Model.CheckGameResult(Grid("QTJNK", "ZZBBA", "KJNTQ"));
		var line = result.WinLines.Single(l => l.LineNumber == 1);
		Assert.Equal(750, line.Pay);
		Assert.Equal("ZZBB", string.Concat(line.WiningSymbols.Select(s => s.Name)));
		Assert.True(result.HasWildSymbol);
	}

	[Fact]
	public void ThreeScattersPayOnTheTotalBetAndTriggerFreeGames()
	{
		var balance = Model.Balance;
		var result = Model.CheckGameResult(Grid("SQJNK", "ATSBQ", "KJNTS"));
		// The three scatters are at top reel 0, middle reel 2 and bottom reel 4. They pay 10 times
		// the 2.50 total bet, which gives the 25 below.
		Assert.Equal(10, result.ScatterWin);
		Assert.Equal(10, result.FreeGamesTriggered);
		Assert.Equal(3, result.FreeGameSymbols.Length);
		Assert.Equal(25m, result.TotalWin);
		Assert.Equal(balance + 25m, Model.Balance);
	}

	[Fact]
	public void FreeGamesTripleTheWinAndAddItUp()
	{
		Model.CheckGameResult(Grid("SQJNK", "ATSBQ", "KJNTS"), true);
		var result = Model.CheckGameResult(Grid("SQJNK", "ATSBQ", "KJNTS"), true);
		Assert.Equal(75m, result.TotalWin);
		// Each free-game call pays 25 × 3 = 75, and two calls total 150 in Win.
		Assert.Equal(150m, Model.Win);
	}

	[Fact]
	public void ALineThatStartsWithAScatterPaysNothing()
	{
		var result = Model.CheckGameResult(Grid("QTJNK", "SAAAA", "KJNTQ"));
		Assert.Empty(result.WinLines);
		Assert.Equal(0, result.ScatterWin);
	}

	[Fact]
	public void ACountThatThePayTableLacksPaysNothing()
	{
		// Six scatters, three each in the top and middle rows, is a count with no pay table entry.
		var result = Model.CheckGameResult(Grid("SSSNK", "SSSBQ", "KJNTQ"));
		Assert.Equal(0, result.ScatterWin);
		Assert.Equal(0, result.FreeGamesTriggered);
	}
}
