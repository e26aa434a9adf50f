using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Game.Tracking;
using Ixtarex.Engine;
using Ixtarex.Templates;

namespace Game
{
	// The profile's wallet: the currencies it holds, the weekly limits on what it may earn, the
	// energies' refills, and the rewards it is given or mailed.
	public partial class PlayerProfileComponent
	{
		// What was earned of a currency that has a weekly limit, until the limit resets.
		public class CurrencyLimit
		{
			public int AcquiredAmount { get; set; }
			public DateTime ResetTime { get; set; }
		}

		Dictionary<string, int> currencies = new Dictionary<string, int>();

		[SyncReliable]
		[TemplateIgnore(false)]
		[System.ComponentModel.Category("Profile")]
		public Dictionary<string, int> Currencies
		{
			get { return currencies; }
			set { currencies = value ?? new Dictionary<string, int>(); }
		}

		[SyncReliable]
		[TemplateIgnore(false)]
		public Dictionary<string, CurrencyLimit> CurrencyLimits { get; set; } = new Dictionary<string, CurrencyLimit>();

		[SyncReliable]
		[TemplateIgnore(false)]
		public Dictionary<string, CurrencyLimit> MOBACurrencyLimits { get; set; } = new Dictionary<string, CurrencyLimit>();

		public event EventHandler<CurrencyReceivedArgs> OnCurrencyReceived;
		public event EventHandler<CurrencySpentArgs> OnCurrencySpent;

		// A week after the last reset: the limits count from the day they started.
		public Dictionary<string, CurrencyLimit> RefreshCurrencyLimits(Dictionary<string, CurrencyLimit> limits, DateTime now)
		{
			if (limits == null)
				return new Dictionary<string, CurrencyLimit>();
			foreach (var key in limits.Where(x => x.Value == null || x.Value.ResetTime <= now).Select(x => x.Key).ToList())
				limits.Remove(key);
			return limits;
		}

		void SetCurrency(string id, int amount)
		{
			int oldAmount = GetCurrencyAmount(id);
			Currencies[id] = amount;
			World?.Synchronization?.SetComponentPropertyDirty(this, nameof(Currencies));
			if (oldAmount != amount)
				OnCurrencyChanged?.Invoke(this, new CurrencyChangedEventArgs { ChangedCurrency = id, OldAmount = oldAmount, NewAmount = amount });
		}

		/// <summary>
		/// Adds a currency. With applyLimits, a currency with a maximum is kept under it, and one
		/// with a weekly limit gives only what is left of it this week (potions brought back from
		/// a mission were already held to their maximum). Returns the amount given.
		/// </summary>
		public int AddCurrency(string id, int quantity, IncomeSource source, bool applyLimits = true)
		{
			EnsureServerOrClientOffline();
			if (string.IsNullOrEmpty(id) || quantity <= 0 || id == Currency.Type.Free.ToString())
				return 0;

			Currency currency = applyLimits ? metaComponent?.GetCurrency(id) : null;
			if (currency != null && currency.WeeklyLimit > 0)
			{
				DateTime now = GetServerTime();
				CurrencyLimits = RefreshCurrencyLimits(CurrencyLimits, now);
				CurrencyLimit limit;
				if (!CurrencyLimits.TryGetValue(id, out limit))
				{
					limit = new CurrencyLimit { ResetTime = now.Date.AddDays(7) };
					CurrencyLimits[id] = limit;
				}
				quantity = Math.Max(0, Math.Min(quantity, currency.WeeklyLimit - limit.AcquiredAmount));
				limit.AcquiredAmount += quantity;
			}

			int amount = GetCurrencyAmount(id);
			if (currency != null && currency.MaximumAmount > 0)
				quantity = Math.Max(0, Math.Min(quantity, currency.MaximumAmount - amount));
			if (quantity == 0)
				return 0;

			SetCurrency(id, amount + quantity);
			OnCurrencyReceived?.Invoke(this, new CurrencyReceivedArgs { Id = id, Quantity = quantity, Source = source });
			return quantity;
		}

		/// <summary>
		/// Takes a currency away, or refuses (false, nothing spent) when the player holds less.
		/// The spending events count what is spent.
		/// </summary>
		public bool SpendCurrency(string id, int quantity, SpendAction action, Screen screen, string itemName = null, List<LevelRewardData> bought = null, ShopItem shopItem = null, int level = 0)
		{
			if (!HasEnoughCurrency(id, quantity))
				return false;
			EnsureServerOrClientOffline();
			if (quantity <= 0 || id == Currency.Type.Free.ToString())
				return true;

			SetCurrency(id, GetCurrencyAmount(id) - quantity);
			OnCurrencySpent?.Invoke(this, new CurrencySpentArgs { Id = id, Quantity = quantity, Action = action, Location = screen, BundleName = itemName, Bought = bought, ShopItem = shopItem, Level = level, IsTracked = true });
			UpdateSpentCurrencies(id, quantity);
			return true;
		}

		public bool SpendCurrency(CurrencyCost cost, SpendAction action, Screen screen, string itemName = null)
		{
			return SpendCurrency(cost.Id, cost.Amount, action, screen, itemName);
		}

		/// <summary>
		/// Spends every currency of the cost, or none of them when one is short.
		/// </summary>
		public bool SpendCurrencies(Dictionary<string, int> cost, SpendAction action, Screen screen, string itemName = null, List<LevelRewardData> bought = null, ShopItem shopItem = null, int level = 0)
		{
			if (!HasEnoughCurrencies(cost))
				return false;
			foreach (var pair in cost)
				SpendCurrency(pair.Key, pair.Value, action, screen, itemName, bought, shopItem, level);
			return true;
		}

