using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
	// The gachas: those the player can roll, a roll paid and given, the loot table each next roll
	// uses, and a champion summoned with its shards.
	public partial class PlayerProfileComponent
	{
		// By gacha id: the loot table that the next roll uses (0 the main one, then its sub tables
		// in turn).
		public Dictionary<string, int> LootTableIndexes { get; set; } = new Dictionary<string, int>();

		// The gachas the player can roll: the design's in the groups that the gacha component
		// shows, and the events' own.
		public IEnumerable<GachaData> VisibleGachas
		{
			get
			{
				var gachaComponent = World.GetGlobalComponent<GachaComponent>();
				if (gachaComponent == null)
					return Enumerable.Empty<GachaData>();
				return gachaComponent.Gachas.Where(x => (x.Group & gachaComponent.GachaGroupMask) != 0).Concat(gachaComponent.GetCustomGachas(this));
			}
		}

		public int GetLootTableCurrentIndex(GachaData gachaData)
		{
			int index;
			return gachaData != null && LootTableIndexes.TryGetValue(gachaData.Id, out index) ? index : 0;
		}

		// The gacha that a store item (by its game object) rolls.
		string GetGachaIdByGameObjectId(string gameObjectId)
		{
			return VisibleGachas.FirstOrDefault(x => x.GameObject == gameObjectId)?.Id;
		}

		// Pays a gacha's price (one of its payments) and rolls it as many times as the payment
		// buys; the rewards are given.
		public async Task<GachaUserInterfaceRequestResponse> StartGachaRequest(CancellationToken ct, string gachaId, int paymentIdx)
		{
			var context = MakeRemote(ct, true, nameof(StartGachaRequest));
			if (context.ShouldInvoke)
				return (GachaUserInterfaceRequestResponse)await context.InvokeAsync(ct, gachaId, paymentIdx);

			var response = new GachaUserInterfaceRequestResponse { RewardsData = new List<IRewardData>() };
			var gachaData = VisibleGachas.FirstOrDefault(x => x.Id == gachaId);
			var payment = gachaData?.Payments?.ElementAtOrDefault(paymentIdx);
			if (payment == null)
			{
				response.SubStatus = GachaStatus.ServerError;
				return response;
			}
			var price = new Dictionary<string, int> { { payment.PrimaryCurrencyId, payment.PrimaryCurrencyQty } };
			if (!string.IsNullOrEmpty(payment.SecondaryCurrencyId))
				price[payment.SecondaryCurrencyId] = payment.SecondaryCurrencyQty;
			if (!HasEnoughCurrencies(price))
			{
				response.SubStatus = GachaStatus.NotEnoughCurrency;
				return response;
			}
			var rewards = new List<LevelRewardData>();
			for (int i = 0; i < payment.Quantity; i++)
			{
				var roll = await GachaRequest(ct, gachaId);
				if (roll.Status != GachaStatus.Success)
				{
					response.SubStatus = roll.Status;
					return response;
				}
				rewards.AddRange(roll.Rewards);
			}
			SpendCurrencies(price, Tracking.SpendAction.BUY, Tracking.Screen.SUMMON, gachaId, rewards);
			foreach (var reward in rewards)
				reward.Give(this);
			response.RewardsData.AddRange(rewards);
			response.SubStatus = GachaStatus.Success;
			await PostTransaction(ct);
			return response;
		}

		public async Task StartGachaTask(CancellationToken ct, string gachaId, int paymentIdx, Action<GachaUserInterfaceRequestResponse> callback)
		{
			var response = await StartGachaRequest(ct, gachaId, paymentIdx);
			callback?.Invoke(response);
		}

		public void StartGacha(string gachaId, int paymentIdx, Action<GachaUserInterfaceRequestResponse> callback)
		{
			MoreAsync.FireAndForgetTask(StartGachaTask(World.CancellationToken, gachaId, paymentIdx, callback));
		}

		// Rolls a gacha once, the price being paid by the caller; the next roll takes the next
		// loot table.
		async Task<GachaResult> GachaRequest(CancellationToken ct, string gachaId)
		{
			var context = MakeRemote(ct, true, nameof(GachaRequest));
			if (context.ShouldInvoke)
				return (GachaResult)await context.InvokeAsync(ct, gachaId);

			var result = new GachaResult { Status = GachaStatus.ServerError };
			var gachaComponent = World.GetGlobalComponent<GachaComponent>();
			var gachaData = VisibleGachas.FirstOrDefault(x => x.Id == gachaId);
			if (gachaComponent == null || gachaData == null)
				return result;

			int index = GetLootTableCurrentIndex(gachaData);
			var reward = gachaComponent.GetLootTable(gachaData, index)?.GetReward(this, gameDatabase, gearDataComponent);
			if (reward != null)
			{
				result.Rewards.Add(reward);
				result.Status = GachaStatus.Success;
				int count = gachaData.SubLootTables?.Count ?? 0;
				LootTableIndexes[gachaId] = count == 0 ? 0 : (index + 1) % (count + 1);
			}
			return result;
		}

		// Summons a champion with its shards: the gacha paid with them is rolled.
		public void BuyShardChampion(string championId, Action<GachaUserInterfaceRequestResponse> callback)
		{
			var gacha = VisibleGachas.FirstOrDefault(x => x.Payments != null && x.Payments.Any(p => p.PrimaryCurrencyId == championId));
			int paymentIdx = gacha == null ? 0 : gacha.Payments.FindIndex(p => p.PrimaryCurrencyId == championId);
			StartGacha(gacha?.Id, paymentIdx, callback);
		}
	}
}
