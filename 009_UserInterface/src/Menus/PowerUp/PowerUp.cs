using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Util;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Throbber;
using UserInterface.Menus.PowerUp.Controls;

namespace UserInterface.Menus.PowerUp
{
	/// <summary>
	/// The power-up screen, pushed with the PowerUpModes it opens in (PowerUp when none) for the
	/// inventory's selected champion: the champion, the other champions its mode takes as materials
	/// (red when there are not enough) and, to evolve, the evolution's price on the button that sends
	/// the profile's evolution; an evolved champion shows PowerUpResult. The freemium bar's back pops.
	/// </summary>
	public class PowerUp : MenuBase
	{
		private InventoryBridge _inventoryBridge;
		private PowerUpModes _mode;
		private ChampionVO _champion;
		private List<ChampionVO> _materials = new List<ChampionVO>();

		private ChampionLevelUpPortraitItem btn_champion;
		private TextBase tf_championName;
		private TextBase tf_materials;
		private ScrollableListBase list_materials;
		private PowerUpPurchaseButton btn_evolve;

		public PowerUp()
		{
			Name = "menu_powerUp";
			ViewId = "menu_powerUp";
		}

		protected override void Init()
		{
			base.Init();
			_inventoryBridge = Root.GetBridge<InventoryBridge>();

			btn_champion = new ChampionLevelUpPortraitItem();
			btn_champion.Name = "btn_champion";
			btn_champion.X = 200;
			btn_champion.Y = 300;
			AddChild(btn_champion);

			tf_championName = new TextBase();
			tf_championName.Name = "tf_championName";
			tf_championName.X = 150;
			tf_championName.Y = 200;
			tf_championName.Width = 534;
			tf_championName.FontName = "BebasNeue";
			tf_championName.FontSize = 80;
			AddChild(tf_championName);

			tf_materials = new TextBase();
			tf_materials.Name = "tf_materials";
			tf_materials.X = 800;
			tf_materials.Y = 200;
			tf_materials.Width = 400;
			tf_materials.FontName = "BebasNeue";
			tf_materials.FontSize = 60;
			AddChild(tf_materials);

			var bounds = new Rectangle(0, 0, 1000, 500);
			list_materials = new ScrollableListBase(ListStrategies.VERTICAL, typeof(ChampionPortraitItem), bounds, bounds, 0.6f, 5, 20f, 20f);
			list_materials.Name = "list_materials";
			list_materials.X = 800;
			list_materials.Y = 300;
			AddChild(list_materials);

			btn_evolve = new PowerUpPurchaseButton();
			btn_evolve.Name = "btn_evolve";
			btn_evolve.X = 800;
			btn_evolve.Y = 900;
			btn_evolve.LabelID = "menu.champions_btn_evolve";
			AddChild(btn_evolve);
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			list_materials.ItemData += MaterialsItemDataHandler;
			btn_evolve.TouchEnd += EvolveTouchEndHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			list_materials.ItemData -= MaterialsItemDataHandler;
			btn_evolve.TouchEnd -= EvolveTouchEndHandler;
		}

		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);
			_mode = e.Param is PowerUpModes mode ? mode : PowerUpModes.PowerUp;
			TitleStrId = _mode == PowerUpModes.Evolution ? "menu.champions_btn_evolve" : "menu.champions_btn_powerup";
		}

		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);
			RefreshData();
		}

		private void RefreshData()
		{
			_champion = _inventoryBridge.GetChampionFromUniqueID(_inventoryBridge.SelectedChampionID);
			btn_champion.Visible = _champion != null;
			if (_champion != null)
			{
				btn_champion.ChampionVO = _champion;
				tf_championName.StringID = _champion.NameStrId;
			}

			bool evolution = _mode == PowerUpModes.Evolution;
			_materials = evolution ? _inventoryBridge.GetEvolutionMaterials(_champion) : _inventoryBridge.GetPowerUpMaterials(_champion);
			list_materials.ItemCount = _materials.Count;
			bool enough = evolution ? _inventoryBridge.HasEnoughEvolutionMaterials(_champion) : _inventoryBridge.HasEnoughPowerUpMaterials(_champion);
			EvolutionCostData cost = evolution ? _inventoryBridge.GetEvolutionCost(_champion) : null;
			tf_materials.Text = cost == null ? _materials.Count.ToString() : _materials.Count + "/" + cost.GetEvolutionRequirements().Values.Sum();
			tf_materials.TextColor = (uint)(enough ? GlobalColor.White : GlobalColor.Red);

			// Powering up has no request of the profile's: only the evolution has a button.
			btn_evolve.Visible = evolution && _champion != null;
			if (cost != null)
			{
				btn_evolve.CurrencyId = cost.CurrencyId;
				btn_evolve.Cost = cost.CurrencyQty;
			}
		}

		private void MaterialsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			((ChampionPortraitItem)e.DisplayItem).ChampionVO = _materials[e.ItemIndex];
		}

		private void EvolveTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			if (_champion == null)
				return;
			Root.GetControl<Throbber>().TransactionBegin("PowerUpEvolve", btn_evolve);
			_inventoryBridge.Evolve(_champion.UniqueID, _materials.Select(x => x.UniqueID).ToList(), EvolveCallbackHandler);
		}

		private void EvolveCallbackHandler(EvolutionUserInterfaceRequestResponse response)
		{
			// The answer can come after the screen has left the stage.
			if (Root == null)
				return;
			Root.GetControl<Throbber>().TransactionEnd("PowerUpEvolve");

			if (response.Status == UserInterfaceRequestResponse.RequestStatus.Timeout)
			{
				Root.TimeoutAlert(false, isTimeoutHandled: response.TimeoutHandled);
			}
			else if (response.Status == UserInterfaceRequestResponse.RequestStatus.Success)
			{
				IsDataUpToDate = false;
				ChampionVO evolved = _inventoryBridge.GetChampionFromUniqueID(_champion.UniqueID);
				var result = new PowerUpResultParams(_champion, evolved, null, PowerUpResultType.Evolve);
				result.SkillUps = response.SkillUps.Select(x => evolved.Skills.TryGetValue((int)x, out SkillVO skill) ? skill : null).Where(x => x != null).ToList();
				MenuStack.Push(typeof(PowerUpResult), result);
			}
			else if (response.SubStatus == EvolutionStatus.NotEnoughCurrency)
			{
				EvolutionCostData cost = _inventoryBridge.GetEvolutionCost(_champion);
				var popUp = new NotEnoughCurrencyPopUp(cost.CurrencyId, MenuStack, cost.CurrencyQty, Root);
				popUp.Name = "mc_popUp";
				Root.LayerPopUps.AddChild(popUp);
				popUp.Show();
			}
			else
			{
				Root.GetControl<GenericAlert>().Alert(response.SubStatus.ToString(), "menu.champions_update_error_title", "menu.common_btn_ok", "menu.common_btn_cancel");
			}
		}
	}
}
