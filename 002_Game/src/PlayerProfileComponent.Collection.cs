using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Templates;

namespace Game
{
	// The heroes the player has ever had (by unawakened id: when each was first had, and awakened),
	// and how well a hero is geared.
	public partial class PlayerProfileComponent
	{
		[SyncReliable]
		[TemplateIgnore(false)]
		public Dictionary<string, HeroCollectionInfo> HeroCollection { get; set; } = new Dictionary<string, HeroCollectionInfo>();

		[TemplateIgnore(true)]
		public int DebugOperationCount { get; set; }

		/// <summary>
		/// Counts a hero into the collection; the first time a hero (or its awakened form) is had,
		/// its date is kept and the achievements hear of it.
		/// </summary>
		public void AcquireHero(string heroId, DateTime obtained)
		{
			if (string.IsNullOrEmpty(heroId))
				return;
			bool awakened = gameDatabase?.IsAwakened(heroId) ?? false;
			string key = awakened ? gameDatabase.GetUnawakenedHeroId(heroId) ?? heroId : heroId;

			HeroCollectionInfo info;
			if (!HeroCollection.TryGetValue(key, out info))
			{
				info = new HeroCollectionInfo();
				HeroCollection[key] = info;
			}
			bool isNew = awakened ? info.ObtainedAwakened.Date == DateTime.MinValue : info.Obtained.Date == DateTime.MinValue;
			if (awakened && isNew)
				info.ObtainedAwakened = obtained;
			else if (!awakened && isNew)
				info.Obtained = obtained;
			info.AddCount();

			if (isNew)
				OnAcquireNewHero?.Invoke(this, heroId);
		}

		// Every gear slot of the hero holds a piece.
		public bool IsFullyEquipped(HeroDef hero)
		{
			return hero != null && hero.GearUIDs.Count >= HeroDef.MaxGear && hero.GearUIDs.Take(HeroDef.MaxGear).All(x => x != -1);
		}

		public void AddPlayerXP(int amount)
		{
			EnsureServerOrClientOffline();
			if (amount > 0)
				XP += amount;
		}
	}
}
