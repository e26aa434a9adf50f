/*
 * Turns item-interaction, team-setup, asynchronous-match and guild-war events into analytics
 * tracking calls on the partial GameTrackingComponent. OnInteractionItems and
 * OnGuildwarPlayedRequest are remote calls: where RemoteCall reports ShouldInvoke, the server only
 * forwards the call to the connection whose FedId matches, and the tracking runs on the side where
 * ShouldInvoke is false. OnInteractionItems records a currency-income event and a DDNA transaction
 * when currency was spent, then reports the champion and its consumed materials in batches of six
 * per TrackItemInteraction call. The other handlers read heroes from the shared profile and
 * convert them to ItemName values of the form CHAMPIONS_ plus the upper-cased hero ID.
 */
using Ixtarex.Engine;
using System;
using System.Linq;
using System.Collections.Generic;
using Ixtarex.DeltaDNA;
using Game.Tracking;

namespace Game
{
    public partial class GameTrackingComponent : TrackingComponent
    {
        /// <summary>
        /// Tracks one champion interaction, such as levelling or starring up. On the forwarding
        /// side, the call is sent on to the client whose FedId equals fedId. On the receiving side,
        /// fedId is never read again, so the forwarded call passes null for it.
        /// </summary>
        [Remote(RemoteAttribute.Permission.Client, RemoteAttribute.Permission.Server, true, false)]
        private void OnInteractionItems(InteractionItemEventArgs e, string fedId = "")
        {
            // The result decides whether this invocation forwards the call or runs the tracking
            // body below.
            var remote = this.RemoteCall(true, nameof(OnInteractionItems));

            if (remote.ShouldInvoke)
            {
                // If there is no server, or no connection or channel is found, the call is dropped
                // without error and nothing is tracked on either side.
                if (World.Server != null)
                {
                    var filteredconnections = World.Server.Connections.FirstOrDefault(x => x.FedId == fedId);

                    if (filteredconnections != null)
                    {
                        // The reliable, ordered channel is used so the event arrives exactly once
                        // and in sequence with other calls on the same connection.
                        var channel = filteredconnections.GetChannel(TransportProtocol.ReliableOrdered, true);
                        if (channel != null)
                            remote.InvokeFor(channel, new object[] { e, null });
                    }
                }
                // The forwarding side never runs the tracking itself. This keeps the event from
                // being recorded twice.
                return;
            }



            // Need Gold and Gem amount
            if (profile != null)
            {                
                // Currency events are recorded only when some currency was actually spent. A zero
                // or negative e.Currency skips straight to the champion tracking below.
                if (e.Currency > 0)
                {
                    // These balances are a snapshot taken at tracking time. They are sent both to
                    // TrackCurrencyIncomes and as parameters of the DDNA transaction.
                    int gemAmount = profile.GetCurrencyAmount(Currency.Type.Hard.ToString());
                    int goldAmount = profile.GetCurrencyAmount(Currency.Type.Soft.ToString());
                    int pvpCoinAmount = profile.GetCurrencyAmount(Currency.Type.Pvp.ToString());
                    int pvpEnergyAmount = profile.GetEnergyAmount(Energy.Type.EnergyPVP.ToString());
                    int enEnergyAmount = profile.GetEnergyAmount(Energy.Type.Energy.ToString());
                    int guildCoinAmount = profile.GetCurrencyAmount("GUILD_COIN");
                    int arenaWcCoinAmount = profile.GetCurrencyAmount("ARENAWC_COIN");
                    int commonDiscAmount = profile.GetCurrencyAmount("COMMON_DISC");
                    int rareDiscAmount = profile.GetCurrencyAmount("RARE_DISC");
                    int rareShardAmount = profile.GetCurrencyAmount("RARE_SHARD");
                    int purpleShardAmount = profile.GetCurrencyAmount("PURPLE_SHARD");
                    int greenDiscAmount = profile.GetCurrencyAmount("GREEN_DISC");
                    int blueDiscAmount = profile.GetCurrencyAmount("BLUE_DISC");

                    // Only two sources are possible here: festival rewards map to FESTIVAL, and
                    // every other transaction source maps to PAYMENT.
                    IncomeSource source = IncomeSource.PAYMENT;
                    if (e.TrSource == TransactionSource.FESTIVAL_REWARD)
                        source = IncomeSource.FESTIVAL;

                    // The weekend flag is set from whether the ad reward multiplier is currently
                    // active on the profile.
                    YesNo weekend = profile.IsAdRewardMultiplierActive() ? YesNo.YES : YesNo.NO;

                    // A missing boost event ID is replaced by an empty string. This means both
                    // tracking calls below always receive a non-null ID.
                    string activeApollyonEventID = profile.GetCurrentTLEBoostActif(PlayerStats.Type.TLE_PRICEREDUCTION, false);
                    if (activeApollyonEventID == null)
                        activeApollyonEventID = "";

                    // The common disc balance is passed as wcCoins in the first amount slot, and
                    // it is also sent to DDNA as commonDiscBalance.
                    int wcCoins = commonDiscAmount;
                    // All arguments are positional, and e.Currency is the amount spent. Any change
                    // to the TrackCurrencyIncomes signature must keep this order, or balances will
                    // land in the wrong fields.
                    TrackCurrencyIncomes(weekend, "", wcCoins, string.Empty, gemAmount, 0, source, 0, 0, 0, rareDiscAmount, rareShardAmount, goldAmount, e.Currency, enEnergyAmount, 0, pvpCoinAmount, 0, pvpEnergyAmount, 0, guildCoinAmount, 0, arenaWcCoinAmount, 0, purpleShardAmount, 0, greenDiscAmount, 0, blueDiscAmount, 0, activeApollyonEventID,  "", 0);

                    switch (source)
                    {
                        // Ads are not real payment, no need to track it in DDNA
                        case IncomeSource.CASH_IN_AD:                    
                        case IncomeSource.STANDART_AD:
                        case IncomeSource.FREE_CASH_IN_AD:
                        case IncomeSource.STANDART_DOUBLE_AD:
                        case IncomeSource.FREE_STANDART_AD:
                        case IncomeSource.PROMOTION:
                            break;

                        default:

                            // Any exception from building or recording the DDNA event is
                            // swallowed. This lets the champion tracking further down still run.
                            try
                            {
                                new GameEvent("transaction");
                                Product realCost = new Product();
                                // The amount spent goes into realCost as a GOLD/PREMIUM virtual
                                // currency. virtCost stays an empty Product.
                                realCost.AddVirtualCurrency("GOLD", "PREMIUM", e.Currency);
                                Product virtCost = new Product();

                                Transaction transactionEvent = new Transaction(source.ToString(), "SALE", realCost, virtCost)
                                    .AddParam("tle_Event_ID", activeApollyonEventID)
                                    .AddParam("userLevel", profile.GetPlayerLevel())
                                    .AddParam("userXP", profile.GetPlayerExpToCurrentLevel())
                                    .AddParam("commonDiscBalance", commonDiscAmount)
                                    .AddParam("energyBalance", enEnergyAmount)
                                    .AddParam("gemBalance", gemAmount)
                                    .AddParam("goldBalance", goldAmount)
                                    .AddParam("guildCoinBalance", guildCoinAmount)
                                    .AddParam("pvpCoinBalance", pvpCoinAmount)
                                    .AddParam("pvpEnergyBalance", pvpEnergyAmount)
                                    .AddParam("rareDiscBalance", rareDiscAmount)
                                    .AddParam("rareShardBalance", rareShardAmount);

                                // If no DDNA instance exists, the transaction is built but not
                                // recorded.
                                Singleton<DDNA>.Instance?.RecordEvent(transactionEvent);
                            }
                            catch (Exception)
                            {
                            }

                            break;
                    }
                }

                // Except for festival rewards, a hero must exist in the profile. Otherwise no
                // interaction is tracked, although the currency events above may already have been
                // sent.
                HeroDef hero = profile.GetHero(e.HeroUID);

                if (hero == null && e.TrSource != TransactionSource.FESTIVAL_REWARD)
                    return;

                // Six is the number of material slots each TrackItemInteraction call accepts, so
                // materials are reported in batches of this size.
                int materialChunkLen = 6;

                GameDatabase gameDatabase = World.GetGameDatabase();

                // Default
                ItemName championItemName = ItemName.undefined;
                int championLevel = 0;
                int championStar = 0;
                // For normal sources, level, star and name come from the profile's hero. For
                // festival rewards they come from the event itself, because the hero may not be in
                // the profile.
                if (e.TrSource != TransactionSource.FESTIVAL_REWARD)
                {
                    championLevel = hero.DisplayLevel;
                    championStar = hero.DisplayStar;
                    // If the composed name is not an ItemName member, TryParse leaves
                    // championItemName at default(ItemName) rather than throwing.
                    Enum.TryParse("CHAMPIONS_" + hero.HeroID.ToUpper(), out championItemName);
                }
                if (e.TrSource == TransactionSource.FESTIVAL_REWARD)
                {
                    championLevel = e.HeroLvl;
                    championStar = e.HeroStar;
                    Enum.TryParse("CHAMPIONS_" + e.HeroName.ToUpper(), out championItemName);
                }

                // Store new HeroUID for star up (convert to non star-up version to tracking)
                ItemName championItemName_newid = ItemName.undefined;
                // For a star-up, the champion is reported under its unawakened hero ID, and the
                // resulting hero, if found, is reported separately as Champion1.
                if (e.TrSource == TransactionSource.STAR_UP_FESTIVAL)
                {
                    // hero is non-null here because STAR_UP_FESTIVAL is not FESTIVAL_REWARD, so a
                    // null hero already caused a return above.
                    string normalHeroID = gameDatabase.GetUnawakenedHeroId(hero.HeroID);
                    Enum.TryParse("CHAMPIONS_" + normalHeroID.ToUpper(), out championItemName);

                    HeroDef newHero = profile.GetHero(e.NewHeroUID);
                    if (newHero != null)
                        Enum.TryParse("CHAMPIONS_" + newHero.HeroID.ToUpper(), out championItemName_newid);
                }


                int tracked = 0;
                int matLen = 0;

                // A fresh GUID ties together the several events of one interaction. With fewer
                // than six materials everything fits in a single event, so the ID is cleared to an
                // empty string.
                string interactionUID = Guid.NewGuid().ToString();

                // Materials
                if (e.MaterialHeroesUID != null)
                {
                    if (e.MaterialHeroesUID.Count < materialChunkLen)
                        interactionUID = "";

                    // After this loop, matLen equals Count. The leftover calculation below depends
                    // on that value.
                    for (matLen = 0; matLen < e.MaterialHeroesUID.Count; matLen = matLen + 1)
                    {
                        // A full batch is sent each time the index reaches a non-zero multiple of
                        // six, covering the six items before it. With 13 materials, items 0 to 5
                        // are sent at index 6 and items 6 to 11 at index 12. The batch ending at
                        // Count is never sent here and is handled by the leftover call.
                        if (matLen % materialChunkLen == 0 && matLen > 0) // materialChunkLen = 6
                        {
                            int matAmount = e.MaterialHeroesUID.ElementAt(matLen - materialChunkLen).Amount;
                            int matAmount2 = e.MaterialHeroesUID.ElementAt(matLen - materialChunkLen + 1).Amount;
                            int matAmount3 = e.MaterialHeroesUID.ElementAt(matLen - materialChunkLen + 2).Amount;
                            int matAmount4 = e.MaterialHeroesUID.ElementAt(matLen - materialChunkLen + 3).Amount;
                            int matAmount5 = e.MaterialHeroesUID.ElementAt(matLen - materialChunkLen + 4).Amount;
                            int matAmount6 = e.MaterialHeroesUID.ElementAt(matLen - materialChunkLen + 5).Amount;

                            // Every batch reports the champion's current star value taken from the
                            // event or hero, not a value computed from the materials.
                            int starUpTo = championStar;
                            int mat1star = e.MaterialHeroesUID.ElementAt(matLen - materialChunkLen).Star;
                            int mat2star = e.MaterialHeroesUID.ElementAt(matLen - materialChunkLen + 1).Star;
                            int mat3star = e.MaterialHeroesUID.ElementAt(matLen - materialChunkLen + 2).Star;
                            int mat4star = e.MaterialHeroesUID.ElementAt(matLen - materialChunkLen + 3).Star;
                            int mat5star = e.MaterialHeroesUID.ElementAt(matLen - materialChunkLen + 4).Star;
                            int mat6star = e.MaterialHeroesUID.ElementAt(matLen - materialChunkLen + 5).Star;

                            // Full batches report zero XP, so e.XPEarned is counted only once, in
                            // the leftover call. Enum.Parse throws if a TrackingName is not an
                            // ItemName member, unlike the TryParse used for champions.
                            TrackItemInteraction(
                                Mat1Rarity: matAmount,
                                Mat2Rarity: matAmount2,
                                Mat3Rarity: matAmount3,
                                Mat4Rarity: matAmount4,
                                Mat5Rarity: matAmount5,
                                Mat6Rarity: matAmount6,
                                Champion: championItemName,
                                Mat1: (ItemName)Enum.Parse(typeof(ItemName), e.MaterialHeroesUID.ElementAt(matLen - materialChunkLen).TrackingName),
                                Mat2: (ItemName)Enum.Parse(typeof(ItemName), e.MaterialHeroesUID.ElementAt(matLen - materialChunkLen + 1).TrackingName),
                                Mat3: (ItemName)Enum.Parse(typeof(ItemName), e.MaterialHeroesUID.ElementAt(matLen - materialChunkLen + 2).TrackingName),
                                Mat4: (ItemName)Enum.Parse(typeof(ItemName), e.MaterialHeroesUID.ElementAt(matLen - materialChunkLen + 3).TrackingName),
                                Mat5: (ItemName)Enum.Parse(typeof(ItemName), e.MaterialHeroesUID.ElementAt(matLen - materialChunkLen + 4).TrackingName),
                                Mat6: (ItemName)Enum.Parse(typeof(ItemName), e.MaterialHeroesUID.ElementAt(matLen - materialChunkLen + 5).TrackingName),
                                Champion1: championItemName_newid,
                                star: starUpTo,
                                MatStar1: mat1star,
                                MatStar2: mat2star,
                                MatStar3: mat3star,
                                MatStar4: mat4star,
                                MatStar5: mat5star,
                                MatStar6: mat6star,
                                XPGained: 0,
                                OutfitID: e.OutfitID,
                                interactionUID: interactionUID,
                                source: e.TrSource);

                            // tracked counts the full batches already sent. It is used below to
                            // find where the leftover batch starts.
                            tracked = tracked + 1;
                        }
                    }

                    // Track mats left over
                    int lastMatLenLeftover = tracked * materialChunkLen;
                    // The leftover batch starts at matLen minus this split, which equals tracked
                    // times six. With 13 materials, tracked is 2, so the split is 1 and the last
                    // call starts at index 12. With exactly 6, tracked is 0, so the split is 6 and
                    // the last call covers items 0 to 5.
                    int lastMatLenLeftoverSplit = matLen - lastMatLenLeftover;

                    // Each slot past the end of the list is filled with 0, and with
                    // ItemName.undefined below. For example, 13 materials give one real slot and
                    // five empty ones. An empty list sends one call with every slot empty.
                    int matAmountLastTracking = (matLen - lastMatLenLeftoverSplit < e.MaterialHeroesUID.Count) ? e.MaterialHeroesUID.ElementAt(matLen - lastMatLenLeftoverSplit).Amount : 0;
                    int matAmount2LastTracking = (matLen - lastMatLenLeftoverSplit + 1 < e.MaterialHeroesUID.Count) ? e.MaterialHeroesUID.ElementAt(matLen - lastMatLenLeftoverSplit + 1).Amount : 0;
                    int matAmount3LastTracking = (matLen - lastMatLenLeftoverSplit + 2 < e.MaterialHeroesUID.Count) ? e.MaterialHeroesUID.ElementAt(matLen - lastMatLenLeftoverSplit + 2).Amount : 0;
                    int matAmount4LastTracking = (matLen - lastMatLenLeftoverSplit + 3 < e.MaterialHeroesUID.Count) ? e.MaterialHeroesUID.ElementAt(matLen - lastMatLenLeftoverSplit + 3).Amount : 0;
                    int matAmount5LastTracking = (matLen - lastMatLenLeftoverSplit + 4 < e.MaterialHeroesUID.Count) ? e.MaterialHeroesUID.ElementAt(matLen - lastMatLenLeftoverSplit + 4).Amount : 0;
                    int matAmount6LastTracking = (matLen - lastMatLenLeftoverSplit + 5 < e.MaterialHeroesUID.Count) ? e.MaterialHeroesUID.ElementAt(matLen - lastMatLenLeftoverSplit + 5).Amount : 0;

                    int starUpToLast = championStar;
                    int matStar1LastTracking = (matLen - lastMatLenLeftoverSplit < e.MaterialHeroesUID.Count) ? e.MaterialHeroesUID.ElementAt(matLen - lastMatLenLeftoverSplit).Star : 0;
                    int matStar2LastTracking = (matLen - lastMatLenLeftoverSplit + 1 < e.MaterialHeroesUID.Count) ? e.MaterialHeroesUID.ElementAt(matLen - lastMatLenLeftoverSplit + 1).Star : 0;
                    int matStar3LastTracking = (matLen - lastMatLenLeftoverSplit + 2 < e.MaterialHeroesUID.Count) ? e.MaterialHeroesUID.ElementAt(matLen - lastMatLenLeftoverSplit + 2).Star : 0;
                    int matStar4LastTracking = (matLen - lastMatLenLeftoverSplit + 3 < e.MaterialHeroesUID.Count) ? e.MaterialHeroesUID.ElementAt(matLen - lastMatLenLeftoverSplit + 3).Star : 0;
                    int matStar5LastTracking = (matLen - lastMatLenLeftoverSplit + 4 < e.MaterialHeroesUID.Count) ? e.MaterialHeroesUID.ElementAt(matLen - lastMatLenLeftoverSplit + 4).Star : 0;
                    int matStar6LastTracking = (matLen - lastMatLenLeftoverSplit + 5 < e.MaterialHeroesUID.Count) ? e.MaterialHeroesUID.ElementAt(matLen - lastMatLenLeftoverSplit + 5).Star : 0;

                    // This call always happens when the materials list is non-null, even if it is
                    // empty. It is the only batch that carries the XP gained.
                    TrackItemInteraction(
                            Mat1Rarity: matAmountLastTracking,
                            Mat2Rarity: matAmount2LastTracking,
                            Mat3Rarity: matAmount3LastTracking,
                            Mat4Rarity: matAmount4LastTracking,
                            Mat5Rarity: matAmount5LastTracking,
                            Mat6Rarity: matAmount6LastTracking,
                            Champion: championItemName,
                            Mat1: matLen - lastMatLenLeftoverSplit < e.MaterialHeroesUID.Count ? (ItemName)Enum.Parse(typeof(ItemName), e.MaterialHeroesUID.ElementAt(matLen - lastMatLenLeftoverSplit).TrackingName) : ItemName.undefined,
                            Mat2: matLen - lastMatLenLeftoverSplit + 1 < e.MaterialHeroesUID.Count ? (ItemName)Enum.Parse(typeof(ItemName), e.MaterialHeroesUID.ElementAt(matLen - lastMatLenLeftoverSplit + 1).TrackingName) : ItemName.undefined,
                            Mat3: matLen - lastMatLenLeftoverSplit + 2 < e.MaterialHeroesUID.Count ? (ItemName)Enum.Parse(typeof(ItemName), e.MaterialHeroesUID.ElementAt(matLen - lastMatLenLeftoverSplit + 2).TrackingName) : ItemName.undefined,
                            Mat4: matLen - lastMatLenLeftoverSplit + 3 < e.MaterialHeroesUID.Count ? (ItemName)Enum.Parse(typeof(ItemName), e.MaterialHeroesUID.ElementAt(matLen - lastMatLenLeftoverSplit + 3).TrackingName) : ItemName.undefined,
                            Mat5: matLen - lastMatLenLeftoverSplit + 4 < e.MaterialHeroesUID.Count ? (ItemName)Enum.Parse(typeof(ItemName), e.MaterialHeroesUID.ElementAt(matLen - lastMatLenLeftoverSplit + 4).TrackingName) : ItemName.undefined,
                            Mat6: matLen - lastMatLenLeftoverSplit + 5 < e.MaterialHeroesUID.Count ? (ItemName)Enum.Parse(typeof(ItemName), e.MaterialHeroesUID.ElementAt(matLen - lastMatLenLeftoverSplit + 5).TrackingName) : ItemName.undefined,
                            Champion1: championItemName_newid,
                            star: starUpToLast,
                            MatStar1: matStar1LastTracking,
                            MatStar2: matStar2LastTracking,
                            MatStar3: matStar3LastTracking,
                            MatStar4: matStar4LastTracking,
                            MatStar5: matStar5LastTracking,
                            MatStar6: matStar6LastTracking,
                            XPGained: e.XPEarned,
                            OutfitID: e.OutfitID,
                            interactionUID: interactionUID,                            
                            source: e.TrSource);
                }
                else
                {
                    // XP only
                    int matAmount = 0;
                    int matAmount2 = 0;
                    int matAmount3 = 0;
                    int matAmount4 = 0;
                    int matAmount5 = 0;
                    int matAmount6 = 0;

                    int starUpTo = championStar;
                    // Without a materials list, one event reports the champion and XP with every
                    // material slot empty and no interaction ID.
                    TrackItemInteraction(
                                Mat1Rarity: matAmount,
                                Mat2Rarity: matAmount2,
                                Mat3Rarity: matAmount3,
                                Mat4Rarity: matAmount4,
                                Mat5Rarity: matAmount5,
                                Mat6Rarity: matAmount6,
                                Champion: championItemName,
                                Mat1: ItemName.undefined,
                                Mat2: ItemName.undefined,
                                Mat3: ItemName.undefined,
                                Mat4: ItemName.undefined,
                                Mat5: ItemName.undefined,
                                Mat6: ItemName.undefined,
                                Champion1: championItemName_newid,
                                star: starUpTo,
                                MatStar1: 0,
                                MatStar2: 0,
                                MatStar3: 0,
                                MatStar4: 0,
                                MatStar5: 0,
                                MatStar6: 0,
                                XPGained: e.XPEarned,
                                OutfitID: e.OutfitID,
                                interactionUID: "",
                                source: e.TrSource);
                }
             }
         }

