// Stand-in for the engine runtime's device services: a kind of vibration of the device.
namespace Ixtarex.Engine
{
	public enum VibrationInfo
	{
		None,
	}
}
