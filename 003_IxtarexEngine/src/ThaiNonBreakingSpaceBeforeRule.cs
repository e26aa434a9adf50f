/*
 * Replaces any whitespace character before the Thai repetition mark ๆ with LanguageInfo.NBSP,
 * keeping the mark attached to the preceding word.
 */
using System;
using System.Text.RegularExpressions;

namespace Ixtarex.Engine
{
	public class ThaiNonBreakingSpaceBeforeRule : IGramticalRule
	{
		public const string Pattern = "\\s[ๆ]";

		private static readonly Regex Regex = new Regex("\\s[ๆ]");

		public static string Evaluator(Match match)
		{
			// Substring(1) drops the one matched whitespace character, so " ๆ" becomes NBSP
			// followed by "ๆ".
			return LanguageInfo.NBSP + match.Value.Substring(1);
		}

		public string ApplyRule(string str)
		{
			return ThaiNonBreakingSpaceBeforeRule.Regex.Replace(str, ThaiNonBreakingSpaceBeforeRule.Evaluator);
		}
	}
}
