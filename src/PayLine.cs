using System.Linq;

/// <summary>
/// A pay line: the row to read on each reel, from the first reel to the last.
/// </summary>
public class PayLine
{
    public PayLine(int number, int[] rows)
    {
        Number = number;
        Rows = rows;
    }

    public int Number { get; private set; }

    public int[] Rows { get; private set; }

    /// <summary>
    /// Symbols are read as [reel][row].
    /// </summary>
    public Symbol[] FindSymbolsOnLine(Symbol[][] symbols)
    {
        return Rows.Select((row, reel) => symbols[reel][row]).ToArray();
    }
}
