using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Game
{
	// The gifts the clan's members sent the player: kept until collected or expired, and what
	// they give.
	public partial class PlayerProfileComponent
	{
		/// <summary>
		/// The gifts the clan's members sent the player, kept until collected or expired.
		/// </summary>
		[SyncReliable, TemplateIgnore(false)]
		public List<ClanGiftData> ClanGifts { get; set; } = new List<ClanGiftData>();

		public void AddClanGiftReward(LevelRewardData reward, DateTime dateReceived)
		{
			string clanId = World.Clan?.GetUserComponent<GameClanComponent>(FedId)?.Clan?.Id ?? string.Empty;
			ClanGifts.Add(new ClanGiftData { GiftRewardData = reward, GiftDateReceived = dateReceived, ClanId = clanId });
		}

		/// <summary>
		/// What the clan's gifts still valid give, summed (the first gift's reward with the amount
		/// of all those of its kind); null without one.
		/// </summary>
		public LevelRewardData GetClanGiftReward()
		{
			DateTime now = GetServerTime();
			List<ClanGiftData> gifts = ClanGifts.Where(x => x.GiftRewardData != null && !x.HasExpired(now)).ToList();
			if (gifts.Count == 0)
				return null;
			LevelRewardData first = gifts[0].GiftRewardData;
			return new CurrencyReward(first.Id, gifts.Where(x => x.GiftRewardData.Id == first.Id).Sum(x => x.GiftRewardData.Amount), Tracking.IncomeSource.TRACKING_TODO);
		}

		public void CollectClanGiftReward(Action<UserInterfaceRequestResponse> callback)
		{
			MoreAsync.FireAndForgetTask(CollectClanGiftRewardTask(World.CancellationToken, callback));
		}

		async Task CollectClanGiftRewardTask(CancellationToken ct, Action<UserInterfaceRequestResponse> callback)
		{
			UserInterfaceRequestResponse response = new UserInterfaceRequestResponse();
			try
			{
				response = await CollectClanGiftRewardRequest(ct);
			}
			catch (OperationCanceledException)
			{
				response.SetTimeout(false);
			}
			callback?.Invoke(response);
		}

		/// <summary>
		/// Gives each gift still valid and drops every gift, the expired ones too.
		/// </summary>
		public async Task<UserInterfaceRequestResponse> CollectClanGiftRewardRequest(CancellationToken ct)
		{
			RemoteRequestContext remoteCall = this.RemoteRequest();
			if (remoteCall.ShouldInvoke)
			{
				return (UserInterfaceRequestResponse)await remoteCall.InvokeAsync(ct);
			}
			UserInterfaceRequestResponse response = new UserInterfaceRequestResponse();
			DateTime now = GetServerTime();
			List<ClanGiftData> valid = ClanGifts.Where(x => x.GiftRewardData != null && !x.HasExpired(now)).ToList();
			if (valid.Count == 0)
			{
				response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
				return response;
			}
			foreach (ClanGiftData gift in valid)
				gift.GiftRewardData.Give(this);
			ClanGifts.Clear();
			await PostTransaction(ct, true);
			return response;
		}
	}
}
