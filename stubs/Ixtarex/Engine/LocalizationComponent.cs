// Stand-in for the engine runtime's localization: the world's language, and the handlers awaited
// when it changes.
using System;
using System.Threading.Tasks;

namespace Ixtarex.Engine
{
	public class LocalizationComponent : Component
	{
		public Culture Language { get; private set; } = new Culture("en");

		public event Func<Culture, Task> LanguageChangedAsync;

		public async Task SetLanguage(Culture language)
		{
			Language = language;
			var handlers = LanguageChangedAsync;
			if (handlers == null)
				return;
			foreach (Func<Culture, Task> handler in handlers.GetInvocationList())
				await handler(language);
		}
	}
}
