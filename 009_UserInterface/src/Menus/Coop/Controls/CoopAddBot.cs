/*
 * A popup for picking one champion from a tile list for the given PlayerId. The owner sets
 * Champions, ReservedIds, PlayerId, CurrentSelectionId and Callback before calling Show. Setting
 * the list's item count fills each portrait through ChampionsItemDataHandler, which grays out
 * unavailable champions. Selecting and deselecting turn the confirm button on and off. Confirm
 * reports the chosen UniqueID through Callback when it changed, then Hide detaches the popup from
 * its parent.
 */
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using System;
using System.Linq;
using UserInterface.Assets;
using UserInterface.Bridges.Multiplayer;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Menus.MOBA.Controls;
using UserInterface.Utilities;
using Ixtarex.Aspects;

namespace UserInterface.Menus.Coop.Controls
{
	public class CoopAddBot : PopUp
	{
		/// <summary>
		/// Passed back unchanged as the first Callback argument.
		/// </summary>
		public string PlayerId { get; set; }

		public Action<string, int> Callback { get; set; }

		[Fast]
		private TextBase tf_title;
		[Fast]
		private CloseButton btn_close;
		[Fast]
		private ScrollableListBase list_champions;
		[Fast]
		private SimpleButton btn_confirm;

		public ScrollableListBase ListChampions => list_champions;
		[Fast]
		public System.Collections.Generic.IEnumerable<int> ReservedIds { get; set; } = new System.Collections.Generic.List<int>();
		public System.Collections.Generic.List<ChampionVO> Champions { get; set; } = new System.Collections.Generic.List<ChampionVO>();
		/// <summary>
		/// With the default -1, confirming calls Callback for any champion whose UniqueID is not
		/// -1.
		/// </summary>
		public int CurrentSelectionId { get; set; } = -1;

		public CoopAddBot()
			: base()
		{
			// background
			var bg = new NineSliceBase(menuPopup.popup_strechable, 0x0 + 764f + 624f, 0x0 + 138f + 690f, 2f)
			{
				Name = "mc_background"
			};

			mc_content.AddChild(bg);

			// champions list background
			var championsListBg = Draw.DrawRectangleWithOutline(0x0 + 65f + 65f, 0x0 + 49f + 123f, bg.Width - 260f, 690f - 210f);
			championsListBg.Name = "mc_listBackground";

			mc_content.AddChild(championsListBg);
			btn_confirm = new SimpleButton(commonButton.btn_large_orange)
			{
				Name = "btn_confirm",
				X = (float)bg.Width * 0.5f,
				Y = 765f
			};

			btn_confirm.AssetBackground.ScaleX = btn_confirm.AssetBackground.ScaleY = 0.8f;

			btn_confirm.RefreshTextDisplay();
			btn_confirm.Textfield.Y = -36f;
			btn_confirm.LabelID = "menu.common_btn_accept";

			mc_content.AddChild(btn_confirm);
			// champions list

			Rectangle listViewPort = new Rectangle(5f, 5f, championsListBg.Width - 10f, championsListBg.Height - 10f);

			// MaxSelectableItems = 1 keeps at most one champion selected, which
			// ConfirmTouchEndHandler reads through SelectedIndex.
			list_champions = new ScrollableListBase(ListStrategies.BaseTileList, typeof(CoopChampionPortraitListItem), listViewPort, null, 288 / 384f, 7, 20f, 22f, false, 0.1f, 0.1f, 0.75f, 20f)
			{
				Name = "list_champions",
				X = 65f + 65f,
				Y = 49f + 123f,
				MaxSelectableItems = 1,
				DeselectWhenSelected = true,
				DeselectOldest = true
			};
			// The mask is the viewport grown by 5 on each side, so its width equals
			// championsListBg.Width again.
			list_champions.AddMask(new Rectangle(0f - 5f, 0f - 5f, listViewPort.Width + 10f, listViewPort.Height + 10f));

			mc_content.AddChild(list_champions);

			// close button
			btn_close = new CloseButton()
			{
				Name = "btn_close",
				X = 1310f,
				Y = 80f
			};

			mc_content.AddChild(btn_close);

			tf_title = new TextBase()
			{
				Name = "tf_title",
				X = 65f + 65f,
				Y = 80f,
				Width = bg.Width - 260f,
				FontName = "BebasNeue",
				FontSize = 80,
				TextColor = 0xEAECF6,
				StringID = "coop.coop_add_bot_title"
			};

			mc_content.AddChild(tf_title);

			BlockerAlpha = 0.90f;

			CenterContent();

		}

		/// <summary>
		/// Every handler added here is removed in UnregisterEventListeners; keep both lists matched
		/// so handlers do not pile up.
		/// </summary>
		protected override void RegisterEventListeners()
		{
			base.RegisterEventListeners();

			btn_close.TouchEnd += CloseTouchEndHandler;
			btn_confirm.TouchEnd += ConfirmTouchEndHandler;
			list_champions.ItemData += ChampionsItemDataHandler;
			list_champions.ItemSelect += ChampionsItemSelectHandler;
			list_champions.ItemDeselect += ChampionsItemDeselectHandler;
		}

