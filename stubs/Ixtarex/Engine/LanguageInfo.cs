// Stand-in for the engine runtime's text layout: the characters its language rules use.
namespace Ixtarex.Engine
{
	public static class LanguageInfo
	{
		public const string NBSP = "\u00A0";
	}
}
