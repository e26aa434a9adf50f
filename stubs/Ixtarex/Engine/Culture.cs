// Stand-in for the engine runtime's localization: a language (its code, such as "en").
namespace Ixtarex.Engine
{
	public class Culture
	{
		public Culture(string languageCode)
		{
			LanguageCode = languageCode;
		}

		public string LanguageCode { get; private set; }

		/// <summary>
		/// The known language of the code, or null.
		/// </summary>
		public LanguageInfo Language => this as LanguageInfo ?? LanguageInfo.FindLanguage(LanguageCode);
	}
}
