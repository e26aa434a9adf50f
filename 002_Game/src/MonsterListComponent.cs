/*
 * Looks up a monster template's row in the property table and applies that row's values to this
 * component. SpawnData holds the given data only while the row is applied and formatted, and it is
 * null again afterwards.
 */
using System.ComponentModel;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Aspects;

namespace Game
{
	internal class MonsterListComponent : PropertyTableComponent, IFastAccess
	{
		public bool ValidMonsterList
		{
			get
			{
				return this.table != null;
			}
		}

		[TemplateIgnore(true), Browsable(false)]
		public SpawnedHeroData SpawnData { get; private set; }

		public void SetSpawnData(string monsterTemplate, SpawnedHeroData spawnData)
		{
			if (this.ValidMonsterList)
			{
				this.SpawnData = spawnData;
				// If the template has no row, nothing is applied and SpawnData is still reset.
				object[] row = SmartTableLoader.GetRow(this.table, "MonsterTemplate", monsterTemplate);
				if (row != null)
				{
					base.ApplyPropertiesFromRow(row);
					spawnData.FormatNonStandardData(this.table, row);
				}
				this.SpawnData = null;
			}
		}

		internal bool ValidMonsterTemplate(string monsterTemplate)
		{
			if (!this.ValidMonsterList)
			{
				return false;
			}
			object[] row = SmartTableLoader.GetRow(this.table, "MonsterTemplate", monsterTemplate);
			if (row == null)
			{
				return false;
			}
			// A template is valid only if its row exists and its HeroId cell is a non-empty
			// string. A non-string value counts as invalid.
			object obj = row[this.table.GetFieldIndex("SpawnData.HeroId")];
			string text = obj as string;
			return !string.IsNullOrEmpty(text);
		}
	}
}
