using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Ixtarex.Collections;
using static Game.SkillComponent;
using Newtonsoft.Json;

namespace Game
{
    public partial class PlayerProfileComponent : MainProfileComponent, ISynchronizable, ICrmStandardDataProvider, IRequestResponseHandler, IFastAccess
    {
        public HeroDef GetAwakenedHeroDef(int unawakenedHeroUID)
        {
            HeroDef unawakenedHero = GetHero(unawakenedHeroUID);
            var unawakenedHeroData = gameDatabase.GetHeroData(unawakenedHero.HeroID);
            if (unawakenedHeroData.Awakened)
            {
                return null;
            }
            if (unawakenedHeroData.CanBeAwakened)
            {
                //Hero is not Awakened, need to create an cache for Awakened Hero to get stats
                var awakenedHero = new HeroDef()
                {
                    aWorld = World,
                    HeroID = unawakenedHeroData.HeroID + "_awk",
                    Star = unawakenedHero.Star,
                    Level = unawakenedHero.Level,
                    XP = unawakenedHero.XP
                };
                unawakenedHero.Skillups.ForEach(x => awakenedHero.Skillups.Add(x.Key, x.Value));
                awakenedHero.GearUIDs = unawakenedHero.GearUIDs.ToList();
                gameDatabase.SetHeroStats(awakenedHero);
                return awakenedHero;
            }

            return unawakenedHero;
        }

        public HeroDef GetUnawakenedHeroDef(int awakenedHeroUID)
        {
            //Must be awakened Hero
            HeroDef awakenedHero = GetHero(awakenedHeroUID);
            if (!gameDatabase.GetHeroData(awakenedHero.HeroID).Awakened) return null;

            string unawakenedHeroId = gameDatabase.GetUnawakenedHeroId(awakenedHero.HeroID);

            //Hero is not un-awakened, need to create an cache for un-awakened Hero to get stats
            HeroDef unawakenedHero = new HeroDef()
            {
                aWorld = World,
                HeroID = unawakenedHeroId,
                Star = awakenedHero.Star,
                Level = awakenedHero.Level,
                XP = awakenedHero.XP
            };
            awakenedHero.Skillups.ForEach(x => unawakenedHero.Skillups.Add(x.Key, x.Value));
            unawakenedHero.GearUIDs = awakenedHero.GearUIDs.ToList();
            gameDatabase.SetHeroStats(unawakenedHero);
            return unawakenedHero;
        }

        public Dictionary<string,int> GetHeroAwakeningEssence(string heroId) 
        {
            var data = gameDatabase.GetHeroData(heroId);

            return data?.GetAwakeningEssences();

        }


        public void AwakenHero(int heroToAwakenUID, Action<AwakeningUserInterfaceRequestResponse> callback)
        {
            MoreAsync.FireAndForgetTask(AwakenHeroTask(World.LevelCancellationToken, heroToAwakenUID, callback));
        }

        async Task AwakenHeroTask(CancellationToken ct, int heroToAwakenUID, Action<AwakeningUserInterfaceRequestResponse> callback)
        {
            AwakeningUserInterfaceRequestResponse response = new AwakeningUserInterfaceRequestResponse();
            try
            {
                response = await AwakenHeroRequest(ct, heroToAwakenUID);
            }
            catch (OperationCanceledException)
            {
                response.SetTimeout(true);
            }
            catch (Exception)
            {
                response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
            }

            if (callback != null)
            {
                callback(response);
            }
        }

        public event AwakenHeroDelegate OnAwakenHero;

        private void AwakenHero(HeroDef hero)
        {
            EnsureServerOrClientOffline();

            if (!IsAwakened(hero.Instance))
            {
                HeroData unawakenedHeroData = gameDatabase.GetHeroData(hero.HeroID);
                if (unawakenedHeroData.CanBeAwakened)
                {
                    hero.HeroID += "_awk";
                    hero.Obtained = GetServerTime();
                    var awakenedHeroData = gameDatabase.GetHeroData(hero.HeroID);
                    if (awakenedHeroData != null)
                    {
                        // Handling skillup level of newly awakened skills
                        if (awakenedHeroData.Skills.Count > unawakenedHeroData.Skills.Count)
                        {
                            var newSkills = awakenedHeroData.Skills.Keys.Except(unawakenedHeroData.Skills.Keys).Where(x => x != SkillHudPositionId.LeaderSkill);
                            foreach (var skillIndex in newSkills)
                            {
                                hero.Skillups.Add(skillIndex.ToString(), new SkillInstance { Level = 1 });
                            }
                        }

                        gameDatabase.SetHeroStats(hero);
                    }
                }
            }
        }

