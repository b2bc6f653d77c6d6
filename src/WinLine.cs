/// <summary>
/// A pay line that won: the run of symbols from the left and its pay per line bet.
/// </summary>
public class WinLine
{
    public WinLine(PayLine payLine, Symbol[] winingSymbols, int pay)
    {
        LineNumber = payLine.Number;
        WiningSymbols = winingSymbols;
        Pay = pay;
    }

    public int LineNumber { get; private set; }

    public Symbol[] WiningSymbols { get; private set; }

    public int Pay { get; private set; }
}
