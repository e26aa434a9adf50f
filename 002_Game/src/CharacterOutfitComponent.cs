using System;
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The outfit a character wears and its level, as a pre-combat stat modifier: its stat bonus
	/// counts only when UseStatBonus is set.
	/// </summary>
	[Component("Game Specific/Character Outfit")]
	public class CharacterOutfitComponent : Component, IStatModifier
	{
		public event EventHandler StatModifierChanged;

		public string OutfitID { get; set; }

		public int OutfitLevel { get; set; }

		public bool UseStatBonus { get; set; }

		/// <summary>
		/// Whether the outfit is worn in a MOBA match, where outfits have no levels.
		/// </summary>
		public bool IsMOBA { get; private set; }

		/// <summary>
		/// The outfit's stat bonus at its level.
		/// </summary>
		public Dictionary<Stats.Type, StatValue> StatBonus { get; set; } = new Dictionary<Stats.Type, StatValue>();

		public void ApplyOutfit(string outfitID, int outfitLevel, bool isMOBA)
		{
			OutfitID = outfitID;
			OutfitLevel = isMOBA ? 0 : outfitLevel;
			IsMOBA = isMOBA;
			UseStatBonus = !string.IsNullOrEmpty(outfitID);
			StatModifierChanged?.Invoke(this, EventArgs.Empty);
		}

		public Dictionary<Stats.Type, StatValue> GetModifiedStats(CalculatedStatLevel statLevel)
		{
			return UseStatBonus ? StatBonus : new Dictionary<Stats.Type, StatValue>();
		}
	}
}
