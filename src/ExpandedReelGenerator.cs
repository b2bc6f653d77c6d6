/*
 * Randomly chooses which of five reels, indexed 0 to 4, get expanded, and returns their indices.
 */
using System.Collections.Generic;

public class ExpandedReelGenerator
{
	private static readonly System.Random random = new System.Random ();

	public ExpandedReelGenerator ()
	{
	}

	public int[] NextExpandedReels()
	{
		int randomExpandedReels = this.NumberOfExpandedReels ();

		if (randomExpandedReels == 3) {
			return new int[]{0, 2, 4};
		} else if (randomExpandedReels == 1) {
			return new int[]{ RandomIndex() };
		} else if (randomExpandedReels == 2) {
			List<int> numbers = new List<int>{0, 1, 2, 3, 4};
			int firstNumber = numbers.RandomItem ();
			// Removing the first pick makes sure the two indices differ.
			numbers.Remove (firstNumber);
			int secondNumber = numbers.RandomItem ();
			return new int[]{firstNumber, secondNumber};
		} else {
			return new int[]{};
		}
	}

	private int NumberOfExpandedReels ()
	{
		int rand = random.Next (100);
		int numberOfExpandedReels;
		// Next(100) yields 0 to 99, so three reels has a 2% chance (98 and 99), two reels 14%, one
		// reel 63% and none 21%.
		if (rand > 97) {
			numberOfExpandedReels = 3;
		} else if (rand >= 84) {
			numberOfExpandedReels = 2;
		} else if (rand >= 21) {
			numberOfExpandedReels = 1;
		} else {
			numberOfExpandedReels = 0;
		}
		return numberOfExpandedReels;
	}

	private int RandomIndex()
	{
		return random.Next (5);
	}
}
