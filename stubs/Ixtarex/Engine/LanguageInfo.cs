// Stand-in for the engine runtime's localization: the languages it knows (their codes), and the
// characters its language rules use.
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	public class LanguageInfo : Culture
	{
		public const string NBSP = "\u00A0";

		public static readonly LanguageInfo English = new LanguageInfo("en");
		public static readonly LanguageInfo French = new LanguageInfo("fr");
		public static readonly LanguageInfo German = new LanguageInfo("de");
		public static readonly LanguageInfo Italian = new LanguageInfo("it");
		public static readonly LanguageInfo Indonesian = new LanguageInfo("id");
		public static readonly LanguageInfo Turkish = new LanguageInfo("tr");
		public static readonly LanguageInfo Russian = new LanguageInfo("ru");
		public static readonly LanguageInfo ArabicModernStandard = new LanguageInfo("ar");
		public static readonly LanguageInfo Thai = new LanguageInfo("th");
		public static readonly LanguageInfo Japanese = new LanguageInfo("ja");
		public static readonly LanguageInfo Korean = new LanguageInfo("ko");
		public static readonly LanguageInfo ChineseSimplifiedMandarin = new LanguageInfo("zh-hans");
		public static readonly LanguageInfo ChineseTraditionalCantonese = new LanguageInfo("zh-hant");

		public static readonly List<LanguageInfo> Languages = new List<LanguageInfo>
		{
			English, French, German, Italian, Indonesian, Turkish, Russian, ArabicModernStandard, Thai, Japanese, Korean,
			ChineseSimplifiedMandarin, ChineseTraditionalCantonese,
		};

		public LanguageInfo(string languageCode) : base(languageCode)
		{
		}

		/// <summary>
		/// How a number with decimals is written in the language.
		/// </summary>
		public string DoubleNumberFormat { get; set; } = "0.##";

		/// <summary>
		/// The language's code as the online platform names it.
		/// </summary>
		public string LanguageFromFederation => LanguageCode;

		/// <summary>
		/// The language of the code (any case), or fallback when none has it.
		/// </summary>
		public static LanguageInfo FindLanguage(string languageCode, LanguageInfo fallback = null)
		{
			return Languages.Find(x => string.Equals(x.LanguageCode, languageCode, System.StringComparison.OrdinalIgnoreCase)) ?? fallback;
		}
	}
}
