using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.ChampionPortraitItem;

namespace UserInterface.Menus.Gacha
{
	/// <summary>
	/// The popup of a fusion material, pushed by GachaFusion with its FusionMaterialPopUpParam:
	/// lists the heroes the param's filter allows that are the hero the slot asks for (the fusion
	/// takes no other); tapping one picks it and closes the popup, which tells the param's OnClosed.
	/// </summary>
	public class FusionMaterialPopUp : PopUpMenu
	{
		private FusionMaterialPopUpParam _param;
		private List<ChampionVO> _candidates = new List<ChampionVO>();
		private ScrollableListBase list_champions;

		public FusionMaterialPopUp()
		{
			Name = "menu_fusionMaterialPopUp";
		}

		protected override void Init()
		{
			base.Init();
			var bounds = new Rectangle(0, 0, 1500, 700);
			list_champions = new ScrollableListBase(ListStrategies.VERTICAL, typeof(ChampionPortraitItem), bounds, bounds, 1f, 5, 20f, 20f);
			list_champions.Name = "list_champions";
			mc_content.AddChild(list_champions);
			list_champions.ItemData += ChampionsItemDataHandler;
			list_champions.ItemTap += ChampionsItemTapHandler;
		}

		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);
			_param = e.Param as FusionMaterialPopUpParam;
			_candidates = _param == null ? new List<ChampionVO>() : Root.GetBridge<InventoryBridge>().GetInventory(_param.Filter).Where(x => x.HeroID == _param.RequiredVO.HeroID).ToList();
			list_champions.ItemCount = _candidates.Count;
		}

		protected override void OnPop(object sender, EventArgs e)
		{
			base.OnPop(sender, e);
			_param?.OnClosed?.Invoke();
		}

		private void ChampionsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			((ChampionPortraitItem)e.DisplayItem).ChampionVO = _candidates[e.ItemIndex];
		}

		private void ChampionsItemTapHandler(object sender, ListViewItemEventArgs e)
		{
			_param.SelectedChampion = _candidates[e.ItemIndex];
			MenuStack.Pop();
		}
	}
}