        public void EquipGear(int gearUID, int heroUID, Action<UserInterfaceRequestResponse> callback = null) 
        {
            MoreAsync.FireAndForgetTask(EquipGearTask(World.LevelCancellationToken, gearUID, heroUID, callback));
        }

        public event EventHandler<EquipGearEventArgs> EquipGearEvent;

        async Task EquipGearTask(CancellationToken ct, int gearUID, int heroUID, Action<UserInterfaceRequestResponse> callback)
        {
            UserInterfaceRequestResponse response = new UserInterfaceRequestResponse();
            try
            {
                response = await EquipGearRequest(ct, gearUID, heroUID);
            }
            catch (OperationCanceledException)
            {
                response.SetTimeout(true);
            }
            catch (Exception)
            {
                response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
            }

            if (callback != null)
            {
                callback(response);
            }

            var eventArgs = new EquipGearEventArgs(gearUID, heroUID, response);
            EquipGearEvent?.Invoke(this, eventArgs);
        }



        public event EquipGearDelegate OnEquipGear;
        public event NewGearSetEvent NewGearSet;
        public event MilestoneCompletedEvent MilestoneCompleted;


        public void UnequipGear(int gearUID, int heroUID, bool isSellUnequip, Action<UserInterfaceRequestResponseUnequipGearStatus> callback = null)
        {
            MoreAsync.FireAndForgetTask(UnequipGearRequestTask(World.LevelCancellationToken, gearUID, heroUID, isSellUnequip, callback));
        }

        async Task UnequipGearRequestTask(CancellationToken ct, int gearUID, int heroUID, bool isSellUnequip, Action<UserInterfaceRequestResponseUnequipGearStatus> callback)
        {
            UserInterfaceRequestResponseUnequipGearStatus response = new UserInterfaceRequestResponseUnequipGearStatus();
            try
            {
                response.SubStatus = await UnequipGearRequest(ct, gearUID, heroUID, isSellUnequip);
            }
            catch (OperationCanceledException)
            {
                response.SetTimeout(true);
            }
            catch (Exception)
            {
                response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
            }
            var eventArgs = new EquipGearEventArgs(gearUID, heroUID, response);
            EquipGearEvent?.Invoke(this, eventArgs);

            if (callback != null)
            {
                callback(response);
            }
        }

        [Remote(RemoteAttribute.Permission.Client, RemoteAttribute.Permission.Server, true, true)]
        async Task<UnequipGearStatus> UnequipGearRequest(CancellationToken ct, int gearUID, int heroUID, bool isSellUnequip)
        {
            var ri = GetGear(gearUID);
            if (ri == null)
            {
                throw new InvalidOperationException($"Gear {gearUID} not found");
            }
            HeroDef hero = GetHero(heroUID);
            if (hero == null || hero.GearUIDs[ri.SlotIndex] != gearUID)
            {
                throw new InvalidOperationException($"Gear {gearUID} is not equipped on hero {heroUID}");
            }
            var cost = gearDataComponent.GetUnequipPrice(ri.Star, this);
            if (!isSellUnequip && !HasEnoughCurrency(cost.Key, cost.Value))
            {
                return UnequipGearStatus.NotEnoughCurrency;
            }

#if UNITY_EDITOR
            if (gearUID == -1)
            {
                ClientValidateNotEnoughParams();
            }
#endif

            if (!isSellUnequip)
            {
                SpendCurrency(cost.Key, cost.Value, Tracking.SpendAction.UN_EQUIP_GEAR, Tracking.Screen.CHAMPIONS_GEAR, 
                    $"{ri.DisplaySlot}-{ri.GearSetType}-{ri.DisplayStar}-{ri.RarityType}:{ri.DisplayLevel}");
            }

            hero.GearUIDs[ri.SlotIndex] = -1;
            hero.OnHeroDefChanged();
            ri.MakeUnassigned();

            gameDatabase.SetHeroStats(hero);

            await PostTransaction(ct, trackTransaction: false);

            return UnequipGearStatus.Success;
        }

