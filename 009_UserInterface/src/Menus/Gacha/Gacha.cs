using System.Collections.Generic;
using System.Linq;
using Game;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Animation;
using UserInterface.Bridges.Gacha;
using UserInterface.Bridges.Gacha.VO;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Shop;
using UserInterface.Components;
using UserInterface.Controls.Background;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.Rewards;
using UserInterface.Menus.Gacha.Controls;

namespace UserInterface.Menus.Gacha
{
	/// <summary>
	/// The summons screen: the gachas' holder (a GachaItem per summon the bridge shows, then a
	/// GachaPaymentItem per other payment of it), the holder the results play in, and the fusion
	/// panel that btn_fusionToggle shows and hides; the news icon tells of a new gacha. A draw of
	/// one champion plays in GachaResult; a draw of several rewards shows them in GachaRewards.
	/// </summary>
	public class Gacha : MenuBase
	{
		private Sprite mc_gachaHolder;
		private Sprite mc_gachaResultHolder;
		private SimpleButton btn_fusionToggle;
		private GachaFusion mc_fusion;
		private NewsIcon mc_news;
		// The summon and payment index of each item in the holder.
		private readonly Dictionary<Sprite, (string GachaId, int PaymentIdx, GachaVO VO)> _payments = new Dictionary<Sprite, (string, int, GachaVO)>();

		public Gacha()
		{
			Name = "menu_gacha";
			ViewId = "menu_gacha";
			BackgroundType = BackgroundType.SeeThrough;
		}

		protected override void Init()
		{
			base.Init();
			mc_gachaHolder = new Sprite();
			mc_gachaHolder.Name = "mc_gachaHolder";
			AddChild(mc_gachaHolder);
			mc_gachaResultHolder = new Sprite();
			mc_gachaResultHolder.Name = "mc_gachaResultHolder";
			AddChild(mc_gachaResultHolder);
			// The fusion panel is added when the toggle opens it (its start takes the fusion room's camera).
			mc_fusion = new GachaFusion();
			mc_fusion.Name = "mc_fusion";
			btn_fusionToggle = new SimpleButton(UserInterface.Assets.commonButton.btn_large_grey);
			btn_fusionToggle.Name = "btn_fusionToggle";
			btn_fusionToggle.LabelID = "menu.summon_fusion";
			AddChild(btn_fusionToggle);
			mc_news = new NewsIcon(NewsIconType.New);
			mc_news.Name = "mc_news";
			mc_news.Visible = false;
			btn_fusionToggle.AddChild(mc_news);
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			btn_fusionToggle.TouchEnd += FusionToggleTouchEndHandler;
			GachaItem.OnGachaPurchase += GachaPurchaseHandler;
			GachaPaymentItem.OnGachaPurchase += GachaPurchaseHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			btn_fusionToggle.TouchEnd -= FusionToggleTouchEndHandler;
			GachaItem.OnGachaPurchase -= GachaPurchaseHandler;
			GachaPaymentItem.OnGachaPurchase -= GachaPurchaseHandler;
		}

		protected override void OnFocusIn(object sender, System.EventArgs e)
		{
			base.OnFocusIn(sender, e);
			RefreshNewsIcons();
			RefreshGachas();
		}

		/// <summary>
		/// Lists the summons again, with the player's amounts of their currencies.
		/// </summary>
		private void RefreshGachas()
		{
			var gachaBridge = Root.GetBridge<GachaBridge>();
			gachaBridge.ResetVisibleGachaList();
			mc_gachaHolder.RemoveAllChildren();
			_payments.Clear();
			foreach (GachaData gacha in gachaBridge.VisibleGachas)
			{
				for (int i = 0; i < (gacha.Payments?.Count ?? 0); i++)
				{
					GachaVO vo = gachaBridge.GetGachaVO(gacha, i);
					Sprite item = i == 0 ? new GachaItem { GachaVO = vo } : new GachaPaymentItem { GachaVO = vo };
					item.Name = "item_" + gacha.Id + "_" + i;
					item.Y = 250f * _payments.Count;
					_payments[item] = (gacha.Id, i, vo);
					mc_gachaHolder.AddChild(item);
				}
			}
		}

		private void GachaPurchaseHandler(GachaItem item)
		{
			Purchase(item);
		}

		private void GachaPurchaseHandler(GachaPaymentItem item)
		{
			Purchase(item);
		}

		private void Purchase(Sprite item)
		{
			if (_payments.TryGetValue(item, out var payment))
				Root.GetBridge<GachaBridge>().StartGacha(payment.GachaId, payment.PaymentIdx, response => GachaAnsweredHandler(payment.VO, response));
		}

		/// <summary>
		/// A summon the player cannot pay for opens the not-enough-currency pop-up; a draw shows
		/// what it gave.
		/// </summary>
		private void GachaAnsweredHandler(GachaVO vo, GachaUserInterfaceRequestResponse response)
		{
			if (Root == null)
				return;
			if (response.SubStatus == GachaStatus.NotEnoughCurrency)
			{
				bool primaryHeld = Root.Profile.HasEnoughCurrency(vo.PrimaryCurrencyId, vo.PrimaryCurrencyQty);
				Root.GetBridge<ShopBridge>().ShowNotEnoughCurrencyPopUp(primaryHeld ? vo.SecondaryCurrencyId : vo.PrimaryCurrencyId, primaryHeld ? vo.SecondaryCurrencyQty : vo.PrimaryCurrencyQty);
				return;
			}
			if (response.Status != UserInterfaceRequestResponse.RequestStatus.Success)
			{
				Root.UnknownAlert();
				return;
			}
			if (response.RewardsData.Count == 1 && response.RewardData is HeroReward champion)
			{
				MenuStack.Push(typeof(GachaResult), champion);
				return;
			}
			var inventory = Root.GetBridge<InventoryBridge>();
			MenuStack.Push(typeof(GachaRewards), new RewardsParams(response.RewardsData.OfType<LevelRewardData>().Select(x => new RewardVO(x, inventory)).ToList()));
		}

		public void RefreshNewsIcons()
		{
			var gachaBridge = Root.GetBridge<GachaBridge>();
			mc_news.Visible = gachaBridge != null && gachaBridge.HasNewGachaAvailable();
		}

		private void FusionToggleTouchEndHandler(object sender, TouchEventArgs e)
		{
			bool show = mc_fusion.Parent == null;
			mc_gachaHolder.Visible = !show;
			if (show)
			{
				// The fusion plays in its own room: its camera and spawn positions are the current room's.
				Root.GetBridge<AnimationBridge>().SetCurrentRoom(RoomTypes.FusionRoom);
				AddChildAt(mc_fusion, GetChildIndex(btn_fusionToggle));
				mc_fusion.RefreshData();
			}
			else
			{
				RemoveChild(mc_fusion);
			}
		}
	}
}
