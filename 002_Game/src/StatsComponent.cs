using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// A character's stats by stage: Base from its stat table at its star and level, PreCombat with
	/// the pre-combat modifiers (gear, outfit, clan bonus) and Combat with the combat ones, which the
	/// base stats keep and apply.
	/// </summary>
	[Component("Game Specific/Stats")]
	public class StatsComponent : Component
	{
		public const int MaxNumberOfStars = HeroDef.MaxStar;

		public const int LevelsPerStar = 10;

		readonly Stats[] calculated = { Stats.Default, Stats.Default, Stats.Default };

		/// <summary>
		/// The base stage, which holds the modifiers: on a character, the character's own stats
		/// (the one set of values and modifiers its fight reads).
		/// </summary>
		Stats BaseStats => GetComponent<CharacterComponent>()?.Stats ?? calculated[(int)CalculatedStatLevel.Base];
		GameDatabase gameDatabase;
		bool useMOBATables;
		int star;
		int level;

		/// <summary>
		/// The zero-based last level of a zero-based star: ten levels a star.
		/// </summary>
		public static int GetMaxLevelForStar(int star)
		{
			return (star + 1) * LevelsPerStar - 1;
		}

		/// <summary>
		/// The name of the stat table the base stats are read from.
		/// </summary>
		public string StatTable { get; set; }

		public bool IsValidStatTable => TryGetRow(star, out _);

		/// <summary>
		/// Reads the stat tables from the game database: the MOBA ones or the champions' ones.
		/// </summary>
		public void InitDatabase(bool isMOBA)
		{
			gameDatabase = World.GetGlobalComponent<GameDatabase>();
			useMOBATables = isMOBA;
		}

		public void Reset()
		{
			foreach (Stats stats in calculated)
				stats.Set(Stats.Default);
			BaseStats.Set(Stats.Default);
		}

		/// <summary>
		/// Sets the base stats from the table's row for the star: health, attack and defense go from
		/// their minimum at level 0 to their maximum at the star's last level.
		/// </summary>
		public void Init(int star, int level)
		{
			this.star = star;
			this.level = level;
			Stats baseStats = BaseStats;
			if (!TryGetRow(star, out _))
				return;
			baseStats.Set(GetTableStats(gameDatabase, useMOBATables, StatTable, star, level));
			calculated[(int)CalculatedStatLevel.PreCombat].Set(baseStats);
			calculated[(int)CalculatedStatLevel.Combat].Set(baseStats);
		}

		bool TryGetRow(int star, out float[] row)
		{
			// A character's stats read the world's game database unless InitDatabase chose one.
			if (gameDatabase == null && GameObject != null)
				gameDatabase = World.GetGlobalComponent<GameDatabase>();
			return TryGetRow(gameDatabase, useMOBATables, StatTable, star, out row);
		}

		/// <summary>
		/// The stats of a stat table's row for the star at the level, or the defaults when the table
		/// has no such row.
		/// </summary>
		internal static Stats GetTableStats(GameDatabase gameDatabase, bool isMOBA, string statTable, int star, int level)
		{
			Stats stats = Stats.Default;
			float[] row;
			if (!TryGetRow(gameDatabase, isMOBA, statTable, star, out row))
				return stats;
			float t = GameMath.Clamp01(level / (float)Math.Max(1, GetMaxLevelForStar(star)));
			stats.Health = row[0] + (row[1] - row[0]) * t;
			stats.Attack = row[2] + (row[3] - row[2]) * t;
			stats.Defense = row[4] + (row[5] - row[4]) * t;
			stats.AttackSpeed = row[6];
			stats.MoveSpeed = row[7];
			stats.Range = row[8];
			stats.CritRate = row[9];
			stats.CritDamage = row[10];
			stats.Accuracy = row[11];
			stats.Resistance = row[12];
			stats.HealthPassive = row[13];
			return stats;
		}

		static bool TryGetRow(GameDatabase gameDatabase, bool useMOBATables, string statTable, int star, out float[] row)
		{
			row = null;
			if (gameDatabase == null || string.IsNullOrEmpty(statTable) || star < 0)
				return false;
			if (useMOBATables)
			{
				MOBAChampionsStatTableData[] table;
				if (gameDatabase.MOBAStatTables == null || !gameDatabase.MOBAStatTables.TryGetValue(statTable, out table) || star >= table.Length)
					return false;
				MOBAChampionsStatTableData r = table[star];
				if (r.Star == 0 && r.MaxHealth == 0)
					return false;
				row = new[] { r.MinHealth, r.MaxHealth, r.MinAttack, r.MaxAttack, r.MinDefense, r.MaxDefense, r.AttackSpeed, r.MoveSpeed, r.Range, r.CritRate, r.CritDamage, r.Accuracy, r.Resistance, r.HealthPassive };
			}
			else
			{
				ChampionsStatTableData[] table;
				if (!gameDatabase.GetStatsTable(statTable, out table) || star >= table.Length)
					return false;
				ChampionsStatTableData r = table[star];
				row = new[] { r.MinHealth, r.MaxHealth, r.MinAttack, r.MaxAttack, r.MinDefense, r.MaxDefense, r.AttackSpeed, r.MoveSpeed, r.Range, r.CritRate, r.CritDamage, r.Accuracy, r.Resistance, 0f };
			}
			return true;
		}

		internal void AddStatModifier(CalculatedStatLevel statLevel, IStatModifier modifier)
		{
			BaseStats.AddStatModifier(statLevel, modifier);
		}

		internal void RemoveStatModifier(CalculatedStatLevel statLevel, IStatModifier modifier)
		{
			BaseStats.RemoveStatModifier(statLevel, modifier);
		}

		public void CalcPreCombatStats()
		{
			Calc(CalculatedStatLevel.PreCombat);
			calculated[(int)CalculatedStatLevel.Combat].Set(calculated[(int)CalculatedStatLevel.PreCombat]);
		}

		public void CalcCombatStats()
		{
			Calc(CalculatedStatLevel.Combat);
		}

		// The base stats with the modifiers of every stage up to this one, as the stats apply them.
		void Calc(CalculatedStatLevel statLevel)
		{
			calculated[(int)statLevel].Set(BaseStats.GetCalculatedStats(statLevel));
		}

		/// <summary>
		/// A copy of the stage's stats, which later calculations do not change.
		/// </summary>
		public Stats GetCalculatedStats(CalculatedStatLevel statLevel)
		{
			if (statLevel == CalculatedStatLevel.Base)
				return BaseStats.Copy();
			return calculated[(int)statLevel].Copy();
		}
	}
}