        public void SellGear(int gearUID, Action<UserInterfaceRequestResponse> callback)
        {
            MoreAsync.FireAndForgetTask(SellGearTask(World.LevelCancellationToken, gearUID, callback));
        }

        async Task SellGearTask(CancellationToken ct, int gearUID, Action<UserInterfaceRequestResponse> callback)
        {
            UserInterfaceRequestResponse response = new UserInterfaceRequestResponse();
            try
            {
                response = await SellGear(ct, gearUID);
            }
            catch (OperationCanceledException)
            {
                response.SetTimeout(true);
            }
            catch (Exception)
            {
                response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
            }

            if (callback != null)
            {
                callback(response);
            }
        }

        public async Task<UserInterfaceRequestResponse> SellMultipleGearTask(CancellationToken ct, List<int> gearUIDs)
        {
            UserInterfaceRequestResponse response = new UserInterfaceRequestResponse();
            try
            {
                response = await SellMultipleGear(ct, gearUIDs);
            }
            catch (OperationCanceledException)
            {
                response.SetTimeout(false);
            }
            catch (Exception)
            {
                response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
            }

            return response;
        }

        [Remote(RemoteAttribute.Permission.Client, RemoteAttribute.Permission.Server, true, true)]
        async Task<UserInterfaceRequestResponse> SellMultipleGear(CancellationToken ct, List<int> gearUIDs)
        {
            var response = new UserInterfaceRequestResponse();
            // There is no non server or offline call.
            if (WorldExtensions.TS_IsRemoteExecution())
            {
                foreach (var gearUID in gearUIDs)
                {
                    UserInterfaceRequestResponse returnStatus = await SellGear(ct, gearUID);
                    if (returnStatus.Status == UserInterfaceRequestResponse.RequestStatus.Failure)
                    {
                        response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
                    }
                }

            }
            return response;
        }

        public Dictionary<GearSetData.Type, List<GearSetEffect>> GetChampionActivatedGearSetEffects(int heroUID)
        {
            var activatedGearSetEffects = new Dictionary<GearSetData.Type, List<GearSetEffect>>();
            HeroDef hero = GetHero(heroUID);
            if (hero != null)
            {
                var gearSetTypeCountDictionary = new int[(int)GearSetData.Type.Count];

                foreach (var x in hero.Gear)
                {
                    if (x != null)
                    {
                        gearSetTypeCountDictionary[(int)x.GearSetType]++;
                    }
                }

                for (int i = 0; i < gearSetTypeCountDictionary.Length; ++i)
                {
                    GearSetData.Type type = (GearSetData.Type)i;
                    foreach (var gearSetEffect in gearDataComponent.GetGearSetEffects(type))
                    {
                        // We calculate the number of effect to apply.
                        // For example, if we have 4 pieces of a N = 2 type set, we will have 2 times the effect.
                        for (int j = 0; j < gearSetTypeCountDictionary[i] / gearSetEffect.NumGear; ++j)
                        {
                            List<GearSetEffect> effectList;
                            if (!activatedGearSetEffects.TryGetValue(type, out effectList))
                            {
                                effectList = new List<GearSetEffect>();
                                activatedGearSetEffects.Add(type, effectList);
                            }

                            effectList.Add(gearSetEffect);
                        }
                    }
                }
            }

            return activatedGearSetEffects;
        }

        public List<GearSetEffect> GetGearEffectByTypes(List<GearSetData.Type> types)
        {
            var gearSetEffects = new List<GearSetEffect>();
            foreach(GearSetData.Type t in types)
            {
                gearSetEffects.AddRange(gearDataComponent.GetGearSetEffects(t));
            }
            return gearSetEffects;
        }

