using System.Collections.Generic;

/// <summary>
/// Pays per line by symbol index and run length, and free games by number of scatters. A count
/// that the table lacks pays nothing.
/// </summary>
public class PayTable
{
    private readonly Dictionary<int, Dictionary<int, int>> pays = new Dictionary<int, Dictionary<int, int>>();
    private Dictionary<int, int> freeGameTable = new Dictionary<int, int>();

    public void Add(int symbolIndex, Dictionary<int, int> symbolPays)
    {
        pays[symbolIndex] = symbolPays;
    }

    public void SetFreeGameTable(Dictionary<int, int> table)
    {
        freeGameTable = table;
    }

    public int GetPay(Symbol symbol, int count)
    {
        Dictionary<int, int> symbolPays;
        return pays.TryGetValue(symbol.Index, out symbolPays) ? ValueOrZero(symbolPays, count) : 0;
    }

    public int GetNumberFreeGame(int count)
    {
        return ValueOrZero(freeGameTable, count);
    }

    private static int ValueOrZero(Dictionary<int, int> table, int count)
    {
        int value;
        return table.TryGetValue(count, out value) ? value : 0;
    }
}
