// Stand-in for the engine runtime: what a world is doing (loading a level, playing it, ...).
namespace Ixtarex.Engine
{
	public enum PlayMode
	{
		WAIT,
		Loading,
		PLAY,
		Test,
		TestPlay,
	}
}
