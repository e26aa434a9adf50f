// Stand-in for the engine runtime's component model: where a player component shows.
namespace Ixtarex.Engine
{
	public enum PlayerComponentVisibility
	{
		RuntimeOnly,
	}
}
