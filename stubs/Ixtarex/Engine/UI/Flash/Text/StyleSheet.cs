// Stand-in for the engine's Flash UI runtime: the style sheet of HTML text.
namespace Ixtarex.Engine.UI.Flash.Text
{
	public class StyleSheet
	{
	}
}
