/// <summary>
/// Names the four picker kinds: lines, bets, autoplay and test.
/// </summary>
public enum PickerType
{
    Lines, Bets, Autoplay, Test
}
