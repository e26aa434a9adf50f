using System;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Templates;

namespace Game
{
	// The heroes the player shows (its representative, its avatar to others) and lends to friends:
	// the best one in combat unless the player chose one, and the friend's hero taken into a fight.
	public partial class PlayerProfileComponent
	{
		int repHeroInstance = -1;

		[SyncReliable, TemplateIgnore(false)]
		public int RepHeroInstance
		{
			get { return repHeroInstance; }
			set
			{
				if (repHeroInstance == value)
					return;
				repHeroInstance = value;
				RepHeroChangedEvent?.Invoke(this, EventArgs.Empty);
			}
		}

		[SyncReliable, TemplateIgnore(false)]
		public bool IsRepHeroManuallySet { get; set; }

		[SyncReliable, TemplateIgnore(false)]
		public int HeroLendingInstance { get; set; } = -1;

		[SyncReliable, TemplateIgnore(false)]
		public bool IsLendingHeroManuallySet { get; set; }

		// The friend's hero that the player took into the mission under way.
		[TemplateIgnore(true)]
		public HeroDef SelectedHeroLending { get; set; }

		public event EventHandler RepHeroChangedEvent;

		public HeroDef GetHeroRep()
		{
			return GetHero(RepHeroInstance);
		}

		public string RepHeroId => GetHeroRep()?.HeroID;

		public bool IsHeroRep(HeroDef hero)
		{
			return hero != null && hero.Instance == RepHeroInstance;
		}

		public bool IsHeroLending(HeroDef hero)
		{
			return hero != null && hero.Instance == HeroLendingInstance;
		}

		// The hero of best battle rating among those that fight (-1 with none).
		public int GetBestHeroInstance()
		{
			var best = Heroes?.Where(x => GetHeroData(x)?.CanBeUsedInCombat == true).OrderByDescending(x => GetChampionBattleRating(x)).FirstOrDefault();
			return best?.Instance ?? -1;
		}

		// The heroes shown and lent follow the best one, unless the player chose them.
		public void UpdateHeroOption()
		{
			int best = GetBestHeroInstance();
			if (!IsRepHeroManuallySet || GetHeroRep() == null)
				RepHeroInstance = best;
			if (!IsLendingHeroManuallySet || GetHero(HeroLendingInstance) == null)
				HeroLendingInstance = best;
		}

		public bool IsLocked(HeroDef hero)
		{
			return hero != null && hero.IsLocked;
		}

		public bool IsAwakened(int heroInstance)
		{
			var hero = GetHero(heroInstance);
			return hero != null && (gameDatabase?.IsAwakened(hero.HeroID) ?? false);
		}

		public bool IsInArenaDefense(HeroDef hero)
		{
			Loadout loadout;
			return hero != null && LoadoutInfos != null && LoadoutInfos.TryGetValue(ArenaDefenseLoadoutName, out loadout) && loadout?.TeamIds != null && loadout.TeamIds.Contains(hero.Instance);
		}
	}
}
