// Stand-in for the engine runtime's local push notifications: where a notification is placed
// among the device's notifications.
namespace Ixtarex.Engine.Notifications
{
	public enum SchedulingPlacement
	{
		DEFAULT,
	}
}
