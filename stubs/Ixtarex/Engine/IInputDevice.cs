// Stand-in for the engine runtime's input: a device (keyboard, gamepad) that hands its state on
// to the inputs bound to it once a frame.
namespace Ixtarex.Engine
{
	public interface IInputDevice
	{
		void Dispatch(Time dt);
	}
}
