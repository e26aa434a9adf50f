// Stand-in for the engine runtime: a user's alerts component (the online platform's alerts of a
// persistent session); here it keeps nothing of its own.
namespace Ixtarex.Engine
{
	public class AlertsComponent : UserComponentBase
	{
	}
}
