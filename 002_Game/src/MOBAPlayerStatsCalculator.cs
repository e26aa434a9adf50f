using System;
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// A MOBA champion's growth in a match, as a combat stat modifier: every match starts it at star
	/// 2 and level 0 of its MOBA stat table, and it grows towards its own star and level as its
	/// match level (MOBALevel) rises to the hero's level.
	/// </summary>
	public class MOBAPlayerStatsCalculator : IStatModifier
	{
		const int StartStar = 2;

		readonly World world;
		Dictionary<Stats.Type, StatValue> growth = new Dictionary<Stats.Type, StatValue>();
		int level;

		public MOBAPlayerStatsCalculator(World world)
		{
			this.world = world;
		}

		public event EventHandler StatModifierChanged;

		public int MOBALevel { get; set; }

		public void Setup(string heroID, int star, int level)
		{
			this.level = level;
			growth = new Dictionary<Stats.Type, StatValue>();
			GameDatabase gameDatabase = world.GetGlobalComponent<GameDatabase>();
			MOBAHeroData data = gameDatabase?.GetMOBAHeroData(heroID);
			if (data != null)
			{
				Stats start = StatsComponent.GetTableStats(gameDatabase, true, data.StatsTable, StartStar, 0);
				Stats final = StatsComponent.GetTableStats(gameDatabase, true, data.StatsTable, Math.Max(star, StartStar), level);
				foreach (Stats.Type type in Stats.BasicStats)
				{
					if (final[type] != start[type])
						growth[type] = new StatValue { Type = type, Flat = final[type] - start[type] };
				}
			}
			StatModifierChanged?.Invoke(this, EventArgs.Empty);
		}

		public Dictionary<Stats.Type, StatValue> GetModifiedStats(CalculatedStatLevel statLevel)
		{
			float t = level <= 0 ? 1f : GameMath.Clamp01(MOBALevel / (float)level);
			var result = new Dictionary<Stats.Type, StatValue>();
			foreach (KeyValuePair<Stats.Type, StatValue> kv in growth)
				result[kv.Key] = new StatValue { Type = kv.Key, Flat = kv.Value.Flat * t };
			return result;
		}
	}
}
