// Stand-in for the engine runtime's input: the buttons, sticks and pad directions of a gamepad.
namespace Ixtarex.Engine.Gamepad
{
	public enum InputSource
	{
		A,
		B,
		X,
		Y,
		LB,
		LT,
		LSB,
		RB,
		RT,
		RSB,
		S,
		DU,
		DD,
		DL,
		DR,
		L_THUMB,
		R_THUMB,
		L_CLICK,
		R_CLICK,
		R_LEFT,
		R_RIGHT,
	}
}
