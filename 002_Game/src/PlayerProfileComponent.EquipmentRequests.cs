/*
 * Handles player requests that change gear and heroes: powering up gear, awakening a hero,
 * equipping gear and selling gear. Each request first asks the remote layer whether to forward the
 * call. If so, it returns the remote result; otherwise it runs the change locally on this profile.
 * Local runs start from a Failure response, validate inputs, then spend or add currency, update
 * gear and hero state and raise tracking and UI events. Successful changes end by awaiting
 * PostTransaction. Equipping calls UnequipGearRequest to clear an occupied slot first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Aspects;
using Game.Tracking;

namespace Game
{
    public partial class PlayerProfileComponent : MainProfileComponent, ISynchronizable, ICrmStandardDataProvider, IRequestResponseHandler, IFastAccess
    {
        /// <summary>
        /// Powers up one gear item in one of two ways. With materialIds null, it pays a
        /// soft-currency price based on the gear's star and level and rolls a chance to gain a
        /// level. With a material list, it pays a price computed from the gear and materials,
        /// consumes the materials and turns them into XP. A failed validation returns Failure with
        /// a SubStatus and spends nothing.
        /// </summary>
        public async Task<GearPowerUpUserInterfaceRequestResponse> PowerUpGearRequest(CancellationToken ct, int gearToPowerupUID, List<int> materialIds)
        {
            // If the remote context says to invoke, the arguments are forwarded and the remote
            // response is returned unchanged; the local logic below runs only otherwise.
            var context = this.RemoteRequest(nameof(PowerUpGearRequest));
            if (context.ShouldInvoke)
            {
                return (GearPowerUpUserInterfaceRequestResponse)await context.InvokeAsync(ct, gearToPowerupUID, materialIds);
            }
            
            var response = new GearPowerUpUserInterfaceRequestResponse { Status = UserInterfaceRequestResponse.RequestStatus.Failure };
            GearInstance selectedPowUpGear = GetGear(gearToPowerupUID);
            // Using the target gear as its own material is rejected, just like a missing target; a
            // null material list skips the Contains check.
            if (selectedPowUpGear == null || (materialIds != null && materialIds.Contains(gearToPowerupUID)))
            {
                response.SubStatus = GearPowerUpStatus.InvalidMaterial;
            }
            else if (gearDataComponent.IsMaxLevel(selectedPowUpGear))
            {
                // Max-level gear is rejected before any currency is spent.
                response.SubStatus = GearPowerUpStatus.MaxLevel;
            }
            else
            {
                if(materialIds == null)
                {
                    // The price is looked up from the gear's current star and level, so each
                    // attempt costs what the meta table gives for that level.
                    int powerUPGearCost = metaComponent.GetGearPowerUpCostValueOld(selectedPowUpGear.Star, selectedPowUpGear.Level);
                    // When SpendCurrency returns false, the response stays Failure with
                    // NotEnoughCurrency and nothing else changes.
                    if (!SpendCurrency(Currency.Type.Soft.ToString(), powerUPGearCost, SpendAction.UPGRADE, Screen.CHAMPIONS_GEAR))
                    {
                        response.SubStatus = GearPowerUpStatus.NotEnoughCurrency;   
                    }
                    else
                    {
                        // The price is paid, so the request succeeds; the roll's outcome is PowerUpSuccessed.
                        response.Status = UserInterfaceRequestResponse.RequestStatus.Success;
                        float procentWin = metaComponent.GetGearPowerUpChance(selectedPowUpGear.Level);
                        // For developer accounts outside IsPTRU with the boosted-rate debug flag
                        // on, the chance is set to 1, the top of the roll's range.
                        if (IsDeveloper && !IsPTRU && DebugBoostedPowerUpRate)
                        {
                            procentWin = 1f;
                        }
                        
                        try
                        {
                            // Tracking is raised before the roll, so it records the purchase
                            // whether or not a level is gained; any exception from a handler is
                            // caught and ignored, so it cannot change the result.
                            InteractionGearEvent?.Invoke(this, new InteractionGearEventArgs(selectedPowUpGear, xp, SpendAction.UPGRADE, IncomeSource.TRACKING_TODO, powerUPGearCost, Currency.Type.Soft.ToString(), 0, this.FedId));
                        }
                        catch (Exception)
                        {
                        }
                        
                        // The comparison is strict: with a chance of 0.3, a roll of 0.25 succeeds
                        // and a roll of 0.3 or more fails.
                        response.PowerUpSuccessed = GachaRandom.NonDeterministic.NextFloatInRange(0, 1.0f) < procentWin;
                        // On a failed roll nothing is saved, even though currency was spent above.
                        if(response.PowerUpSuccessed)
                        {
                            // LevelUpGear raises the level, and the sub-stats it returns are sent
                            // back in the response.
                            response.SubStats = LevelUpGear(selectedPowUpGear);
                            
                            // Reaching MAX_LEVEL on this roll adds the gear's chat string to the
                            // response.
                            if (selectedPowUpGear.Level == GearInstance.MAX_LEVEL)
                            {
                                response.ChatInfo = string.Format("{0}", selectedPowUpGear.GetChatStringFromInstance());
                            }

                            // Only equipped gear affects a hero, so the owning hero found through
                            // HeroUniqueID has its stats recomputed.
                            if (selectedPowUpGear.Equipped)
                            {
                                gameDatabase.SetHeroStats(GetHero(selectedPowUpGear.HeroUniqueID), true);
                            }
                            World.GetGlobalComponent<TutorialComponent>().CheckTransactionSafe(this);
                            OnPowerUpGear?.Invoke(this, selectedPowUpGear);
                            // Action points are tagged with the new level and display star; for
                            // example, level 4 at star 3 gives 4_3.
                            UpdateActionPoints(PointActions.UpgradeGear, string.Format("{0}_{1}", selectedPowUpGear.Level, selectedPowUpGear.DisplayStar));
                            await PostTransaction(ct);
                        }
                    }
                }
                else 
                {
                    // A null list from GearIdsToInstances fails the request as InvalidMaterial
                    // before any currency is spent.
                    List<GearInstance> selectedMaterials = GearIdsToInstances(materialIds);
                    if (selectedMaterials == null)
                    {
                        response.SubStatus = GearPowerUpStatus.InvalidMaterial;
                    }
                    else
                    {
                        int powerUPGearCost = this.ComputeUpgradeCost(selectedPowUpGear, selectedMaterials);
                        if (!SpendCurrency(Currency.Type.Soft.ToString(), powerUPGearCost, SpendAction.UPGRADE, Screen.CHAMPIONS_GEAR))
                        {
                            response.SubStatus = GearPowerUpStatus.NotEnoughCurrency;
                        }
                        else
                        {
                            // XP is computed while the materials are still in the profile; they
                            // are removed on the next line, after the price has been paid.
                            int gearXp = GetGearXp(selectedPowUpGear, selectedMaterials);

                            selectedMaterials.ForEach(RemoveGear);

                            // PowerUpGearWithXp applies the XP to the target and reports how many
                            // levels it gained, which is returned together with the updated gear.
                            response.NumLevelUps = PowerUpGearWithXp(selectedPowUpGear, gearXp);
                            response.NewGear = selectedPowUpGear;
                            response.Status = UserInterfaceRequestResponse.RequestStatus.Success;
                            try
                            {
                                // In this path the tracked value is the XP gained from the
                                // materials, and handler exceptions are swallowed as in the roll
                                // path.
                                InteractionGearEvent?.Invoke(this, new InteractionGearEventArgs(selectedPowUpGear, gearXp, SpendAction.UPGRADE, IncomeSource.TRACKING_TODO, powerUPGearCost, Currency.Type.Soft.ToString(), 0, this.FedId));
                            }
                            catch (Exception)
                            {
                            }
                            
                            World.GetGlobalComponent<TutorialComponent>().CheckTransactionSafe(this);
                            OnPowerUpGear?.Invoke(this, selectedPowUpGear);
                            await PostTransaction(ct);
                        }
                    }
                }
            }
            
            return response;
        }
        
        /// <summary>
        /// Awakens a hero by paying its awakening essences. The checks run in a fixed order
        /// (CanBeAwakened, then affordability, then Awakened), so a hero that fails more than one
        /// check reports the first in that order.
        /// </summary>
        public async Task<AwakeningUserInterfaceRequestResponse> AwakenHeroRequest(CancellationToken ct, int heroToAwakenUID)
        {
            var context = MakeRemote(ct, false, nameof(AwakenHeroRequest));
            if (context.ShouldInvoke)
            {
                return (AwakeningUserInterfaceRequestResponse)await context.InvokeAsync(ct, heroToAwakenUID);
            }

            var response = new AwakeningUserInterfaceRequestResponse { Status = UserInterfaceRequestResponse.RequestStatus.Failure };
            HeroDef hero = GetHero(heroToAwakenUID);
            // An unknown hero UID returns Failure with no SubStatus.
            if (hero == null)
                return response;

            // Awakening rules and state are read from the game database entry for the hero's
            // HeroID, not from the HeroDef instance.
            var heroData = gameDatabase.GetHeroData(hero.HeroID);
            var awakeningEssences = heroData.GetAwakeningEssences();
            if (!heroData.CanBeAwakened)
            {
                response.SubStatus = AwakeningStatus.CannotAwaken;
                return response;
            }
            if (!HasEnoughCurrencies(awakeningEssences))
            {
                response.SubStatus = AwakeningStatus.NotEnoughCurrency;
                return response;
            }
            if (heroData.Awakened)
            {
                response.SubStatus = AwakeningStatus.AlreadyAwakened;
                return response;
            }

            // Essences are spent only after every check passes, and before the hero is changed.
            SpendCurrencies(awakeningEssences, SpendAction.REFILL, Screen.CHAMPIONS_ASCEND);
            
            AwakenHero(hero);
            AcquireHero(hero.HeroID, hero.Obtained);
            
            response.Status = UserInterfaceRequestResponse.RequestStatus.Success;
            response.NewHero = hero;

            try
            {
                // Each spent essence becomes a tracking entry named META_ plus its key in upper
                // case; for example, key essence_a with value 20 gives META_ESSENCE_A with Amount
                // 20.
                var trackedCurrency = new List<TrackingNameAndLevel>();
                foreach (var kvp in awakeningEssences)
                {
                    trackedCurrency.Add(new TrackingNameAndLevel() { TrackingName = "META_" + kvp.Key.ToUpper(), Level = 0, Amount = kvp.Value, Star = 0 });
                }
                
                // Tracking failures are caught and ignored, so they cannot undo an awakening that
                // has already been applied.
                InteractionItemEvent?.Invoke(this, new InteractionItemEventArgs(heroToAwakenUID, hero.GetUniqueID(), 0, TransactionSource.ASCEND, trackedCurrency, this.FedId));
            }
            catch (Exception)
            {
            }

            OnAwakenHero?.Invoke(this, hero);
            // The action point tag joins MinStar, the lower-case element and the HeroID with
            // underscores turned into hyphens; for example, 5, Fire and hero_one give
            // 5_fire_hero-one.
            UpdateActionPoints(PointActions.SatAwakenHero, $"{heroData.MinStar}_{gameDatabase.GetHeroData(hero.HeroID).Element.ToString().ToLower()}_{hero.HeroID.Replace('_', '-')}");

            await PostTransaction(ct);
            return response;
        }

        /// <summary>
        /// Puts a gear item into the hero slot given by its SlotIndex, first unequipping whatever
        /// occupies that slot. If that unequip does not succeed, the slot is left unchanged and the
        /// response stays Failure.
        /// </summary>
        public async Task<UserInterfaceRequestResponse> EquipGearRequest(CancellationToken ct, int gearUID, int heroUID)
        {
            var context = this.RemoteRequest(nameof(EquipGearRequest));
            if (context.ShouldInvoke)
            {
                return (UserInterfaceRequestResponse)await context.InvokeAsync(ct, gearUID, heroUID);
            }
            
            var response = new UserInterfaceRequestResponse {Status = UserInterfaceRequestResponse.RequestStatus.Failure};
            
            GearInstance newGear = GetGear(gearUID);
            if(newGear == null)
                return response;
            
            HeroDef hero = GetHero(heroUID);
            if (hero==null)
                return response;

            // Gear set effects active before the change are captured as one flat list, so effects
            // that the equip newly activates can be found afterwards.
            var currentGearSetEffects = GetChampionActivatedGearSetEffects(heroUID);
            var currentGearEffects = currentGearSetEffects.SelectMany(item => item.Value).ToList();

            // This is the gear currently in the target slot, since hero.Gear is indexed by slot.
            GearInstance oldGear = hero.Gear.ElementAt(newGear.SlotIndex);
            GearInstance clonedGearForTracking = (GearInstance)newGear.Clone();

            if (oldGear != null)
            {
                var resUnequip = await UnequipGearRequest(ct, oldGear.Instance, heroUID, false);
                if (resUnequip == UnequipGearStatus.Success)
                    oldGear = null;
            }

            if (oldGear == null)
            {
                // The slot, the hero's change notification, the gear's owner link and the hero's
                // stats are updated together, so hero and gear agree about ownership.
                hero.GearUIDs[newGear.SlotIndex] = newGear.Instance;
                hero.OnHeroDefChanged();

                newGear.HeroUniqueID = hero.Instance;
                gameDatabase.SetHeroStats(hero, true);
                
                response.Status = UserInterfaceRequestResponse.RequestStatus.Success;
            }

            if (response.Status == UserInterfaceRequestResponse.RequestStatus.Success)
            {
                World.GetGlobalComponent<TutorialComponent>().CheckTransactionSafe(this);
                OnEquipGear?.Invoke(this, newGear);
            
                // For each effect that was already active, one matching effect (same set type,
                // stat type and value) is removed from the new list. For example, before A,B and
                // after A,B,C leave C, while before A,A and after A leave nothing.
                var newGearEffects = GetChampionActivatedGearSetEffects(heroUID).SelectMany(item => item.Value).ToList();
                foreach (var effect in currentGearEffects)
                {
                    var remainingEffectIndex = newGearEffects.FindIndex(item => item.GearSetType == effect.GearSetType && item.StatsType == effect.StatsType && item.StatsValue == effect.StatsValue);
                    if (remainingEffectIndex != -1)
                    {
                        newGearEffects.RemoveAt(remainingEffectIndex);
                    }
                }            
            
                // NewGearSet is raised only when the equip activated at least one effect that was
                // not active before.
                if (newGearEffects.Count > 0)
                {           
                    NewGearSet?.Invoke(new NewGearSetEventArgs(newGearEffects));
                }            
            }


            // PostTransaction is awaited both on success and after a failed unequip.
            await PostTransaction(ct);
            return response;
        }

        /// <summary>
        /// Sells a gear item for the currency key and amount from GetSellPrices, which are looked
        /// up before the gear is removed.
        /// </summary>
        public async Task<UserInterfaceRequestResponse> SellGear(CancellationToken ct, int gearUID)
        {
            var context = MakeRemote(ct, false, nameof(SellGear));
            if (context.ShouldInvoke)
            {
                return (UserInterfaceRequestResponse)await context.InvokeAsync(ct, gearUID);
            }

            var response = new UserInterfaceRequestResponse { Status = UserInterfaceRequestResponse.RequestStatus.Failure };

            var ri = GetGear(gearUID);
            if (ri == null)
            {
                return response;
            }
            
            var sellPrice = gearDataComponent.GetSellPrices(ri.GearSetType, ri.RarityType, ri.DisplayStar, ri.DisplaySlot);

            // Gear on a hero is unequipped first; removal and payment happen inside the callback,
            // and only when the unequip status is Success, so otherwise the response stays
            // Failure.
            if (ri.Equipped && !ri.IsUnassigned())
            {
                HeroDef heroDef = GetHero(ri.HeroUniqueID);
                UnequipGear(ri.Instance, ri.HeroUniqueID, true, status =>
                {
                    if (status.Status == UserInterfaceRequestResponse.RequestStatus.Success)
                    {
                        Gear.Remove(ri);
                        AddCurrency(sellPrice.Key, sellPrice.Value, IncomeSource.SELL);
                        response.Status = UserInterfaceRequestResponse.RequestStatus.Success;
                    }
                });
            }
            else
            {
                // In this branch the sale is tracked with the currency and amount earned, before
                // the gear is removed.
                InteractionGearEvent?.Invoke(this, new InteractionGearEventArgs(ri, 0, SpendAction.TRACKING_TODO, IncomeSource.SELL, 0, sellPrice.Key, sellPrice.Value, this.FedId));
                Gear.Remove(ri);
                AddCurrency(sellPrice.Key, sellPrice.Value, IncomeSource.SELL);
                response.Status = UserInterfaceRequestResponse.RequestStatus.Success;
            }
            
            // Action points and PostTransaction follow for any gear that was found, whichever
            // branch ran.
            UpdateActionPoints(PointActions.SellGear);
            
            await PostTransaction(ct);
            return response;
        }
    }
}
