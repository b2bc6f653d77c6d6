/// <summary>
/// A named set of stopping indexes, one for each reel, for test spins.
/// </summary>
public class TestCase
{
    public string Name { get; set; }

    public int[] StoppingIndexes { get; set; }
}
