/*
 * Handles outfit upgrade and equip requests for a player profile, a developer-only outfit reset,
 * reading a friend's lent champion, and the Moba Elo score on leaderboards. Each request handler
 * first asks for a remote call and, when ShouldInvoke is set, forwards its arguments and returns
 * that result. Otherwise it checks the request against outfitDataComponent and the owned Outfits
 * list, changes hero state, refreshes the heroes through OnHeroDefChanged and
 * gameDatabase.SetHeroStats, and ends with PostTransaction. The Moba score methods act only when
 * World.IsServer(), and exceptions from posting or saving the score are caught and dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;

using Ixtarex.Sequences;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Engine.CrmObjects;
using Game.Tracking;
using Ixtarex.Logs;

namespace Game
{
	public partial class PlayerProfileComponent
	{
        [RegisterHandleRequest("UpgradeOutfitRequest")]
        public async Task<UpgradeOutfitResponse> UpgradeOutfit(string outfitID, Element element)
        {
            // When the call is forwarded, none of the local checks or changes below run here.
            var rc = MakeRemote("UpgradeOutfitRequest", "UpgradeOutfitRequest");
            if(rc.ShouldInvoke)
			{
				return (UpgradeOutfitResponse)await rc.InvokeAsync(outfitID, element);
			}

            UpgradeOutfitResponse response = new UpgradeOutfitResponse();
			
			OutfitData outfitData = outfitDataComponent.GetOutfitData(outfitID);
            // An unknown ID and a debug outfit requested by a non-developer both give the same
            // InvalidOutfit status.
            if(outfitData == null || (outfitData.Debug && !IsDeveloper))
            {
                response.SubStatus = UpgradeOutfitResponse.UpgradeOutfitStatus.InvalidOutfit;
                return response;
            }
		
			// Outfits lists only owned outfits, so a missing entry means the outfit was never
			// bought.
			OutfitDef outfitDef = Outfits.FirstOrDefault(x => x.OutfitID == outfitID);
			if(outfitDef == null)
			{
				response.SubStatus = UpgradeOutfitResponse.UpgradeOutfitStatus.OutfitNotBought;
				return response;
			}
			
			// Levels are kept per element, and the cap is the OutfitUpLevel of the last entry in
			// OutfitUps.
			if (outfitDef.GetLevel(element) == outfitData.OutfitUps.Last().OutfitUpLevel)
            {
                response.SubStatus = UpgradeOutfitResponse.UpgradeOutfitStatus.AlreadyMaxLevel;
                return response;
            }
			
			// The cost depends only on the target level: an element at level 2 upgrades to 3, and
			// the level-3 cost is charged.
			int toUpLevel = outfitDef.GetLevel(element) + 1;
            Dictionary<string, int> cost = outfitDataComponent.GetUpgradeCost(toUpLevel);

            if (!HasEnoughCurrencies(cost))
            {
                response.SubStatus = UpgradeOutfitResponse.UpgradeOutfitStatus.NotEnoughCurrency;
                return response;
            }

            // For outfit "abc" and element value X this builds "abc_X_outfit", which is used as
            // the tracking name for the spend.
            string outfitName = string.Format("{0}_{1}_outfit", outfitID, element.ToString());
            SpendCurrencies(cost, SpendAction.UPGRADE, Screen.CHAMPIONS_OUTFIT, outfitName, null, null, toUpLevel);
            
            // The level is raised only after SpendCurrencies, so a request that returned early
            // spends nothing.
            outfitDef.SetLevel(element, toUpLevel);
			
            // The hero family is the HeroID prefix before the first '_', so "knight_a" belongs to
            // family "knight"; every owned hero of that family has its stats refreshed.
            foreach (var hero in Heroes.Where(hero => hero.HeroID.Substring(0, hero.HeroID.IndexOf('_')) == outfitData.HeroFamily))
            {
                hero.OnHeroDefChanged();
                gameDatabase.SetHeroStats(hero);
            }
			
			await PostTransaction();

            return response;
        }

        [RegisterHandleRequest("EquipOutfitRequest")]
        public async Task<EquipOutfitResponse> EquipOutfit(string outfitID, int heroUniqueID, bool equip)
        {
            var rc = MakeRemote("EquipOutfitRequest", "EquipOutfitRequest");
            if(rc.ShouldInvoke)
			{
				return (EquipOutfitResponse)await rc.InvokeAsync(outfitID, heroUniqueID, equip);
			}

            EquipOutfitResponse response = new EquipOutfitResponse();

            OutfitData outfitData = outfitDataComponent.GetOutfitData(outfitID);
            if (outfitData == null || (outfitData.Debug && !IsDeveloper))
            {
                response.SubStatus = EquipOutfitResponse.EquipOutfitStatus.InvalidOutfit;
                return response;
            }

			HeroDef heroDef = GetHero(heroUniqueID);
            // A hero may only wear outfits of its own family, found by the same prefix rule used
            // in UpgradeOutfit.
            if (heroDef == null || heroDef.HeroID.Substring(0, heroDef.HeroID.IndexOf('_')) != outfitData.HeroFamily)
            {
                response.SubStatus = EquipOutfitResponse.EquipOutfitStatus.InvalidHero;
                return response;
            }
			
			HeroData heroData = gameDatabase.GetHeroData(heroDef.HeroID);
            OutfitDef outfitDef = Outfits.FirstOrDefault(x => x.OutfitID == outfitID);
            // Unlocking is checked against the element stored in the hero's database record.
            if (outfitDef == null || !outfitDef.IsUnlocked(heroData.Element))
            {
                response.SubStatus = EquipOutfitResponse.EquipOutfitStatus.LockedOutfit;
                return response;
            }

            // Unequipping clears whatever outfit the hero wears, even one other than outfitID.
            if (equip)
			{
				heroDef.EquippedOutfit = outfitID;
            }
            else
            {
                heroDef.EquippedOutfit = null;
            }

            heroDef.OnHeroDefChanged();
            gameDatabase.SetHeroStats(heroDef);

            if (equip)
            {
                // Only equipping raises an interaction event, and its OutfitID uses the same name
                // format as the upgrade spend.
                var args = new InteractionItemEventArgs(heroDef.GetUniqueID(), heroDef.GetUniqueID(), 0, TransactionSource.EQUIP_OUTFIT, null, FedId);
                args.OutfitID = string.Format("{0}_{1}_outfit", outfitID, heroData.Element.ToString());
                InteractionItemEvent?.Invoke(this, args);
            }

            // Listeners for the representative hero are told only when the changed hero is that
            // hero.
            if(heroDef.UniqueID == RepHeroInstance)
            {
                RepHeroChangedEvent?.Invoke(this, EventArgs.Empty);
            }

            await PostTransaction();

            return response;
        }
		
        [RegisterHandleRequest("DebugOutfitUnequipAllChampionsTask")]
        public async Task DebugOutfitUnequipAllChampions()
        {
			// The local path runs only for developers, and each run increments
			// DebugOperationCount.
			var rc = this.RemoteRequest("DebugOutfitUnequipAllChampionsTask", "DebugOutfitUnequipAllChampionsTask");
            if(rc.ShouldInvoke)
			{
				await rc.InvokeAsync();
			}
			else if(IsDeveloper)
			{
				foreach (var hero in Heroes)
				{
					if(hero.EquippedOutfit != null)
					{
						hero.EquippedOutfit = null;
                        hero.OnHeroDefChanged();
					}
				}
				
				DebugOperationCount = DebugOperationCount + 1;
				await PostTransaction();
			}
        }

        public async Task<HeroHolder> InspectResponse(string friendFedId)
        {
            var pService = Session.GetService<StorageService>();
            // Reads the friend's "championLending" profile section and gives null when that
            // section is absent.
            var profile = pService.GetProfile(friendFedId).GetProfileSection<ChampionLendingSection>("championLending", World.CancellationToken);

            HeroHolder heroHolder;
            var section = await profile;
            if (section != null)
            {
                heroHolder = section.GetChampionLending();

                // Each lent gear item goes through InitGear before the holder is returned.
                heroHolder.GearList.ForEach(InitGear);
            }
            else
            {
                heroHolder = null;
            }

            return heroHolder;
        }

		public async Task UpdateLeaderboardAfterMatch(string leaderboardStr, CancellationToken ct)
		{
			try
			{
                // An empty leaderboardStr falls back to the current Moba leaderboard, and when
                // there is none nothing is posted.
                string leaderboardName = string.IsNullOrEmpty(leaderboardStr) ? GetCurrentLeaderboardId(EventType.Moba) : leaderboardStr;
				if (!string.IsNullOrEmpty(leaderboardName))
				{
                    // Initialising the score first keeps a new player from posting an unset Elo.
                    await CheckMobaScore(ct);
                    ct.ThrowIfCancellationRequested();
					
					var lbComponent = World.GetGlobalComponent<LeaderboardsComponent>();
					int EloScore = MobaSection.EloScore;

					// The post is bound to World.CancellationToken and ct is checked only after
					// it, so cancelling ct does not stop a post already started.
					await Session.GetService<LeaderboardService>()
						.GetLeaderboard(leaderboardName)
						.PostScore(EloScore, PlayerName, lbComponent.GetCustomPostData(FedId), ct: World.CancellationToken);

                    ct.ThrowIfCancellationRequested();
                    // Dropping the cached Top list makes the next read fetch the new standings.
                    World.GetGlobalComponent<LeaderboardsComponent>().RemoveFromCache(leaderboardName, LeaderboardsComponent.RequestMethod.Top, IsDeveloper);
				}
			}
			catch (Exception)
			{
			}
		}

        public async Task CheckMobaScore(CancellationToken ct, bool force = false)
        {
            if (World.IsServer())
			{
				// force skips the unset, unlocked and event-available checks and resets Elo to
				// 1000 even when it is already set.
				if(force || (!IsMobaScoreSet && MobaUnlocked))
				{
					if(force || await IsCurrentEventAvailableServer(ct, EventType.Moba))
					{
						ct.ThrowIfCancellationRequested();
						
						try
						{
                            MobaSection.EloScore = 1000;
                            IsMobaScoreSet = true;
                            await SaveMobaSection(World.CancellationToken);
						}
						catch (Exception)
						{
						}
					}
				}
			}
        }

        public async Task ResetMobaScore(CancellationToken ct)
        {
            if (World.IsServer())
            {
                // Only a negative score is raised: a score of -15 becomes 0, and a score of 0 or
                // above is left as it is.
                if (IsMobaScoreSet && MobaSection.EloScore < 0 && MobaUnlocked && await IsCurrentEventAvailableServer(ct, EventType.Moba))
                {
                    ct.ThrowIfCancellationRequested();

                    MobaSection.EloScore = 0;
                    await SaveMobaSection(World.CancellationToken);
                }
            }
        }
    }
}
