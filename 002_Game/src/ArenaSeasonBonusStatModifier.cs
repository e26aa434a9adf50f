using System;
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The arena season's stat bonus for one element, on the attacking side or on the defending one,
	/// as the running arena season bonus events give it.
	/// </summary>
	public class ArenaSeasonBonusStatModifier : IStatModifier
	{
		public event EventHandler StatModifierChanged;

		private readonly Dictionary<Stats.Type, StatValue> statsList;

		public ArenaSeasonBonusStatModifier(World world, bool isAttack, Element element)
		{
			var bonuses = world?.GetProfile()?.GetArenaSeasonBonus(isAttack);
			if (bonuses == null || !bonuses.TryGetValue(element.ToString(), out statsList))
				statsList = new Dictionary<Stats.Type, StatValue>();
		}

		public Dictionary<Stats.Type, StatValue> GetModifiedStats(CalculatedStatLevel statLevel)
		{
			return statsList;
		}
	}
}
