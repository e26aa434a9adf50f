using System;
using System.Collections.Generic;
using System.Globalization;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// What a wave's spawn descriptor (or the monster list) sets on the hero it spawns: the row's "SpawnData.*"
	/// properties, and its per-skill and per-stat columns ("SkillWeights.Skill1", "OverriddenStats.Attack", ...).
	/// </summary>
	public class SpawnedHeroData
	{
		public string Id { get; set; }

		public string HeroId { get; set; }

		public float Scale { get; set; } = 1f;

		public string OutfitID { get; set; }

		public int OutfitLevel { get; set; }

		public Dictionary<string, float> OverriddenStats { get; } = new Dictionary<string, float>();

		public Dictionary<SkillComponent.SkillHudPositionId, float> SkillWeights { get; } = new Dictionary<SkillComponent.SkillHudPositionId, float>();

		public Dictionary<SkillComponent.SkillHudPositionId, float> SkillInUseDelays { get; } = new Dictionary<SkillComponent.SkillHudPositionId, float>();

		public Dictionary<SkillComponent.SkillHudPositionId, float> SkillInitialCooldowns { get; } = new Dictionary<SkillComponent.SkillHudPositionId, float>();

		public Dictionary<SkillComponent.SkillHudPositionId, string> SkillTemplateOverride { get; } = new Dictionary<SkillComponent.SkillHudPositionId, string>();

		/// <summary>
		/// Reads the row's columns named "Collection.Key" into the collection of that name; empty cells and
		/// keys that name no skill are skipped.
		/// </summary>
		public void FormatNonStandardData(Database.Table table, object[] row)
		{
			for (int i = 0; i < table.Fields.Length && i < row.Length; i++)
			{
				string field = table.Fields[i];
				int dot = field.IndexOf('.');
				string text = Convert.ToString(row[i], CultureInfo.InvariantCulture);
				if (dot < 0 || string.IsNullOrEmpty(text))
					continue;
				string collection = field.Substring(0, dot), key = field.Substring(dot + 1);
				if (collection == nameof(OverriddenStats))
				{
					OverriddenStats[key] = Convert.ToSingle(row[i], CultureInfo.InvariantCulture);
					continue;
				}
				if (!Enum.TryParse(key, out SkillComponent.SkillHudPositionId skill))
					continue;
				switch (collection)
				{
					case nameof(SkillWeights):
						SkillWeights[skill] = Convert.ToSingle(row[i], CultureInfo.InvariantCulture);
						break;
					case nameof(SkillInUseDelays):
						SkillInUseDelays[skill] = Convert.ToSingle(row[i], CultureInfo.InvariantCulture);
						break;
					case nameof(SkillInitialCooldowns):
						SkillInitialCooldowns[skill] = Convert.ToSingle(row[i], CultureInfo.InvariantCulture);
						break;
					case nameof(SkillTemplateOverride):
						SkillTemplateOverride[skill] = text;
						break;
				}
			}
		}
	}
}
