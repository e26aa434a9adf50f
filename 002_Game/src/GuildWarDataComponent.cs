/*
 * Exposes guild-war design data loaded from the pvp_guild_war workbook: the guild-war level list,
 * guardian skills grouped into rows with a HUD position for each row, and guardian upgrade costs.
 * OnCreate attaches GuildWarDatabaseTablesChanged to the loader and then starts an asynchronous
 * load. That handler fills the private fields from whichever tables the loaded database contains.
 * Every public getter calls the loader's EnsureLoaded before returning its field, and the row
 * helpers read through GuardianSkills, so they make the same call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Util;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;
using Newtonsoft.Json;

namespace Game
{
	[FastAccessToken]
	public class GuildWarDataComponent : Component
	{
		private DatabaseLoader guildWarDatabaseLoader = new DatabaseLoader();
		private List<LevelData> _guildWarList;

		public List<LevelData> GuildWarList
		{
			get
			{
				guildWarDatabaseLoader.EnsureLoaded();
				return _guildWarList;
			}
		}

		public Database Database
		{
			get { return guildWarDatabaseLoader.Database; }
		}


		private SkillData[][] _guardianSkills;
		private SkillComponent.SkillHudPositionId[] _guardianSkillsHudPositionPerRow;
		private CurrencyCost[][] _guardianUpgradeCost;

		public SkillData[][] GuardianSkills
		{
			get
			{
				guildWarDatabaseLoader.EnsureLoaded();
				return _guardianSkills;
			}
		}

		public SkillComponent.SkillHudPositionId[] GuardianSkillsHudPositionPerRow
		{
			get
			{
				guildWarDatabaseLoader.EnsureLoaded();
				return _guardianSkillsHudPositionPerRow;
			}
		}

		public CurrencyCost[][] GuardianUpgradeCost
		{
			get
			{
				guildWarDatabaseLoader.EnsureLoaded();
				return _guardianUpgradeCost;
			}
		}

		protected override void OnCreate()
		{
			base.OnCreate();

			// The handler is attached before LoadAsync is called, so it is already in place when
			// table data arrives.
			guildWarDatabaseLoader.TablesChanged += GuildWarDatabaseTablesChanged;
			guildWarDatabaseLoader.LoadAsync("Design/pvp_guild_war.xlsx", World, true, World.GetGlobalComponent<GameClientComponent>().DLCTask);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			guildWarDatabaseLoader.Dispose();
		}


		public int GetRowForGuardianSkill(string skillID)
		{
			// Returns the index of the first row that holds a skill whose SkillID equals skillID.
			return GuardianSkills.FindIndex(x => x.FirstOrDefault(y => y.SkillID == skillID) != null);
		}

		public List<SkillData> GetSkillsForRow(int row)
		{
			// ElementAtOrDefault yields null for any row outside the array, whether negative or
			// too large, and that becomes the null return below.
			var skillsForRow = GuardianSkills.ElementAtOrDefault(row);

			if (skillsForRow == null)
			{
				return null;
			}

			// ToList builds a new list, so callers can change it without altering the cached row
			// array.
			return skillsForRow.ToList();
		}


		private void GuildWarDatabaseTablesChanged(Database database)
		{
			Database.Table table;

			// Each table is handled on its own, so a table missing from this database leaves the
			// matching field as it was.
			if (database.Tables.TryGetValue("GuildWarList", out table))
			{
				_guildWarList = SmartTableLoader.LoadTableAsList<LevelData>(table);

				foreach (LevelData level in _guildWarList)
				{
					// Every level loaded from this table is marked as a guild-war level.
					level.LevelType = LevelType.GuildWar;
				}
			}


			if (database.Tables.TryGetValue("GuardianSkills", out table))
			{
				GameDatabase gameDatabase = World.GetGlobalComponent<GameDatabase>();

				_guardianSkills = new SkillData[table.Rows.Length][];
				_guardianSkillsHudPositionPerRow = new SkillComponent.SkillHudPositionId[table.Rows.Length];

				for (int i = 0; i < _guardianSkills.Length; ++i)
				{
					// Column 0 holds the name of a SkillHudPositionId member for the row's HUD
					// position; Enum.Parse throws if the cell is not a member name.
					_guardianSkillsHudPositionPerRow[i] = (SkillComponent.SkillHudPositionId) Enum.Parse(typeof (SkillComponent.SkillHudPositionId), table.Rows[i][0] as string);

					// The remaining columns are skill ids, so a row holding a position and three
					// ids gives a skill array of length 3, filled at index j - 1.
					_guardianSkills[i] = new SkillData[table.Rows[i].Length - 1];

					for (int j = 1; j < table.Rows[i].Length; ++j)
					{
						_guardianSkills[i][j - 1] = gameDatabase.GetSkillData(table.Rows[i][j] as string);
					}
				}
			}


			// This is read before the cost table because every cost built below uses this id;
			// without that table the id stays null.
			string guardianUpgradeCurrencyId = null;

			if (database.Tables.TryGetValue("GuardianUpgradeCurrency", out table))
			{
				guardianUpgradeCurrencyId = table.Rows[0][0] as string;
			}

			if (database.Tables.TryGetValue("GuardianUpgradeCost", out table))
			{
				_guardianUpgradeCost = new CurrencyCost[table.Rows.Length][];

				for (int i = 0; i < _guardianUpgradeCost.Length; ++i)
				{
					// As with skills, column 0 is skipped and columns 1 onward are amounts, so a
					// row like [x, 100, 250] yields two costs, 100 and 250, in the shared
					// currency.
					_guardianUpgradeCost[i] = new CurrencyCost[table.Rows[i].Length - 1];

					for (int j = 1; j < table.Rows[i].Length; ++j)
					{
						_guardianUpgradeCost[i][j - 1] = new CurrencyCost
						{
							Id = guardianUpgradeCurrencyId,
							Amount = Convert.ToInt32(table.Rows[i][j]),
						};
					}
				}
			}
		}
	}
}
