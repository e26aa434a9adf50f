// Stand-in for the engine runtime's localization: the languages it knows (their codes), and the
// characters its language rules use.
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	public class LanguageInfo : Culture
	{
		public const string NBSP = "\u00A0";

		public static readonly LanguageInfo English = new LanguageInfo("en", "English", "English");
		public static readonly LanguageInfo French = new LanguageInfo("fr", "French", "Français");
		public static readonly LanguageInfo German = new LanguageInfo("de", "German", "Deutsch");
		public static readonly LanguageInfo Italian = new LanguageInfo("it", "Italian", "Italiano");
		public static readonly LanguageInfo Indonesian = new LanguageInfo("id", "Indonesian", "Bahasa Indonesia");
		public static readonly LanguageInfo Turkish = new LanguageInfo("tr", "Turkish", "Türkçe");
		public static readonly LanguageInfo Russian = new LanguageInfo("ru", "Russian", "Русский");
		public static readonly LanguageInfo ArabicModernStandard = new LanguageInfo("ar", "ArabicModernStandard", "العربية");
		public static readonly LanguageInfo Thai = new LanguageInfo("th", "Thai", "ไทย");
		public static readonly LanguageInfo Japanese = new LanguageInfo("ja", "Japanese", "日本語");
		public static readonly LanguageInfo Korean = new LanguageInfo("ko", "Korean", "한국어");
		public static readonly LanguageInfo ChineseSimplifiedMandarin = new LanguageInfo("zh-hans", "ChineseSimplifiedMandarin", "简体中文");
		public static readonly LanguageInfo Spanish = new LanguageInfo("es", "Spanish", "Español");
		public static readonly LanguageInfo Portuguese = new LanguageInfo("pt", "Portuguese", "Português");
		public static readonly LanguageInfo ChineseTraditionalCantonese = new LanguageInfo("zh-hant", "ChineseTraditionalCantonese", "繁體中文");

		public static readonly List<LanguageInfo> Languages = new List<LanguageInfo>
		{
			English, French, German, Italian, Indonesian, Turkish, Russian, ArabicModernStandard, Thai, Japanese, Korean,
			ChineseSimplifiedMandarin, ChineseTraditionalCantonese,
		};

		public LanguageInfo(string languageCode) : base(languageCode)
		{
		}

		public LanguageInfo(string languageCode, string exonym, string endonym) : base(languageCode)
		{
			Exonym = exonym;
			Endonym = endonym;
		}

		/// <summary>Whether the game can be played in it (one of Languages).</summary>
		public bool Supported => Languages.Contains(this);

		/// <summary>The language's name in English, and in the language itself.</summary>
		public string Exonym { get; }

		public string Endonym { get; }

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
