// Stand-in for the engine's Flash UI runtime: whether a text field is static or takes input.
namespace Ixtarex.Engine.UI.Flash.Text
{
	public enum TextfieldType
	{
		Dynamic,
		Input
	}
}
