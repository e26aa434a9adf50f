using Newtonsoft.Json.Linq;

namespace Game
{
	public partial class PlayerProfileComponent
	{
		// The language of the texts that the profile sends (its device's language).
		private string GetLanguage()
		{
			return World?.Localization?.Language?.LanguageCode ?? Ixtarex.Engine.LanguageInfo.English.LanguageCode;
		}
	}
}
