// Stand-in for the analytics SDK (DeltaDNA): a plain named event.
namespace Ixtarex.DeltaDNA
{
	public class GameEvent : GameEvent<GameEvent>
	{
		public GameEvent(string name) : base(name)
		{
		}
	}
}