        /// <summary>
        /// Reports a team composition of up to six heroes. It also gives the team a new ID, and for
        /// defense teams that ID is stored on the profile.
        /// </summary>
        private void OnSetAsyncTeam(object sender, PlayerProfileComponent.SetAsyncTeamEventArgs args)
        {
            ItemName hero1 = ItemName.undefined;
            ItemName hero2 = ItemName.undefined;
            ItemName hero3 = ItemName.undefined;
            ItemName hero4 = ItemName.undefined;
            ItemName hero5 = ItemName.undefined;
            ItemName hero6 = ItemName.undefined;

            int hero1Level = 0;
            int hero2Level = 0;
            int hero3Level = 0;
            int hero4Level = 0;
            int hero5Level = 0;
            int hero6Level = 0;

            int hero1Star = 0;
            int hero2Star = 0;
            int hero3Star = 0;
            int hero4Star = 0;
            int hero5Star = 0;
            int hero6Star = 0;

            // Without a profile, heroes cannot be resolved, so nothing is tracked and no defense
            // team ID is set.
            if (profile == null)
            {
                return;
            }

            // Slot i follows the position in args.Team. A hero that is not found leaves its slot
            // as undefined with level and star 0, and positions beyond the sixth are ignored by
            // the switch.
            for (int i = 0; i < args.Team.Count; ++i)
            {
                HeroDef hero = profile.GetHero(args.Team[i]);
                if (hero != null)
                {
                    switch (i)
                    {
                        case 0:
                            Enum.TryParse("CHAMPIONS_" + hero.HeroID.ToUpper(), out hero1);
                            hero1Level = hero.DisplayLevel;
                            hero1Star = hero.DisplayStar;
                            break;
                        case 1:
                            Enum.TryParse("CHAMPIONS_" + hero.HeroID.ToUpper(), out hero2);
                            hero2Level = hero.DisplayLevel;
                            hero2Star = hero.DisplayStar;
                            break;
                        case 2:
                            Enum.TryParse("CHAMPIONS_" + hero.HeroID.ToUpper(), out hero3);
                            hero3Level = hero.DisplayLevel;
                            hero3Star = hero.DisplayStar;
                            break;
                        case 3:
                            Enum.TryParse("CHAMPIONS_" + hero.HeroID.ToUpper(), out hero4);
                            hero4Level = hero.DisplayLevel;
                            hero4Star = hero.DisplayStar;
                            break;
                        case 4:
                            Enum.TryParse("CHAMPIONS_" + hero.HeroID.ToUpper(), out hero5);
                            hero5Level = hero.DisplayLevel;
                            hero5Star = hero.DisplayStar;
                            break;
                        case 5:
                            Enum.TryParse("CHAMPIONS_" + hero.HeroID.ToUpper(), out hero6);
                            hero6Level = hero.DisplayLevel;
                            hero6Star = hero.DisplayStar;
                            break;
                    }
                }
            }

            // The same generated ID is stored for defense teams and sent with the tracking event,
            // so both carry a matching identifier.
            string uniqueIdentifier = Guid.NewGuid().ToString();

            // The ID is stored on the profile before tracking, and only for defense teams.
            if (args.IsDefense)
            {
                profile.SetDefenseTeamId(uniqueIdentifier);
            }

            TrackTeamManagement(
                hero1,
                hero2,
                hero3,
                hero4,
                hero5,
                hero6,
                hero1Level,
                hero2Level,
                hero3Level,
                hero4Level,
                hero5Level,
                hero6Level,
                hero1Star,
                hero2Star,
                hero3Star,
                hero4Star,
                hero5Star,
                hero6Star,
                args.GameMode,
                uniqueIdentifier
                );
        }