		// Sets a currency to an amount (a refund, a cheat), whatever it held.
		public void ResetCurrency(string id, int amount)
		{
			EnsureServerOrClientOffline();
			if (!string.IsNullOrEmpty(id))
				SetCurrency(id, amount);
		}

		#region Energy
		// The energy of the design tables, or a live event's currency that refills like one.
		public Energy GetEnergy(string id)
		{
			var eventCurrency = GetEventCurrency(id);
			if (eventCurrency != null)
				return new Energy { Id = id, RefillInterval = eventCurrency.EnergyRefillInterval, RefillAmount = eventCurrency.EnergyRefillAmount, LocId = eventCurrency.Name, IconPath = eventCurrency.Icon };
			return metaComponent?.GetEnergy(id);
		}

		public int GetEnergyAmount(string id)
		{
			return GetEnergyAmount(id, GetServerTime());
		}

		/// <summary>
		/// The energy at a time: the amount last set plus a refill per refill interval since then,
		/// up to the cap. An energy at or over its cap (or with no cap in the level table) does
		/// not refill.
		/// </summary>
		public int GetEnergyAmount(string id, DateTime time)
		{
			EnergyData data;
			if (string.IsNullOrEmpty(id) || !Energies.TryGetValue(id, out data) || data == null)
				return 0;
			int amount = data.LastUpdatedAmount;
			Energy energy = GetEnergy(id);
			int interval = (int)(energy?.GetRefillIntervalInSeconds() ?? 0);
			if (interval <= 0 || time <= data.LastUpdate)
				return amount;
			if (!id.Contains("EventEnergy") && (metaComponent == null || metaComponent.GetMaxEnergyByLevel(GetPlayerLevel(), id) < 0))
				return amount;
			int cap = GetMaxEnergyById(id);
			if (amount >= cap)
				return amount;
			long refills = (long)(time - data.LastUpdate).TotalSeconds / interval;
			return (int)Math.Min(cap, amount + refills * energy.RefillAmount);
		}

		public bool HasEnoughEnergy(string id, int quantity)
		{
			return GetEnergyAmount(id) >= quantity;
		}
		#endregion

		#region Rewards
		/// <summary>
		/// The reward an item id stands for: a hero of the champions' table, an energy, or else a
		/// currency.
		/// </summary>
		public LevelRewardData GetReward(KeyValuePair<string, int> item, IncomeSource source = IncomeSource.TRACKING_TODO)
		{
			LevelRewardData reward;
			if (gameDatabase?.GetHeroData(item.Key) != null)
				reward = new HeroReward();
			else if (GetEnergy(item.Key) != null || Energies.ContainsKey(item.Key))
				reward = new EnergyReward();
			else
				reward = new CurrencyReward();
			reward.Id = item.Key;
			reward.Amount = item.Value;
			reward.Source = source;
			return reward;
		}

		/// <summary>
		/// Gives a reward now, or puts it in the message to be claimed from the inbox; rewards that
		/// claim themselves are given at once either way. The reward's tracking details are taken
		/// from original when there is one.
		/// </summary>
		public LevelRewardData ProcessReward(InboxMessage message, KeyValuePair<string, int> item, IncomeSource source, LevelRewardData original = null)
		{
			LevelRewardData reward = GetReward(item, source);
			if (original != null)
			{
				reward.MessageCtId = original.MessageCtId;
				reward.MessageTrId = original.MessageTrId;
				reward.IsTracked = original.IsTracked;
			}
			if (message == null || reward.IsAutoClaimable)
				reward.Give(this);
			else
				message.Rewards.Add(reward);
			return reward;
		}

		public LevelRewardData ProcessReward(string id, int amount, IncomeSource source)
		{
			return ProcessReward(null, new KeyValuePair<string, int>(id, amount), source);
		}

		void addRewardToList(List<LevelRewardData> list, string id, int amount = 1)
		{
			list.Add(GetReward(new KeyValuePair<string, int>(id, amount)));
		}
		#endregion

		// What an id of the cheats and rewards names: a currency of the design tables (or one the
		// player holds), an energy, or a champion's shards (kept as a currency of the champion's id).
		public bool IsCurrency(string id)
		{
			return id != null && (metaComponent?.GetCurrency(id) != null || Currencies.ContainsKey(id));
		}

		public bool IsEnergy(string id)
		{
			return id != null && GetEnergy(id) != null;
		}

		public bool IsShard(string id)
		{
			return id != null && gameDatabase?.GetHeroData(id) != null;
		}

		public int GetShardAmount(string heroId)
		{
			int amount;
			return heroId != null && Currencies.TryGetValue(heroId, out amount) ? amount : 0;
		}

		/// <summary>
		/// The champions' shards the player holds, by hero id (a hero's shards are kept among the
		/// currencies under its id); heroes with none are left out.
		/// </summary>
		public Dictionary<string, int> GetOwnedShards()
		{
			return (Currencies ?? new Dictionary<string, int>())
				.Where(x => x.Value > 0 && IsShard(x.Key))
				.ToDictionary(x => x.Key, x => x.Value);
		}

		// The reward choices that the server holds for the player.
		[Remote]
		public async Task<SynchronizationFriendlyList<PendingRewardChoice>> GetPendingRewardChoicesRequest(CancellationToken ct)
		{
			RemoteRequestContext context = this.RemoteRequest();
			if (context.ShouldInvoke)
			{
				return (SynchronizationFriendlyList<PendingRewardChoice>)await context.InvokeAsync(ct);
			}
			return PendingRewardChoices;
		}
	}
}