        public List<GearInstance> GetEquippedSameSetGear(int heroUID, int gearUID)
        {
            HeroDef hero = GetHero(heroUID);
            GearInstance gear = GetGear(gearUID);
            GearSetData.Type gearSetType = gear.GearSetType;
            var gearSetEffectList = gearDataComponent.GetGearSetEffects(gearSetType);
            return hero.Gear.Where( g=> g != null && g.GearSetType == gearSetType).ToList();
        }
                                                                
        public void SetGearMainStat(GearInstance gear)
        {
            gear.MainStats.Value = gearDataComponent.GetMainStatsValue(gear.MainStats.Type, gear.Level, gear.Star);
        }

        public void ResetSkillLockValues()
        {
            skillLockValues = new Dictionary<int, int>();
        }

        public void SetSkillLockValues(int heroID, int values)
        {
            skillLockValues[heroID] = values;
        }

        public void SetSkillLocked(int heroID, SkillHudPositionId skillIndex, bool locked)
        {
            if ((int)skillIndex < 5)
            {
                int flag = GetSkillLockFlag(skillIndex);
                if (locked)
                {
                    skillLockValues[heroID] = skillLockValues[heroID] | flag;
                }
                else
                {
                    skillLockValues[heroID] = skillLockValues[heroID] & ~flag;
                }
            }

        }

        public static bool IsSkillLocked(SkillHudPositionId skillID, int value)
        {
            var skillValue = GetSkillLockFlag(skillID);
            return (value & skillValue) != 0;
        }

        private static int GetSkillLockFlag(SkillHudPositionId skillID)
        {
            return 1 << (int)skillID;
        }

        private void HeroDefChanged(object sender, EventArgs e)
        {
            HeroDef heroDef = sender as HeroDef;
            for (int i = 0; i < HeroDef.MaxGear; ++i)
            {
                if ( heroDef.GearUIDs[i] != (heroDef.Gear.ElementAtOrDefault(i)?.Instance ?? -1))
                {
                    ((IGearSetter)heroDef).SetGear(i, GetGear(heroDef.GearUIDs[i]));
                }
            }

            // Update outfit instance when selected value has changed
            if (heroDef.EquippedOutfit != heroDef.Outfit?.OutfitID)
            {
                heroDef.Outfit = Outfits.FirstOrDefault(x => x.OutfitID == heroDef.EquippedOutfit);
            }
        }

        #region ProfileMetaInfo
        public int GetPlayerProfileBattleRating()
        {
            return Heroes.Select(x => GetChampionBattleRating(x))
                        .OrderByDescending(x => x)
                        .Take(REVENGE_LIST_SIZE)
                        .Sum();
        }

        public int GetChampionBattleRating(int uniqueID)
        {
            var hero = GetHero(uniqueID);
            if (hero == null)
            {
                return 0;
            }

            return GetChampionBattleRating(hero);
        }

        public int GetChampionBattleRating(HeroDef hero)
        {
            ClanBonus clanBonus = null;
            if (FedId.IsValid)
            {
                var clanComponent = World.Clan.GetUserComponent<GameClanComponent>(FedId);
                clanBonus = clanComponent != null && clanComponent.HasClan ? clanComponent.ClanBonus : null;
            }
            return metaComponent?.GetChampionBattleRating(hero, clanBonus) ?? 0;
        }


        public DateTime GetLastLogin()
        {
            return LastLogin;
        }
        #endregion

        public void ForceSynchronizationForClientProfile(Credential fedId)
        {
            if ((string)fedId == (string)FedId)
            {
                ForceSynchronizationForProfileUser = true;
            }
        }

        bool ISynchronizable.SynchronizeForConnection(Connection connection)
        {
            // Force resync for profile user in online match
            if (gameplayComponent != null)
            {
                if (gameplayComponent.GameMode == GameMode.MOBA || gameplayComponent.GameMode == GameMode.COOP)
                {
                    // Sync profile if flagged
                    if ((string)connection.FedId == (string)FedId && ForceSynchronizationForProfileUser)
                    {
                        ForceSynchronizationForProfileUser = false;
                        return true;
                    }
                    return false;
                }
            }
            return true;
        }

        public bool ForceMatcher { get; set; }

        public int GetPendingRewardChoiceIndexAvailableForCategory(string category)
        {
            return PendingRewardChoices.FindIndex(x => x.Category == category);
        }