        /// <summary>
        /// Forwards the asynchronous match result fields unchanged to trackAsyncPlayed.
        /// </summary>
        private void OnAsyncPlayed(object sender, PlayerProfileComponent.AsyncPlayedEventArgs args)
        {
            trackAsyncPlayed(args.Action,
                                                        args.Result,
                                                        args.Opponent,
                                                        args.FedId,
                                                        args.IsCrashSave,
                                                        args.Score,
                                                        args.IsRevenge,
                                                        args.Team);
        }

        /// <summary>
        /// Resolves a hero ID into tracking info. A null profile, an unknown hero, or a name that
        /// does not parse to a defined ItemName all yield a default ChampionTrackingInfo instead of
        /// null.
        /// </summary>
        private ChampionTrackingInfo ToChampionTrackingInfo(int ID)
        {
            HeroDef hero = profile?.GetHero(ID);
            ItemName heroItemName = ItemName.undefined;
            if (hero != null && Enum.TryParse("CHAMPIONS_" + hero.HeroID.ToUpper(), out heroItemName) && heroItemName != ItemName.undefined)
            {
                return new ChampionTrackingInfo()
                {
                    champion = heroItemName,
                    level = hero.DisplayLevel,
                    star = hero.DisplayStar
                };
            }

            return new ChampionTrackingInfo();
        }