		protected override void UnregisterEventListeners()
		{
			base.UnregisterEventListeners();

			btn_close.TouchEnd -= CloseTouchEndHandler;
			btn_confirm.TouchEnd -= ConfirmTouchEndHandler;
			list_champions.ItemData -= ChampionsItemDataHandler;
			list_champions.ItemSelect -= ChampionsItemSelectHandler;
			list_champions.ItemDeselect -= ChampionsItemDeselectHandler;
		}
		
		public override void Show()
		{
			base.Show();
			// Item indices map one-to-one onto Champions, which the data, select and confirm
			// handlers all rely on.
			list_champions.ItemCount = Champions.Count;
			// Confirm is enabled only if a selection survived from before and that champion is
			// still available; a fresh list has index -1.
			ChampionVO selectedChampion = Champions.ElementAtOrDefault(list_champions.SelectedIndex);
			// This repeats the isUnavailable test in ChampionsItemDataHandler, so keep the two in
			// sync. With no active coop boss event the minimum is null, the lifted comparison is
			// false, and battle rating does not block.
			btn_confirm.MouseEnabled = list_champions.SelectedIndex >= 0 && selectedChampion != null
				&& !(selectedChampion.CoopNextPossibleUse > Root.Profile.GetServerTime() || (ReservedIds?.Contains(selectedChampion.UniqueID) ?? false) || selectedChampion.BattleRating < Root.Profile.GetActiveCOOPBossEvent()?.GetMinBR(Root.GetBridge<MultiplayerBridge>().GameClientComponent.MultiplayerDifficulty));
		}

		public override void Hide()
		{
			base.Hide();
			// Because the popup leaves its parent here, showing it again requires adding it to a
			// parent again.
			Parent.RemoveChild(this);
		}
		
		private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			Hide();
		}

		private void ConfirmTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Reads the champion at the list's selected index, the same indexing
			// ChampionsItemDataHandler uses.
			int selectedChampionId = Champions.ElementAtOrDefault(list_champions.SelectedIndex).UniqueID;
			if (CurrentSelectionId != selectedChampionId)
			{
				Callback?.Invoke(PlayerId, selectedChampionId);
			}
		
			Hide();
		}
		
		private void ChampionsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			UserInterface.Controls.ChampionPortraitItem.ChampionPortraitItem championPortraiyt = e.DisplayItem as UserInterface.Controls.ChampionPortraitItem.ChampionPortraitItem;

			ChampionVO listDataProvider = Champions.ElementAtOrDefault(e.ItemIndex);
			championPortraiyt.MobaIconVisible = false;
			championPortraiyt.ShowLeaderSkillIcon = true;
			// A champion is unavailable if its CoopNextPossibleUse is still after server time, if
			// its UniqueID is in ReservedIds (a null set counts as not reserved), or if its battle
			// rating is below the event minimum for the current difficulty.
			bool isUnavailable = listDataProvider.CoopNextPossibleUse > Root.Profile.GetServerTime() || (ReservedIds?.Contains(listDataProvider.UniqueID) ?? false) || listDataProvider.BattleRating < Root.Profile.GetActiveCOOPBossEvent()?.GetMinBR(Root.GetBridge<MultiplayerBridge>().GameClientComponent.MultiplayerDifficulty);
			championPortraiyt.IsLocked = championPortraiyt.IsGrayedOut = isUnavailable;
			championPortraiyt.ChampionVO = listDataProvider;
			championPortraiyt.IsLocked = isUnavailable;
			championPortraiyt.IsSelected = list_champions.SelectedIndex == e.ItemIndex;

			if (championPortraiyt is UserInterface.Menus.MOBA.Controls.CoopChampionPortraitListItem)
			{
				(championPortraiyt as UserInterface.Menus.MOBA.Controls.CoopChampionPortraitListItem).RefreshTimer(championPortraiyt.ChampionVO.CoopNextPossibleUse - Root.Profile.GetServerTime());
				(championPortraiyt as UserInterface.Menus.MOBA.Controls.CoopChampionPortraitListItem).RefreshUseCount();
				// Grayed-out portraits take no mouse input, so unavailable champions cannot be
				// picked.
				championPortraiyt.MouseEnabled = !championPortraiyt.IsGrayedOut;
			}
		}

		private void ChampionsItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
			if (e.DisplayItem is UserInterface.Controls.ChampionPortraitItem.ChampionPortraitItem championItem)
			{

				// Confirm is enabled only for a portrait that is neither locked nor grayed out.
				championItem.IsSelected = !championItem.IsGrayedOut;
				btn_confirm.MouseEnabled = !championItem.IsLocked && !championItem.IsGrayedOut;
			}
		}

		private void ChampionsItemDeselectHandler(object sender, ListViewItemEventArgs e)
		{
			if (e.DisplayItem is UserInterface.Controls.ChampionPortraitItem.ChampionPortraitItem championItem)
			{
				championItem.IsSelected = false;
			}

			// Any deselection disables confirm, since at most one item can be selected.
			btn_confirm.MouseEnabled = false;
		}
	}
}
