// Stand-in for the engine runtime's localization: the world's language, and the handlers awaited
// when it changes.
using System;
using System.Threading.Tasks;

namespace Ixtarex.Engine
{
	public partial class LocalizationComponent : Component
	{
		public LanguageInfo Language { get; protected set; } = LanguageInfo.English;

		public Culture Culture => Language;

		/// <summary>
		/// Whether the player must pick a language before logging in (none is chosen yet).
		/// </summary>
		public bool LanguagePromptNeeded { get; set; }

		public event Func<Culture, Task> LanguageChangedAsync;

		public delegate void LanguageChangedDelegate(Culture from, Culture to);

		/// <summary>Raised when the language changes, with the former one and the new one.</summary>
		public event LanguageChangedDelegate LanguageChanged;

		public async Task<SetLanguageResult> SetLanguageAsync(LanguageInfo language, System.Threading.CancellationToken ct)
		{
			if (language == null)
				return SetLanguageResult.UnknownLanguage;
			ct.ThrowIfCancellationRequested();
			await SetLanguage(language);
			return SetLanguageResult.OK;
		}

		/// <summary>
		/// Loads the texts of a language (the current one when none is given) and switches to it.
		/// </summary>
		public Task UpdatePack(LanguageInfo language)
		{
			return SetLanguage(language ?? Language);
		}

		public async Task SetLanguage(LanguageInfo language)
		{
			LanguageInfo from = Language;
			Language = language;
			LanguageChanged?.Invoke(from, language);
			var handlers = LanguageChangedAsync;
			if (handlers == null)
				return;
			foreach (Func<Culture, Task> handler in handlers.GetInvocationList())
				await handler(language);
		}
	}
}
