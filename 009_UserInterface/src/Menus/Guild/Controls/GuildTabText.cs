using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;

namespace UserInterface.Menus.Guild.Controls
{
	/// <summary>
	/// The plain text field GuildInfo's tabs are laid out with.
	/// </summary>
	internal static class GuildTabText
	{
		public static TextBase Create(string name, float x, float y, float width, int fontSize)
		{
			return new TextBase
			{
				Name = name,
				X = x,
				Y = y,
				Width = width,
				FontName = "BebasNeue",
				FontSize = fontSize,
				TextColor = 15396086u,
				UseDefaultShadow = false,
				Align = TextFormatAlign.Left
			};
		}
	}
}
