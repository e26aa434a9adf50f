/*
 * Checks that ThaiNonBreakingSpaceBeforeRule turns the tab before the mark into U+00A0 and leaves
 * text without a gap unchanged.
 */
using Ixtarex.Engine;
using Xunit;

namespace Tests.Engine
{
	public class TextTests
	{
		[Theory]
		[InlineData("ดี\tๆ และ ดี", "ดี\u00A0ๆ และ ดี")]
		[InlineData("ดีๆ", "ดีๆ")]
		public void ThaiRuleKeepsTheRepetitionMarkOnTheLineOfTheWordBeforeIt(string input, string expected)
		{
			Assert.Equal(expected, new ThaiNonBreakingSpaceBeforeRule().ApplyRule(input));
		}
	}
}
