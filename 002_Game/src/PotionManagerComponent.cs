/*
 * Tracks potion counts as a session delta on top of the player profile's currency amounts,
 * enforces one cooldown shared by all potion types, and fully heals the player's living characters
 * when a health potion is spent. OnStart turns the component off in game modes that forbid
 * potions, and waits for the profile to load if it is not there yet. OnPostStart finds the
 * character manager used for healing. Add and spend calls only change the tallies and set a flag,
 * which OnPostUpdate turns into PotionsChangedEvent.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Templates;

namespace Game
{
	[Component("Gameplay/PotionManager", false)]
	public class PotionManagerComponent : Component, IFastAccess
	{
        [FileName("All", "*.tx")]
        [PrePool(5, 5)]
        public string HealthPotionEffectVFX { get; set; }
        
        public bool CanUsePotions
        {
            get
            {
                // Potions are usable only during the action phase and outside the modes listed
                // below.
                if (gameplay == null || !gameplay.IsActionPhase)
                {
                    return false;
                }

                switch (gameplay.GameMode)
                {
                    case GameMode.Tower:
                    case GameMode.MOBA:
                    case GameMode.COOP:
                    case GameMode.MobaScenario:
                    case GameMode.Arena:
                    case GameMode.GuildWar:
                        return false;
                }

                return true;
            }
        }
        public bool IsInCooldown
		{
			get
			{
				return World.TotalTime - momentOfLastPotionUsed < PotionCooldown;
			}
		}

		public Time RemainingCooldown
		{
			get
			{
				// Clamped at zero so the value never goes negative. For example, with a 60 s
				// cooldown and a use 45 s ago, this gives 15 s; after 70 s it gives 0.
				return Time.FromMilliseconds(GameMath.Max(0f, (PotionCooldown - (World.TotalTime - momentOfLastPotionUsed)).Milliseconds));
			}
		}
        public Time PotionCooldown { get; set; } = Time.FromMinutes(1);
        
        [TemplateIgnore(true)]
        public Dictionary<string, int> PotionsEarned { get; private set; } = new Dictionary<string, int>();
        [TemplateIgnore(true)]
        public Dictionary<string, int> PotionsSpent { get; private set; } = new Dictionary<string, int>();

		/// <summary>
		/// Starting a day in the past means the first use is never blocked by cooldown.
		/// </summary>
		private Time momentOfLastPotionUsed = Time.FromDays(-1);
		private bool potionBalanceChanged = false;
		
		public event EventHandler PotionsChangedEvent;
		
		private PlayerProfileComponent playerProfile;
		private GameplayComponent gameplay;
		private MetaComponent meta;
		private MainCharacterManagerComponent mainCharacterManager;

		public override void OnStart()
		{
			base.OnStart();

			gameplay = World.GetGameplay();
		    meta = World.GetGlobalComponent<MetaComponent>();

            if (!CanUsePotions)
            {
                Enabled = false;
                return;
            }
            
		    // Pre-pooling runs only when the component stays enabled, so modes without potions do
		    // not load the effect.
		    PoolHelper.PrePoolAsync(this);

            playerProfile = World.GetProfile();
            if (playerProfile == null)
            {
                // The handler fills in playerProfile later; until then, every count is zero and
                // add and spend do nothing.
                World.AddHandler<ProfileComponent.ProfileEventArgs>(ProfileComponent.ProfileLoaded, ProfileLoaded);
            }
		}
		
		public override void OnPostStart()
		{
			base.OnPostStart();

		    mainCharacterManager = World.EnumerateActiveComponents<MainCharacterManagerComponent>().FirstOrDefault(); 
		}

		public override void OnPostUpdate()
		{
			base.OnPostUpdate();

			// The event fires on every frame while the cooldown runs, so listeners can redraw a
			// countdown, and once more after any balance change.
			if (IsInCooldown || potionBalanceChanged)
			{	
				potionBalanceChanged = false;
				PotionsChangedEvent?.Invoke(this, EventArgs.Empty);
			}
		}

		public override void OnStop()
		{
			base.OnStop();
			
			World.RemoveHandler<ProfileComponent.ProfileEventArgs>(ProfileComponent.ProfileLoaded, ProfileLoaded);
		}
		
		public int GetCurrentPotionAmount(string potionType)
		{
		    if (!CanUsePotions || playerProfile == null)
		    {
		        return 0;
		    }
		    
		    // The profile is never changed here. For example, a profile amount of 3 with 2 earned
		    // and 1 spent gives 4.
		    return playerProfile.GetCurrencyAmount(potionType) + PotionsEarned.GetValueOrDefault(potionType, 0) - PotionsSpent.GetValueOrDefault(potionType, 0);
		}
		
		public void AddPotions(string potionType, int amount)
		{	
            if (!CanUsePotions || playerProfile == null)
            {
                return;
            }
            
			var currency = meta.GetCurrency(potionType);
			
			if (currency == null)
			{
				return;
			}

			// A maximum of zero or less means no cap. For example, with a maximum of 5, a current
			// amount of 4 and an added amount of 3, the amount is cut to 1.
			if (currency.MaximumAmount > 0)
			{
				int currentAmount = GetCurrentPotionAmount(potionType);
				if (currentAmount + amount > currency.MaximumAmount)
				{
					amount = currency.MaximumAmount - currentAmount;
				}
			}

			// Skipping a zero amount keeps the change flag from being raised for nothing.
			if (amount == 0)
			{
				return;
			}
			
			if (!PotionsEarned.ContainsKey(potionType))
			{
				PotionsEarned[potionType] = 0;
			}

			PotionsEarned[potionType] += amount;
			potionBalanceChanged = true;
		}
		
		public void SpendPotions(string potionType, int amount)
		{
            if (!CanUsePotions || playerProfile == null)
            {
                return;
            }

		    if (meta?.GetCurrency(potionType) == null)
			{
				return;
			}

			// A spend refused for lack of potions or because of cooldown leaves the cooldown
			// timestamp unchanged.
			if (GetCurrentPotionAmount(potionType) < amount)
			{
				return;
			}
			
			if (IsInCooldown)
			{
				return;
			}
			
			// One timestamp serves every potion type, so any use blocks all types until
			// PotionCooldown has passed.
			momentOfLastPotionUsed = World.TotalTime;
			
			if (!PotionsSpent.ContainsKey(potionType))
			{
				PotionsSpent[potionType] = 0;
			}

			PotionsSpent[potionType] += amount;
			potionBalanceChanged = true;

			if (mainCharacterManager?.playerFaction != null)
			{
                if (potionType == "HealthPotion")
                {
                    // Only characters alive at the moment of spending are healed.
                    foreach (var playerCharacter in mainCharacterManager.playerFaction.AliveCharactersInTheFaction)
                    {
                        playerCharacter.Health?.RestoreToFullHealth();

                        // Headless worlds skip the visual effect but still heal.
                        if (!World.Headless && !string.IsNullOrEmpty(HealthPotionEffectVFX))
                        {
                            var vfxHandler = playerCharacter.GetComponent<VfxHandlerComponent>();
                            vfxHandler?.Add(HealthPotionEffectVFX);
                        }
                    }
                }
			}
		}

		private void ProfileLoaded(IRoutedEventNode sender, ProfileComponent.ProfileEventArgs e)
		{			
			playerProfile = e.Profile as PlayerProfileComponent;
		}
	}
}
