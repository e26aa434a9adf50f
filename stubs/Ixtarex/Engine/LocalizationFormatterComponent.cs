// Stand-in for the engine runtime's localization formatter: how a localized string's parameters
// are written ("{name}" or "{format|name}").
namespace Ixtarex.Engine
{
	public class LocalizationFormatterComponent : Component
	{
		/// <summary>
		/// Separates a parameter's format from its name inside the braces.
		/// </summary>
		public char NumberedStringSeparator { get; set; } = '|';
	}
}
