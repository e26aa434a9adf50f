// Stand-in for the engine runtime's localization: how a change of language ended.
namespace Ixtarex.Engine
{
	public enum SetLanguageResult
	{
		OK,
		UnknownLanguage,
	}
}
