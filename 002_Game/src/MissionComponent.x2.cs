using System.Linq;

namespace Game
{
	public partial class MissionComponent
	{
		/// <summary>
		/// The champion event of that scenario (its place, from 1, among the open ones); null when
		/// none is open there.
		/// </summary>
		public ChampionEventData GetChampionEvent(string scenario)
		{
			return GetList(LevelType.ChampionEvent).OfType<ChampionEventData>().FirstOrDefault(x => x.Scenario == scenario);
		}
	}
}
