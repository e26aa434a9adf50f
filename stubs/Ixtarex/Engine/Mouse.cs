// Stand-in for the engine runtime's input: the mouse, with its wheel and position (no device
// here: both stay at rest unless set).
namespace Ixtarex.Engine
{
	public class Mouse
	{
		public float Wheel { get; set; }
		public Vector2 Position { get; set; }
	}
}
