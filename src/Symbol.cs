using UnityEngine;

/// <summary>
/// One symbol of a reel strip, named by its letter. Its index is its row of the pay table.
/// </summary>
public class Symbol
{
    /// <summary>
    /// The letters in pay table order: Z, the wild, pays nothing of its own, and S is the scatter
    /// chest.
    /// </summary>
    private static readonly string LETTERS = "ZBECDTQJNSKA";

    public static readonly Symbol Wild = new Symbol('Z');

    public Symbol(char letter)
    {
        Name = letter.ToString();
        Index = LETTERS.IndexOf(letter);
    }

    public int Index { get; private set; }

    public string Name { get; private set; }

    public string ImageName { get { return string.Format("symbol_{0}.png", Name); } }

    public TLUISprite Sprite { get; set; }

    public bool IsWild { get { return IsSameAs(Wild); } }

    public bool IsScatter { get { return Name == "S"; } }

    public bool IsSameAs(Symbol other)
    {
        return Index == other.Index;
    }
}
