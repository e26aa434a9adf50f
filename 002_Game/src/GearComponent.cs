using System;
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The gear a character wears, as a pre-combat stat modifier: each piece's main stat and sub
	/// stats, a "_Flat" type adding to the stat and a "_Percent" type scaling it.
	/// </summary>
	[Component("Game Specific/Gear")]
	public class GearComponent : Component, IStatModifier
	{
		List<GearInstance> gear = new List<GearInstance>();

		public event EventHandler StatModifierChanged;

		public IEnumerable<GearInstance> Gear => gear;

		/// <summary>
		/// Whether the pieces were taken one by one from the given list (a copy of it is kept).
		/// </summary>
		public bool Unstacked { get; private set; }

		public void Init(List<GearInstance> gear, bool unstack)
		{
			this.gear = gear == null ? new List<GearInstance>() : unstack ? new List<GearInstance>(gear) : gear;
			Unstacked = unstack;
			StatModifierChanged?.Invoke(this, EventArgs.Empty);
		}

		public Dictionary<Stats.Type, StatValue> GetModifiedStats(CalculatedStatLevel statLevel)
		{
			var result = new Dictionary<Stats.Type, StatValue>();
			foreach (GearInstance piece in gear)
			{
				if (piece == null)
					continue;
				Add(result, piece.MainStats);
				if (piece.SubStats != null)
				{
					foreach (SubStats subStats in piece.SubStats)
						Add(result, subStats);
				}
			}
			return result;
		}

		static void Add(Dictionary<Stats.Type, StatValue> result, GearStats gearStats)
		{
			if (gearStats == null)
				return;
			string name = gearStats.Type.ToString();
			int separator = name.LastIndexOf('_');
			if (separator < 0)
				return;
			string statName = name.Substring(0, separator);
			// A shorter delay between attacks is a faster attack.
			if (statName == "AttackDelay")
				statName = nameof(Stats.Type.AttackSpeed);
			Stats.Type type;
			if (!Enum.TryParse(statName, out type))
				return;
			StatValue value;
			if (!result.TryGetValue(type, out value))
				result[type] = value = new StatValue { Type = type };
			if (name.EndsWith("_Percent"))
				value.Percent += gearStats.Value;
			else
				value.Flat += gearStats.Value;
		}
	}
}
