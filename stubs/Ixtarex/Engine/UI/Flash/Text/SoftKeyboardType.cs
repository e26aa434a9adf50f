// Stand-in for the engine's Flash UI runtime: the kind of on-screen keyboard a text field asks for
// (the device shows it; there is none here).
namespace Ixtarex.Engine.UI.Flash.Text
{
	public enum SoftKeyboardType
	{
		NORMAL,
		NUMERIC,
		Decimal,
		Text = NORMAL
	}
}
