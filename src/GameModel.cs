/*
 * Holds the slot game's configuration and mutable state as a lazily created singleton reached
 * through SharedInstance. The constructor parses the reel strings into Symbol arrays, builds the
 * pay lines and pay table, and restores the balance from PlayerPrefs. PlayGame deducts the stake
 * before a spin, and CheckGameResult scores a grid of reel symbols, credits the win to Balance and
 * Win, and returns a GameResult for the caller to display. ChangeGameMath can swap the reel set
 * between the normal and free-game strips.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

public class GameModel
{
    private static GameModel instance;
    /// <summary>
    /// One comma-separated strip per reel; the constructor keeps only the first character of each
    /// entry to build a Symbol.
    /// </summary>
    private static readonly string[] REELS = new[] {
        "Q,D,B,A,N,T,D,C,S,B,Q,T,E,Q,C,A,Q,A,T,K,T,N,K,B,A,E,D,J,N,K,N,A,C,N,N,B,E,D,C,A,N,S,J,Q,T,N,J,Q,J,Q,C,B,K,A,Q,N,J,K,A,C,K,D,J,E,K,T,D,K,Z,E,A,N,K,J,A,S",
        "A,Q,T,K,T,A,D,J,T,J,A,J,A,Z,E,B,S,K,D,J,N,A,N,T,N,T,A,Q,J,N,J,E,A,Q,K,N,N,T,C,K,B,A,S,E,A,A,B,D,K,J,J,N,K,Q,N,D,C,Q,N,K,C,K,C,S,A,C,T,Q,B",
        "C,S,T,Q,E,A,K,S,N,K,E,A,T,Q,J,J,K,B,T,K,B,D,A,N,J,T,E,D,E,S,E,N,Q,A,N,K,C,Q,A,T,D,J,C,K,Q,J,K,D,J,D,Q,T,B,A,K,S,A,N,A,N,T,N,J,C,Q,A,T,K,J,A,Q,E,B,Z,A,J,A,N",
        "T,A,N,J,B,N,B,J,K,T,A,J,N,T,A,J,N,A,D,K,E,C,J,D,T,S,D,T,A,Z,A,T,J,Q,N,C,T,Q,K,A,K,Z,D,K,T,E,N,C,A,S,C,Q,B,K,A,Q,C,J,A,N,K,A,J,B,Q,T,K,E,Q",
        "A,J,Q,Z,A,E,A,S,N,A,D,Q,K,D,A,K,B,C,Z,J,D,A,E,D,K,B,A,Q,S,T,C,E,K,B,Q,Z,D,C,T,A,N,J,A,Z,A,E,B,C,K,E,S"
            };
    private static readonly string[] FREE_GAME_REELS = new[] {
        "Q,D,B,A,N,T,D,C,S,B,Q,T,E,Q,C,A,Q,A,T,K,T,N,K,B,A,E,D,J,N,K,N,A,C,N,N,B,E,D,C,A,N,S,J,Q,T,N,J,Q,J,Q,C,B,K,A,Q,N,J,K,A,C,K,D,J,E,K,T,D,K,Z,E,A,N,K,J,A,S",
        "A,Q,T,K,T,A,D,J,T,J,A,J,A,Z,E,B,S,K,D,J,N,A,N,T,N,T,A,Q,J,N,J,E,A,Q,K,N,N,T,C,K,B,A,S,E,A,A,B,D,K,J,J,N,K,Q,N,D,C,Q,N,K,C,K,C,S,A,C,T,Q,B",
        "C,S,T,Q,E,A,K,S,N,K,E,A,T,Q,J,J,K,B,T,K,B,D,A,N,J,T,E,D,E,S,E,N,Q,A,N,K,C,Q,A,T,D,J,C,K,Q,J,K,D,J,D,Q,T,B,A,K,A,N,A,N,T,N,J,C,Q,A,T,K,J,A,Q,E,B,Z,A,J,A,N",
        "T,A,N,J,B,N,B,J,K,T,A,J,N,T,A,J,N,A,D,K,E,C,J,D,T,S,D,T,A,Z,A,T,J,Q,N,C,T,Q,K,A,K,Z,D,K,T,E,N,C,A,S,C,Q,B,K,A,Q,C,J,A,N,K,A,J,B,Q,T,K,E,Q",
        "A,J,Q,Z,A,E,A,N,A,D,Q,K,D,A,K,B,C,Z,J,D,A,E,D,K,B,A,Q,T,C,E,K,B,Q,Z,D,C,T,A,N,J,A,Z,A,E,B,C,K,E,S"
            };
    /// <summary>
    /// Twenty-five pay lines; each gives, for each of the five reels, the row index 0 to 2 of the
    /// symbol the line crosses.
    /// </summary>
    private static readonly int[][] PAY_LINES = new[] {
        new[] { 1, 1, 1, 1, 1 }, new[] { 2, 2, 2, 2, 2 }, new[] { 0, 0, 0, 0, 0 }, new[] { 2, 1, 0, 1, 2 }, new[] { 0, 1, 2, 1, 0 },
        new[] { 2, 2, 1, 2, 2 }, new[] { 0, 0, 1, 0, 0 }, new[] { 1, 0, 0, 0, 1 }, new[] { 1, 2, 2, 2, 1 }, new[] { 2, 1, 1, 1, 2 },
        new[] { 0, 1, 1, 1, 0 }, new[] { 2, 1, 2, 1, 2 }, new[] { 0, 1, 0, 1, 0 }, new[] { 1, 2, 1, 2, 1 }, new[] { 1, 0, 1, 0, 1 },
        new[] { 1, 1, 2, 1, 1 }, new[] { 1, 1, 0, 1, 1 }, new[] { 2, 0, 2, 0, 2 }, new[] { 0, 2, 0, 2, 0 }, new[] { 1, 2, 0, 2, 1 },
        new[] { 1, 0, 2, 0, 1 }, new[] { 2, 2, 0, 2, 2 }, new[] { 0, 0, 2, 0, 0 }, new[] { 2, 0, 0, 0, 2 }, new[] { 0, 2, 2, 2, 0 }
    };
    /// <summary>
    /// Entry i is registered in PayTable under key i and maps a run length to a pay multiple.
    /// </summary>
    private static readonly Dictionary<int, int>[] PAY_TABLE = new [] {
        new Dictionary<int, int>() { { 5, 0 }, { 4, 0 }, { 3, 0 }, { 2, 0 } },
        new Dictionary<int, int>() { { 5, 1000 }, { 4, 750 }, { 3, 250 } },
        new Dictionary<int, int>() { { 5, 500 }, { 4, 250 }, { 3, 100 } },
        new Dictionary<int, int>() { { 5, 400 }, { 4, 100 }, { 3, 20 } },
        new Dictionary<int, int>() { { 5, 400 }, { 4, 100 }, { 3, 20 } },
        new Dictionary<int, int>() { { 5, 300 }, { 4, 50 }, { 3, 20 } },
        new Dictionary<int, int>() { { 5, 300 }, { 4, 50 }, { 3, 20 } },
        new Dictionary<int, int>() { { 5, 200 }, { 4, 25 }, { 3, 15 } },
        new Dictionary<int, int>() { { 5, 200 }, { 4, 25 }, { 3, 15 } },
        new Dictionary<int, int>() { { 5, 150 }, { 4, 20 }, { 3, 10 }, { 2, 5 } },
        new Dictionary<int, int>() { { 5, 150 }, { 4, 20 }, { 3, 10 }, { 2, 5 } },
        new Dictionary<int, int>() { { 5, 100 }, { 4, 20 }, { 3, 10 } },
    };
	
    /// <summary>
    /// Maps the number of scatters on the grid to free games awarded: 3 give 10, 4 give 15, 5 give
    /// 20.
    /// </summary>
    private static readonly Dictionary<int, int> FREE_GAME_TABLE = new Dictionary<int, int>() { { 5, 20 }, { 4, 15 }, { 3, 10 } };
    private static readonly string[] MESSAGES = new[] { "WIN 10, 15 or 20 Free Games!!", "LOOK for 3 or more CHEST", "WIN BIG prizes!" };
    private static readonly int NUMBER_OF_LINES = 25;
    private static readonly decimal[] BETS = {
        10m, 5m, 2m, 1m, 0.50m, 0.2m, 0.1m, 0.05m, 0.01m
    };
    private static readonly int[] NUMBER_OF_AUTOPLAYS = { 500, 250, 100, 50, 25, 10, 5, 0 };
    /// <summary>
    /// Each test case lists one stopping index per reel, in reel order.
    /// </summary>
    private static readonly TestCase[] TEST_CASES = {
        new TestCase { Name = "Free Games", StoppingIndexes = new[] { 8, 16, 20, 0, 48 } },
        new TestCase { Name = "Wild 23", StoppingIndexes = new[] { 9, 13, 72, 0, 0 }},
        new TestCase { Name = "Scatter 12", StoppingIndexes = new[] { 9, 16, 0, 0, 0 }},
        new TestCase { Name = "Scatter 13", StoppingIndexes = new[] { 17, 0, 20, 0, 0 }},
        new TestCase { Name = "Scatter 15", StoppingIndexes = new[] { 17, 0, 0, 0, 33 }},
        new TestCase { Name = "Scatter 34", StoppingIndexes = new[] { 0, 0, 22, 30, 0 }},
        new TestCase { Name = "Scatter 45", StoppingIndexes = new[] { 0, 0, 0, 30, 33 }},
        new TestCase { Name = "Scatter 12345", StoppingIndexes = new[] { 18, 30, 20, 30, 33 }},
    };
    public readonly bool UseDifferentMathsInFreeGames = false;
    public readonly bool HasExpandingReelsInFreeGames = false;

    private GameModel()
    {
        Symbols = REELS.Select(r => r.Split(',').Select(s => new Symbol(s[0])).ToArray()).ToArray();
        var lines = new List<PayLine>();
        for (var i = 0; i < PAY_LINES.Length; i++)
        {
            // Pay lines are numbered from 1 while the array is indexed from 0.
            lines.Add(new PayLine(i + 1, PAY_LINES[i]));
        }
        PayLines = lines.ToArray();
        // Set up the pay table
        PayTable = new PayTable();
        for (var i = 0; i < PAY_TABLE.Length; i++)
        {
            PayTable.Add(i, PAY_TABLE[i]);
        }
        PayTable.SetFreeGameTable(FREE_GAME_TABLE);
        // Set up initial dynamic values
        if (PlayerPrefs.HasKey("balance")) {
            Balance = (decimal)PlayerPrefs.GetFloat("balance");
        }
        // A missing key leaves Balance at 0, so both that and a stored value of zero or less start
        // play at 1000.
        if (Balance <= 0) Balance = 1000;
        BetPerLine = 0.10m;
        NumberOfLinesBetted = NUMBER_OF_LINES;
        SelectedNumberOfAutoplays = 5;
        Win = 0;
        // Free-game wins are multiplied by this in CalculateWin.
        FreeGameWinMultiplier = 3;
    }

    public TestCase[] TestCases
    {
        get { return TEST_CASES; }
    }

    public Symbol[][] Symbols { get; private set; }
    public PayLine[] PayLines { get; private set; }
    public PayTable PayTable { get; private set; }
    private decimal _balance;

    public decimal Balance { 
        get { 
            return _balance;
        } 
        set {
            // Every assignment, including the deductions and credits in PlayGame and
            // CheckGameResult, is written to PlayerPrefs at once as a float.
            _balance = value;
            PlayerPrefs.SetFloat("balance", (float)_balance);
        }
    }

    public decimal BetPerLine { get; private set; }
    public int NumberOfLinesBetted { get; private set; }
    public decimal Win { get; private set; }
    
    /// <summary>
    /// Total stake per spin; with the defaults 0.10 × 25 = 2.50.
    /// </summary>
    public decimal Bet { get { return BetPerLine * NumberOfLinesBetted; } }
    public int FreeGameWinMultiplier { get; private set; }

    #region Extra properties

    public string[] ScrollingMessages { get { return MESSAGES; } }
    public int NumberOfLines { get { return NUMBER_OF_LINES; } }
    public decimal[] Bets { get { return BETS; } }

    public int[] NumberOfAutoplays { get { return NUMBER_OF_AUTOPLAYS; } }

    public int SelectedNumberOfAutoplays { get; set; }

    #endregion

    #region Test

    public TestCase SelectedTestCase { get; set; }

    #endregion

    public GoogleAnalyticsV3 GoogleAnalytics { get; set; }

    #region Game logic

    public static GameModel SharedInstance
    {
        get
        {
            // Created on first access; every caller then shares this one instance and its state.
            if (instance == null) instance = new GameModel();
            return instance;
        }
    }

    public void PlayGame()
    {
        // Deducts the whole stake and clears Win before the reels are scored.
        Balance -= Bet;
        Win = 0;
    }

    public GameResult CheckGameResult(Symbol[][] symbols, bool isFreeGame = false)
    {
        var result = new GameResult();

        // Check for each pay line
        foreach (var payLine in PayLines.Take(NumberOfLinesBetted))
        {
            var winingSymbols = payLine.FindSymbolsOnLine(symbols);
            // Skip if starts with Scatter symbol
            if (winingSymbols[0].IsScatter) continue;
            // Calculate prizes
            var recurrenceSymbols = FindRecurrenceSymbols(winingSymbols).ToArray();
            // The plain run counts the leading symbols that match the first one; its pay is looked
            // up by that first symbol and the run length.
            var pay = PayTable.GetPay(recurrenceSymbols[0], recurrenceSymbols.Length);
            // With wilds on the line a second run substitutes them for the main symbol and wins
            // ties. If X is not a scatter and a wild is not IsSameAs X, [Wild, Wild, X, X, Y]
            // gives a substituted run of four X.
            if (winingSymbols.Any(s => s.IsWild)) // has wild
            {
                var wildRecurrenceSymbols = FindRecurrenceSymbols(winingSymbols, true).ToArray();
                var wildRecurrencePay = PayTable.GetPay(wildRecurrenceSymbols[0], wildRecurrenceSymbols.Length);
                if (wildRecurrencePay >= pay)
                {
                    recurrenceSymbols = wildRecurrenceSymbols;
                    pay = wildRecurrencePay;
                }
            }
            if (pay > 0)
            {
                // The stored symbols are the line's real ones, wilds included, cut to the length
                // of the winning run.
                var recurrenceWinSymbols = winingSymbols.Take(recurrenceSymbols.Length).ToArray();
                result.AddLine(payLine, recurrenceWinSymbols, pay);
            }
        }
        
        // Check for scatter symbols
        var scatterSymbols = symbols.SelectMany(s => s).Where(s => s.IsScatter).ToArray();
        if (scatterSymbols.Length > 0)
        {
            result.ScatterWin = PayTable.GetPay(scatterSymbols[0], scatterSymbols.Length);
            if (result.ScatterWin > 0) result.ScatterSymbols = scatterSymbols;
            result.FreeGamesTriggered = PayTable.GetNumberFreeGame(scatterSymbols.Length);
            if (result.FreeGamesTriggered > 0) result.FreeGameSymbols = scatterSymbols;
        }
        // Free games add to the running Win for the feature while a normal spin replaces it; a
        // zero win leaves Win and Balance untouched.
        var totalWin = CalculateWin(result, isFreeGame);
        if (totalWin > 0)
        {
            if (isFreeGame) Win += totalWin;
            else Win = totalWin;
            Balance += totalWin;
        }

        result.TotalWin = totalWin;
        // For example a 7.00 win on a 2.50 bet gives 2.8.
        result.WinBetRatio = (float)(totalWin / Bet);
        return result;
    }

    private decimal CalculateWin(GameResult gameResult, bool isFreeGame)
    {
        // Line pays multiply the bet per line, scatter pays the whole bet. At 0.10 per line on 25
        // lines, a line pay of 20 gives 2.00 and a scatter pay of 2 adds 5.00, total 7.00, or
        // 21.00 in a free game with multiplier 3.
        var win = gameResult.WinLines.Sum(l => l.Pay * BetPerLine);
        if (gameResult.ScatterWin > 0)
        {
            win += gameResult.ScatterWin * Bet;
        }
        if (isFreeGame)
        {
            win *= FreeGameWinMultiplier;
        }
        return win;
    }

    private IEnumerable<Symbol> FindRecurrenceSymbols(Symbol[] symbols, bool substituteWildSymbol = false)
    {
        var mainSymbol = substituteWildSymbol ? FindMainSymbol(symbols) : symbols[0];
        foreach (var symbol in symbols)
        {
            if (symbol.IsSameAs(mainSymbol))
            {
                yield return symbol;
                continue;
            }
            // A wild yields the main symbol in its place unless the main symbol is a scatter; any
            // other mismatch ends the run, so only leading symbols count.
            if (substituteWildSymbol && symbol.IsWild && !mainSymbol.IsScatter)
            {
                yield return mainSymbol;
                continue;
            }
            yield break;
        }
    }

    /// <summary>
    /// Chooses what wilds stand for: the first symbol if it is not wild, else the first non-wild,
    /// except that an all-wild line or a scatter as first non-wild keeps the leading wild.
    /// </summary>
    private Symbol FindMainSymbol(Symbol[] symbols)
    {
        if (!symbols[0].IsWild) return symbols[0];
        var firstNonWildSymbol = symbols.FirstOrDefault(s => !s.IsWild);
        if (firstNonWildSymbol == null) return symbols[0];
        if (firstNonWildSymbol.IsScatter) return symbols[0];
        return firstNonWildSymbol;
    }

    public void ChangeBetPerLine(decimal newBet)
    {
        BetPerLine = newBet;
    }

    public void ChangeBetNumberOfLines(int newValue)
    {
        NumberOfLinesBetted = newValue;
    }

    public void ChangeGameMath(GameMode mode)
    {
        // Without the flag nothing happens and the current Symbols stay in use.
        if (UseDifferentMathsInFreeGames)
        {
            foreach (var symbolLine in Symbols)
            {
                foreach (var symbol in symbolLine)
                {
                    // Each old symbol's sprite is destroyed before the arrays are replaced.
                    symbol.Sprite.destroy();
                }
            }
            // Any mode other than FreeGame selects the normal strips.
            var reels = mode == GameMode.FreeGame ? FREE_GAME_REELS : REELS;
            Symbols = reels.Select(r => r.Split(',').Select(s => new Symbol(s[0])).ToArray()).ToArray();
        }
    }

    #endregion

    /// <summary>
    /// Returns the unparsed strip for a reel from the normal set; GetFreeGameReel does the same for
    /// the free-game set.
    /// </summary>
    public string GetReel(int index)
    {
        return REELS[index];
    }

    public string GetFreeGameReel(int index)
    {
        return FREE_GAME_REELS[index];
    }
}
