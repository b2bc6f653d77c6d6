/*
 * Collects one spin's outcome: the model adds each paying line through AddLine and sets the
 * scatter, free-game and total fields. WinLines copies the internal list into a new array on every
 * read, and HasWildSymbol scans those copies.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameResult
{
    private IList<WinLine> winLines;

    public GameResult()
    {
        winLines = new List<WinLine>();
    }

    public int[] SymbolIndexes { get; set; }

    public int ScatterWin { get; set; }

    public Symbol[] ScatterSymbols { get; set; }

    public int FreeGamesTriggered { get; set; }

    public Symbol[] FreeGameSymbols { get; set; }

    public WinLine[] WinLines { get { return winLines.ToArray(); } }

    public bool HasWildSymbol
    {
        get { return WinLines.SelectMany(l => l.WiningSymbols).Any(s => s.IsWild); }
    }

    public void AddLine(PayLine payLine, Symbol[] winingSymbols, int pay)
    {
        winLines.Add(new WinLine(payLine, winingSymbols, pay));
    }

    public decimal TotalWin { get; set; }
    public float WinBetRatio { get; set; }
}
