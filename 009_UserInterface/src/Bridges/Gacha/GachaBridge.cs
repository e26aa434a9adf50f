using Game;
using System;
using System.Collections.Generic;
using System.Linq;
using UserInterface.Bridges.Gacha.VO;
using UserInterface.Managers;

namespace UserInterface.Bridges.Gacha
{
	/// <summary>
	/// The summons' state as the summon screen shows it.
	/// </summary>
	public class GachaBridge : Bridge
	{
		public GachaBridge(RootManager root) : base(root)
		{
		}

		/// <summary>
		/// True while a time-limited summon (an event's custom gacha) is running.
		/// </summary>
		public bool HasNewGachaAvailable()
		{
			GachaComponent gacha = Stage.World.GetGlobalComponent<GachaComponent>();
			return gacha != null && Profile != null && gacha.GetCustomGachas(Profile).Count > 0;
		}

		/// <summary>
		/// The summons the screen shows, as last read: those of the player's groups and the
		/// events' ones, in display order; one shown only when its currency is held is left out
		/// without it.
		/// </summary>
		public List<GachaData> VisibleGachas { get; private set; } = new List<GachaData>();

		private bool CanPay(GachaData gacha)
		{
			return gacha.Payments != null && gacha.Payments.Any(x => Profile.HasEnoughCurrency(x.PrimaryCurrencyId, x.PrimaryCurrencyQty)
				&& (string.IsNullOrEmpty(x.SecondaryCurrencyId) || Profile.HasEnoughCurrency(x.SecondaryCurrencyId, x.SecondaryCurrencyQty)));
		}

		/// <summary>
		/// Reads the visible summons again.
		/// </summary>
		public void ResetVisibleGachaList()
		{
			GachaComponent gacha = Stage.World.GetGlobalComponent<GachaComponent>();
			if (gacha == null || Profile == null)
			{
				VisibleGachas = new List<GachaData>();
				return;
			}
			VisibleGachas = gacha.Gachas.Where(x => (x.Group & gacha.GachaGroupMask) != 0).Concat(gacha.GetCustomGachas(Profile))
				.Where(x => x.DisplayIfNoCurrency || CanPay(x)).OrderBy(x => x.DisplayOrder).ToList();
		}

		/// <summary>
		/// One payment of a summon as its button shows it: its price, the player's amount of its
		/// first currency and how many times the player can pay it.
		/// </summary>
		public GachaVO GetGachaVO(GachaData gacha, int paymentIdx)
		{
			PaymentData payment = gacha.Payments[paymentIdx];
			int amount = Profile.GetCurrencyAmount(payment.PrimaryCurrencyId);
			return new GachaVO
			{
				Id = gacha.Id,
				PrimaryCurrencyId = payment.PrimaryCurrencyId,
				PrimaryCurrencyQty = payment.PrimaryCurrencyQty,
				SecondaryCurrencyId = payment.SecondaryCurrencyId,
				SecondaryCurrencyQty = payment.SecondaryCurrencyQty,
				CurrencyAmount = amount,
				ChanceNum = payment.PrimaryCurrencyQty > 0 ? amount / payment.PrimaryCurrencyQty : 0,
			};
		}

		/// <summary>
		/// Draws a summon, paid with one of its payments, through the profile's request; the
		/// answer (its rewards, or why it was refused) goes to the callback.
		/// </summary>
		public void StartGacha(string gachaId, int paymentIdx, Action<GachaUserInterfaceRequestResponse> callback)
		{
			Stage.World.GetGlobalComponent<GachaComponent>().StartGacha(Profile, gachaId, paymentIdx, callback);
		}

		/// <summary>
		/// Whether a summon of a tab is shown and the player can pay for it now.
		/// </summary>
		public bool IsGachaAvailable(GachaTab tab)
		{
			return Profile != null && VisibleGachas.Any(x => x.TabId == tab && CanPay(x));
		}
	}
}
