/*
 * Grants clan leaderboard rewards through an inbox message, subscribes profile handlers to store
 * and messaging events, suggests heroes of one element for a team, and evolves heroes.
 * ReceiveLeaderBoardReward reads the clan's entry, picks the first reward tier that matches the
 * rank or percentile, and queues an inbox message carrying those rewards. EvolveHeroAsync wraps
 * EvolveHero and always reports its result through a callback. EvolveHero either forwards the call
 * to a remote invocation or, locally, checks materials, currency and star limits before it raises
 * the star, consumes the materials, spends currency, raises events and posts the transaction.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Engine.Messaging;
using Ixtarex.OnlinePlatform;
using static Ixtarex.OnlinePlatform.Leaderboard;
using static Ixtarex.OnlinePlatform.SocialEvent;
using Ixtarex.Templates;
using Ixtarex.Util;
using Game.Utils;
using Game.Localization;
using Game.Tracking;

namespace Game
{
    public partial class PlayerProfileComponent : MainProfileComponent
    {
        #region ICrmStandardDataProvider Methods

        /// <summary>
        /// Returns false only when an exception is thrown, cancellation included. It returns true
        /// when the player has no clan or no tier matches, even though nothing is granted then.
        /// </summary>
        public async Task<bool> ReceiveLeaderBoardReward(string leaderboardId, List<TournamentRewards> leaderboardRewards, string title, string subtitle,  string messageDesc, string eventId)
        {
            if (this.IsDeveloper)
            {
                // Developer accounts read a separate leaderboard whose id carries the "_dev"
                // suffix.
                leaderboardId = leaderboardId + "_dev";
            }

            try
            {
                var clan = await this.World.Clan.GetUserComponentAsync<GameClanComponent>(this.FedId, this.CancellationToken);
                if (clan != null && clan.Clan != null)
                {
                    // This entry supplies both the rank and the total used below. A zero total
                    // makes the percentile division throw, and the catch then returns false. The
                    // product is computed in long so that rank times 100 cannot overflow int.
                    var ourEntry = await clan.GetLeaderboard(leaderboardId).GetArbitraryEntry(clan.Clan.Id, 1);
                    // The percentile is the rank as a percentage of the number of entries, so with
                    // rank 10 of 200 it is 5.
                    var percentile = (int)((long)ourEntry.myEntry.Rank * 100 / ourEntry.totalEntries);
                    List<Reward> rewards = null;

                    // Tiers are tried in list order and the first match wins, so the order of
                    // leaderboardRewards decides overlaps. Ranked tiers match an inclusive
                    // interval: rank 10 fits [1,10] but not [11,20]. Percentile tiers match only
                    // when the percentile is below their threshold: at percentile 5 a tier of 10
                    // matches but a tier of 5 is skipped. Items of any other type are ignored.
                    foreach (var leaderboardReward in leaderboardRewards)
                    {
                        var rankedReward = leaderboardReward as SocialEvent.RankedRewards;
                        if (rankedReward != null)
                        {
                            if (ourEntry.myEntry.Rank < rankedReward.RankInterval[0] || ourEntry.myEntry.Rank > rankedReward.RankInterval[1])
                                continue;

                            rewards = rankedReward.Rewards;
                            break;
                        }
                        else
                        {
                            var percentileReward = leaderboardReward as PercentileRewards;
                            if (percentileReward != null)
                            {
                                if (percentile >= percentileReward.Percentile)
                                {
                                    continue;
                                }

                                rewards = percentileReward.Rewards;
                                break;
                            }
                        }
                    }

                    if (rewards != null)
                    {
                        InboxMessage message = new InboxMessage(
                        InboxMessage.Category.Inbox
                       , new InboxMessage.LocInfo(title)
                       , new InboxMessage.LocInfo(subtitle)
                       , new InboxMessage.LocInfo(messageDesc)
                       , InboxMessage.Sender.Coop.ToString()
                       , (int)InboxMessage.MessageType.Coop);

                        // The event id travels with the message in IapContentId.
                        message.IapContentId = eventId;
                        foreach (var reward in rewards)
                        {
                            // Each reward is passed to ProcessReward as an item/quantity pair
                            // tagged with the leaderboard income source.
                            ProcessReward(message, new KeyValuePair<String, int>(reward.Item, reward.Quantity), IncomeSource.LEADERBOARD_REWARD_RECEIVED);
                        }

                        // The message is queued only if processing left at least one entry in
                        // message.Rewards.
                        if (message != null && message.Rewards.Count > 0)
                            this.AddMessage(message);
                    }
                }
            
            }
            catch (Exception ex)
            {
                return false;
            }

            return true;
        }

        #endregion

        #region Coop Leaderboard debug
        /// <summary>
        /// Debug menu action that posts a Normal-difficulty coop score for the first cached COOP
        /// boss event, or shows a popup when none is cached.
        /// </summary>
        [PropertyComponent.MenuItem("Player/_DEBUG/Post/COOP Medium score", 2)]
        async void PostCoopScoreInCoopLeaderboard()
        {
            var coop = World.GetProfile().CachedGameTimeLimitedEvents.Where(x=>x.Event is TimeLimitedCOOPBossEvent)?.FirstOrDefault()?.Event as TimeLimitedCOOPBossEvent;
            if (coop != null)
            {
                await PostInCoopLeaderboardDebug(Difficulty.Normal, coop.Id);
            }
            else
            {
                World?.ShowDebugPopup("NO COOP", "[DEBUG] No COOP event");
            }
        }
        #endregion

        /// <summary>
        /// Handlers are attached only when CRM exists and the store component is found. Each call
        /// attaches them again, so calling it twice delivers every event twice.
        /// </summary>
        async Task SubscribeIapStoreEvents(CancellationToken ct)
        {
            if (World.CRM != null)
            {
                var iapStore = await World.CRM.GetUserComponentAsync<IapStoreComponent>(FedId, ct);
                if (iapStore != null)
                {
                    iapStore.PurchaseCompleted += IapStore_PurchaseCompleted;
                    iapStore.GoogleRedeemCode += IapStore_GoogleRedeemCodeClaimed;
                }
            }
        }

        /// <summary>
        /// Inbox and Chat transports both feed the same inbox handler. Cancellation is swallowed,
        /// but other exceptions reach the caller.
        /// </summary>
        async Task SubscribeInboxMessagingEvents(CancellationToken ct)
        {
            try
            {
                if (World.Messaging != null)
                {
                    var messaging = await World.Messaging.GetUserComponentAsync<MessagingSessionComponent>(FedId, ct);
                    if (messaging != null && inboxComponent != null)
                    {
                        messaging.GetTransport(MessagingTransportType.Inbox).MessageReceived += inboxComponent.InboxMessage_MessageReceived;
                        messaging.GetTransport(MessagingTransportType.Chat).MessageReceived += inboxComponent.InboxMessage_MessageReceived;
                    }
                }
            }
            catch (OperationCanceledException)
            {
            }
        }

        #region Champions stuff
        /// <summary>
        /// Fills a team of up to four. With one hero on the team it returns at most three heroes
        /// that share bestElement and are not already on the team, taken in GetHeroesList order.
        /// </summary>
        public List<HeroDef> GetElementRelatedHeroes(Element bestElement, List<HeroDef> teamHeroes)
        {
            // Suggestions are made only for teams of fewer than four heroes. With four or more the
            // fill target below is zero or less, so there is nothing to suggest.
            if (teamHeroes.Count >= 4)
                return null;

            List<int> heroIndex = null;
            // Heroes with no hero data are left out.
            heroIndex = GetHeroesList().FindAll(x => {
                var hd = GetHeroData(GetHero(x));
                if (hd == null)
                    return false;

                return hd.Element == bestElement;
            });

            List<HeroDef> elementRelated = new List<HeroDef>();
            for (int i = 0; i < heroIndex.Count; i++)
            {
                var hero = GetHero(heroIndex[i]);

                if (teamHeroes.IndexOf(hero) != -1)
                    continue;

                elementRelated.Add(hero);
                if (elementRelated.Count >= 4 - teamHeroes.Count)
                    break;
            }

            return elementRelated;
        }
        #endregion

        #region Evolution/Ascend 
        /// <summary>
        /// The callback runs exactly once. A cancellation turns the response into a timeout, and
        /// any other exception marks it as Failure. Chat is broadcast only when EvolveHero set
        /// ChatInfo.
        /// </summary>
        public async Task EvolveHeroAsync(CancellationToken ct, int heroToPowerUpUID, List<int> materialHeroesUID, Action<EvolutionUserInterfaceRequestResponse> callback)
        {
            EvolutionUserInterfaceRequestResponse response = new EvolutionUserInterfaceRequestResponse();
            try
            {
                response = await EvolveHero(ct, heroToPowerUpUID, materialHeroesUID);
                if (response.ChatInfo != null)
                {
                    ((GameSocialManager)World.Social)?.BroadcastMessage((string)FedId, response.ChatInfo);
                }
            }
            catch (OperationCanceledException)
            {
                // If EvolveHero threw, this is still the response created above, not a partial
                // result.
                response.SetTimeout();
            }
            catch (Exception ex)
            {
                response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
            }

            callback?.Invoke(response);
        }

        async Task<EvolutionUserInterfaceRequestResponse> EvolveHero(CancellationToken ct, int heroToPowerUpUID, List<int> materialHeroesUID)
        {
            // When the remote wrapper says it should invoke, the call is forwarded and its result
            // is returned as is, with none of the local logic below.
            var remote = MakeRemote(ct, false, "EvolveHero");
            if (remote.ShouldInvoke)
            {
                return (EvolutionUserInterfaceRequestResponse)await remote.InvokeAsync(ct, heroToPowerUpUID, materialHeroesUID);
            }

            // Duplicate UIDs are removed so one hero cannot count as several materials.
            var materialHeroes = materialHeroesUID.Distinct().ToList();
            var evoResult = new EvolutionUserInterfaceRequestResponse();
            // The result starts as Failure, and only the success branch changes it.
            evoResult.Status = UserInterfaceRequestResponse.RequestStatus.Failure;

            var heroToEvolve = GetHero(heroToPowerUpUID);
            if (heroToEvolve == null)
            {
                evoResult.SubStatus = EvolutionStatus.NotEnoughMaterial;
                return evoResult;
            }

            // Materials are kept only if they exist and are either max-evolution or at the
            // target's DisplayStar.
            var materialHeroesDefs = materialHeroes.Select(x => GetHero(x)).Where(x => x != null && (this.gameDatabase.GetHeroData(x.HeroID).IsMaxEvolution || x.DisplayStar == heroToEvolve.DisplayStar)).ToList();
            var maxEvolution = materialHeroesDefs.Find(x => this.gameDatabase.GetHeroData(x.HeroID).IsMaxEvolution);
            // Any max-evolution material jumps the target straight to MaxStar. Otherwise it rises
            // one star, for example from 2 to 3. The cost is looked up for this new star.
            int newStar = maxEvolution != null ? HeroDef.MaxStar : heroToEvolve.Star + 1;

            EvolutionCostData evCost = this.metaDatabase.GetEvolutionCostByStar(newStar);
            HeroData heroData = this.gameDatabase.GetHeroData(heroToEvolve.HeroID);
            int skillsAdded = 0;

            // Checks run in this order and the first one that fails sets SubStatus: a mythic
            // max-evolution material, short currency, then exceeding ZeroBasedMaxStar. Success
            // also needs either a max-evolution material, or materials equal in number to
            // DisplayStar with the target at max level. For example, DisplayStar 3 needs three
            // qualifying materials.
            if (materialHeroesDefs.Any(x => this.gameDatabase.GetHeroData(x.HeroID).IsMaxEvolution && this.gameDatabase.GetHeroData(x.HeroID).IsMythic))
            {
                evoResult.SubStatus = EvolutionStatus.MaterialLocked;
            }
            else if (GetCurrencyAmount(evCost.CurrencyId) < evCost.CurrencyQty)
            {
                evoResult.SubStatus = EvolutionStatus.NotEnoughCurrency;
            }
            else if (newStar > heroData.ZeroBasedMaxStar)
            {
                evoResult.SubStatus = EvolutionStatus.MaxStarReached;
            }
            else if (maxEvolution != null || (materialHeroesDefs.Count == heroToEvolve.DisplayStar && heroToEvolve.Level == heroToEvolve.MaxLevel))
            {
                var heroGroup = this.gameDatabase.GetHeroData(heroToEvolve.HeroID).Group;

                // With a max-evolution material, other max-evolution materials and materials of
                // another group are dropped from the list, so they are not consumed.
                if (maxEvolution != null)
                    materialHeroesDefs.RemoveAll(x => x != maxEvolution &&
                        (this.gameDatabase.GetHeroData(x.HeroID).IsMaxEvolution ||
                        this.gameDatabase.GetHeroData(x.HeroID).Group != heroGroup));

                // The new star resets level and XP, and stats are recomputed afterwards.
                heroToEvolve.Star = newStar;
                heroToEvolve.Level = 0;
                heroToEvolve.XP = 0;

                this.gameDatabase.SetHeroStats(heroToEvolve);
                materialHeroesDefs.ForEach(x => RemoveHero(x));

                // Currency is spent only after the hero and materials have changed.
                this.SpendCurrency(evCost.CurrencyId, evCost.CurrencyQty, SpendAction.PROMOTE, Screen.CHAMPIONS_ASCEND, heroToPowerUpUID.ToString());

                evoResult.Status = UserInterfaceRequestResponse.RequestStatus.Success;
                evoResult.HeroDef = heroToEvolve;
                // Promotions reaching star 5 or above get a chat tag that EvolveHeroAsync
                // broadcasts.
                if (heroToEvolve.Star >= 5)
                    evoResult.ChatInfo = string.Format("[ChampionPromote={0}]", heroToEvolve.HeroID);

                if (heroToEvolve.Skillups.Count > 0)
                {
                    // Each consumed material of the same group yields one random skill-up roll. A
                    // null roll adds nothing, so SkillUps may hold fewer entries than skillsAdded.
                    skillsAdded = materialHeroesDefs.Where(h => this.gameDatabase.GetHeroData(h.HeroID).Group == heroGroup).Count();
                    for (int i = 0; i < skillsAdded; i++)
                    {
                        var nextSkillUp = HeroRandomSkillup(heroToEvolve);
                        if (nextSkillUp != null)
                            evoResult.SkillUps.Add(nextSkillUp.Value);
                    }
                }

                // Tracking failures are swallowed so the evolution still completes.
                try
                {
                    List<TrackingNameAndLevel> materialheroTracking = new List<TrackingNameAndLevel>();
                    for (int i = 0; i < materialHeroesDefs.Count; i++)
                    {
                        // Materials with the same hero id are merged into one entry by raising
                        // Amount. Level and Star come from the first occurrence.
                        string trackingName = "CHAMPIONS_" + materialHeroesDefs[i].HeroID.ToUpper();
                        bool added = false;
                        for (int j = 0; j < materialheroTracking.Count; j++)
                        {
                            if (materialheroTracking[j].TrackingName == trackingName)
                            {
                                materialheroTracking[j].Amount += 1;
                                added = true;
                            }
                        }
                        if (!added)
                        {
                            materialheroTracking.Add(new TrackingNameAndLevel()
                            {
                                TrackingName = "CHAMPIONS_" + materialHeroesDefs[i].HeroID.ToUpper(),
                                Level = materialHeroesDefs[i].DisplayLevel,
                                Amount = 1,
                                Star = materialHeroesDefs[i].DisplayStar
                            });
                        }
                    }

                    var args = new InteractionItemEventArgs(heroToPowerUpUID, heroToEvolve.GetUniqueID(), 0, TransactionSource.PROMOTE, materialheroTracking, FedId);
                    this.InteractionItemEvent?.Invoke(this, args);
                }
                catch (Exception exception)
                {

                }

                // Listeners receive the number of skill-up rolls, not the number that succeeded.
                this.OnEvolveHero?.Invoke(this, heroToEvolve, skillsAdded);

                // The key is star, lowercased element and hero id with underscores turned into
                // hyphens: star 5, an element named Fire and id ab_cd give "5_fire_ab-cd".
                UpdateActionPoints(PointActions.PromoteChampion, string.Format("{0}_{1}_{2}", heroToEvolve.Star,
                    this.gameDatabase.GetHeroData(heroToEvolve.HeroID).Element.ToString().ToLower(), heroToEvolve.HeroID.Replace('_', '-')));

                AddChampionStory(heroToEvolve, "*");

                // The transaction is posted last, after every state change.
                await this.PostTransaction(ct);
            }
            else
            {
                // Reached when neither material condition holds, for example too few same-star
                // copies or a target below max level.
                evoResult.SubStatus = EvolutionStatus.NotEnoughMaterial;
            }

            return evoResult;
        }
        #endregion
    }
}