        public async Task<UserInterfaceRequestResponse> ChoosePendingRewardTask(CancellationToken ct, int choiceIndex, List<int> rewardIndexes)
        {
            UserInterfaceRequestResponse response = new UserInterfaceRequestResponse();
            try
            {
                response = await ChoosePendingRewardRequest(choiceIndex, rewardIndexes);
            }
            catch (OperationCanceledException)
            {
                response.SetTimeout(true);
            }
            catch (Exception)
            {
                response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
            }

            ct.ThrowIfCancellationRequested();
            return response;
        }

        public async Task RemoveUnwantedUserRequests()
        {
            await TrimRequests(SocialConnectionType.PendingRequest, 30);
            await TrimRequests(SocialConnectionType.SentRequest, 30);
        }

        async Task TrimRequests(SocialConnectionType request_type, int max_requests)
        {
            List<SocialRequestObject> requests = await AdditionalRequestsGetList(request_type);
            if (!requests.IsNullOrEmpty() && requests.Count > max_requests)
            {
                // Get the most recent friend request at the end of list
                requests.Reverse();

                CancellationToken ct = World.LevelCancellationToken;
                var success = await TransactionRequest(ct);

                var i = 0;
                foreach (var request in requests)
                {
                    if (i >= max_requests)
                    {
                        switch(request_type)
                        {
                            case SocialConnectionType.PendingRequest:
                                success = await RequestsRequest(ct, request.Id, "declinerequest");
                                break;
                            case SocialConnectionType.SentRequest:
                                success = await RequestsRequest(ct, request.Id, "cancelrequest");
                                break;
                        };
                        if (success != "success")
                        {
                            CloudLog($"Removing request failed: {JsonConvert.SerializeObject(request)}");
                        }
                    }
                    ++i;
                }
            }
        }

        #region "debugmenu"
        public static Dictionary<string, object> ToggleList => new Dictionary<string, object> { { "ON", true }, { "OFF", false } };

        public static Dictionary<string, object> PerformanceProfileList => new Dictionary<string, object>
        {
            {"Minimum", LegacyPerformanceProfileComponent.Generation.Minimum},
            {"Generation1", LegacyPerformanceProfileComponent.Generation.Generation1},
            {"Generation2", LegacyPerformanceProfileComponent.Generation.Generation2},
            {"Generation2_5", LegacyPerformanceProfileComponent.Generation.Generation2_5},
            {"Generation3", LegacyPerformanceProfileComponent.Generation.Generation3},
            {"Generation4", LegacyPerformanceProfileComponent.Generation.Generation4},
            {"Generation4_5", LegacyPerformanceProfileComponent.Generation.Generation4_5},
            {"Generation5", LegacyPerformanceProfileComponent.Generation.Generation5},
            {"Generation5_5", LegacyPerformanceProfileComponent.Generation.Generation5_5},
            {"Generation6", LegacyPerformanceProfileComponent.Generation.Generation6},
        };

        public async Task SwitchPtrProfile(string alias, string privateAlias, Action<UserInterfaceRequestResponse> callback)
        {
            var response = await SwitchPtrProfileRequest(alias, privateAlias);

            if (callback != null)
            {
                callback(response);
            }
        }

        [Debug("Matchmaking")]
        public static void DebugSetMatcher([DebugMethodParam("ToggleList")] bool value)
        {
            var profile = WorldExtensions.TS_GetMainProfile(GameApplication.Instance.World);
            if (profile != null)
            {
                profile.DebugForceMatcher(value);
            }
        }

        [Debug("Performance")]
        public static void DebugSetProfile([DebugMethodParam("PerformanceProfileList")] LegacyPerformanceProfileComponent.Generation generation)
        {
            var performanceProfile = GameApplication.Instance.GameDefinition.GetComponent<GameLegacyPerformanceProfileComponent>();
            if (performanceProfile != null)
            {
                performanceProfile.SetCurrentGeneration(generation);
            }
        }

        [Debug("Performance")]
        public static void DebugSetFPSLimiter([DebugMethodParam("ToggleList")] bool value)
        {
            GameApplication.Instance.FramerateLimit = value ? 35f : -1f;
        }
        #endregion
    }
}
