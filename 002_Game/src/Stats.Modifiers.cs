using System;
using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// A character's stats by level: these values are the base, and the modifiers added at a
	/// level (gear and bonuses before the fight, buffs and talents in it) apply on top of the
	/// levels before it, each stat as (value + flat) * (1 + percent).
	/// </summary>
	public partial class Stats
	{
		readonly Dictionary<CalculatedStatLevel, List<IStatModifier>> modifiers = new Dictionary<CalculatedStatLevel, List<IStatModifier>>();

		public event EventHandler StatsChangedEvent;

		internal void AddStatModifier(CalculatedStatLevel level, IStatModifier modifier)
		{
			if (!modifiers.TryGetValue(level, out List<IStatModifier> list))
				modifiers[level] = list = new List<IStatModifier>();
			if (list.Contains(modifier))
				return;
			list.Add(modifier);
			modifier.StatModifierChanged += OnStatModifierChanged;
			OnStatModifierChanged(modifier, EventArgs.Empty);
		}

		internal void RemoveStatModifier(CalculatedStatLevel level, IStatModifier modifier)
		{
			if (!modifiers.TryGetValue(level, out List<IStatModifier> list) || !list.Remove(modifier))
				return;
			modifier.StatModifierChanged -= OnStatModifierChanged;
			OnStatModifierChanged(modifier, EventArgs.Empty);
		}

		void OnStatModifierChanged(object sender, EventArgs e)
		{
			StatsChangedEvent?.Invoke(this, EventArgs.Empty);
		}

		public Stats GetCalculatedStats(CalculatedStatLevel level)
		{
			Stats result = Copy();
			for (CalculatedStatLevel l = CalculatedStatLevel.Base; l <= level; l++)
			{
				if (!modifiers.TryGetValue(l, out List<IStatModifier> list))
					continue;
				float[] flat = new float[(int)Type.Count], percent = new float[(int)Type.Count];
				foreach (IStatModifier modifier in list)
				{
					Dictionary<Type, StatValue> values = modifier.GetModifiedStats(l);
					if (values == null)
						continue;
					foreach (StatValue value in values.Values)
					{
						flat[(int)value.Type] += value.Flat;
						percent[(int)value.Type] += value.Percent;
					}
				}
				for (int i = 0; i < (int)Type.Count; i++)
					if (flat[i] != 0 || percent[i] != 0)
						result[i] = (result[i] + flat[i]) * (1 + percent[i]);
			}
			return result;
		}

		public Stats GetFinalStats() => GetCalculatedStats(CalculatedStatLevel.Combat);
	}
}
