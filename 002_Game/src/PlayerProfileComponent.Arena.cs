using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixtarex.Engine;
using System.Linq;

namespace Game
{
	public partial class PlayerProfileComponent
	{
		/// <summary>
		/// The running arena season bonus events' stats by element, for the attacking side or the
		/// defending one; bonuses of one stat type add up.
		/// </summary>
		public Dictionary<string, Dictionary<Stats.Type, StatValue>> GetArenaSeasonBonus(bool isAttack)
		{
			var result = new Dictionary<string, Dictionary<Stats.Type, StatValue>>();
			foreach (var seasonEvent in GetActiveTLE<TimeLimitedArenaSeasonBonusEvent>())
			{
				foreach (var element in isAttack ? seasonEvent.Attack : seasonEvent.Defense)
				{
					if (!result.TryGetValue(element.Key, out var stats))
						result.Add(element.Key, stats = new Dictionary<Stats.Type, StatValue>());
					foreach (var value in element.Value)
					{
						if (!stats.TryGetValue(value.Type, out var sum))
							stats.Add(value.Type, sum = new StatValue { Type = value.Type });
						sum.Flat += value.Flat;
						sum.Percent += value.Percent;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Runs a task of the server's side on this profile, in its world.
		/// </summary>
		public Task<T> RunServerTask<T>(Func<PlayerProfileComponent, World, Task<T>> task)
		{
			return task(this, World);
		}
	}
}
