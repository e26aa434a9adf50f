// Stand-in for the engine runtime's input: the gamepads' settings.
namespace Ixtarex.Engine.Input
{
	public class GamepadSettings
	{
		public float DeadZone { get; set; }
	}
}