        private List<ChampionTrackingInfo> ToChampionTrackingInfoList(List<int> IDs, int min = 0)
        {
            // A null IDs list becomes an empty list, so callers always get a non-null result.
            List<ChampionTrackingInfo> ret = IDs?.Select(x => ToChampionTrackingInfo(x)).ToList();
            if (ret == null) ret = new List<ChampionTrackingInfo>();

            // The list is padded with default entries up to min, so callers can index up to min
            // minus 1 safely. For example, IDs {5} with min 3 gives the hero for 5 followed by two
            // empty entries. Longer lists are kept whole.
            while (ret.Count < min)
            {
                ret.Add(new ChampionTrackingInfo());
            }

            return ret;
        }

        // CLient call function
        private void OnGuildwarPlayed(object sender, PlayerProfileComponent.GuildwarPlayedEventArgs args)
        {
            // The client-side event handler routes through the remote method, so the tracking runs
            // wherever the remote machinery dispatches it.
            OnGuildwarPlayedRequest(args);
        }

        /// <summary>
        /// Records a guild war result as two events, one per round. When ShouldInvoke is true, the
        /// server forwards it to the client whose FedId matches args.FedId.
        /// </summary>
        [Remote(RemoteAttribute.Permission.Client, RemoteAttribute.Permission.Server, true, false)]
        private void OnGuildwarPlayedRequest(PlayerProfileComponent.GuildwarPlayedEventArgs args)
        {
            var remote = this.RemoteCall(true, nameof(OnGuildwarPlayedRequest));

            if (remote.ShouldInvoke)
            {
                if (World.Server != null)
                {
                    // As in OnInteractionItems, a missing server, connection or channel drops the
                    // call without tracking anything.
                    var filteredconnections = World.Server.Connections.FirstOrDefault(x => x.FedId == args.FedId);

                    if (filteredconnections != null)
                    {
                        var channel = filteredconnections.GetChannel(TransportProtocol.ReliableOrdered, true);
                        if (channel != null)
                            remote.InvokeFor(channel, new object[] { args });
                    }
                }
                // Returning here keeps the forwarding side from also tracking the same battle.
                return;
            }

            // Padding to three guarantees indexes 0 to 2 exist even for short or null teams.
            // Missing champions are reported with the default entry's champion, and only the first
            // three heroes of each team are tracked.
            var team1 = ToChampionTrackingInfoList(args.Team1, 3);
            TrackGuildWarsPlayed(
                team1[0].champion,
                team1[1].champion,
                team1[2].champion,
                args.oppClanId,
                args.clanId,
                args.WinRound1 ? Result.WIN : Result.LOSE,
                (int)args.battleDuration);

            // The second round reuses the same clan IDs and battle duration and differs only in
            // the team and WinRound2.
            var team2 = ToChampionTrackingInfoList(args.Team2, 3);
            TrackGuildWarsPlayed(
                team2[0].champion,
                team2[1].champion,
                team2[2].champion,
                args.oppClanId,
                args.clanId,
                args.WinRound2 ? Result.WIN : Result.LOSE,
                (int)args.battleDuration);
        }

        public void TrackEndAsyncRound()
        {

        }
    }
}
