namespace Game
{
	/// <summary>
	/// A number written as its English word, as localization keys name them ("gacha.five_star").
	/// </summary>
	public static class NumberWordExtensions
	{
		static readonly string[] words = { "zero", "one", "two", "three", "four", "five", "six", "seven", "eight", "nine", "ten" };

		// Numbers past ten stay in digits.
		public static string ToWord(this int value)
		{
			return value >= 0 && value < words.Length ? words[value] : value.ToString();
		}
	}
}
