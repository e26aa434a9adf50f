using System.Collections.Generic;
using System.Linq;

using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;

using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Sound;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;

using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.B;


namespace UserInterface.Controls.Rewards
{
	using Throbber = UserInterface.Controls.Throbber.Throbber;
	/// <summary>
	/// Adds the category index and the number of rewards to pick. The base gear reward and
	/// speed-stone flag keep their defaults.
	/// </summary>
	public class SelectiveRewardsParams : RewardsParams
	{
		public int NumOfChoice;
		public int CategoryIndex;
		public SelectiveRewardsParams(int categoryIndex, List<RewardVO> rewards, bool showBooster = false, int numOfChoice = 0):base(rewards, showBooster)
		{
			CategoryIndex = categoryIndex;
			NumOfChoice = numOfChoice;
		}
	}
	/// <summary>
	/// Lets the player pick a set number of rewards from a list. OnPush reads
	/// SelectiveRewardsParams from the push parameter. RefreshData then sets the title and the
	/// selection cap from NumOfChoice. The select and deselect handlers toggle the portrait glow
	/// and frame alpha. They enable the close button only when the selection count equals
	/// NumOfChoice. Closing sends the category and the selected indexes to the profile while a
	/// throbber shows, then pops the menu.
	/// </summary>
	public class SelectiveRewards : Rewards, IFastAccess
	{
		/// <summary>
		/// Null when the push parameter is not a SelectiveRewardsParams. The handlers and
		/// RefreshData check for that before use.
		/// </summary>
		private SelectiveRewardsParams _param;

		// Methods (protected) //////////////////////////////////////

		protected override void Init()
		{
			base.Init();

			list_rewardItems.DeselectWhenSelected = true;	// == disable selected showing
			// The close button stays disabled until the required number of rewards is selected.
			btn_close.MouseEnabled = false;
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();

			list_rewardItems.ItemSelect += RewardsItemSelectHandler;
			list_rewardItems.ItemDeselect += RewardsItemDeselectHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();

			list_rewardItems.ItemSelect -= RewardsItemSelectHandler;
			list_rewardItems.ItemDeselect -= RewardsItemDeselectHandler;
		}

		protected override void OnPush(object sender, Ixtarex.Engine.UI.Controls.MenuEventArgs e)
		{
			base.OnPush(sender, e);
			
			_param = e.Param as SelectiveRewardsParams;
		}

		private void RewardsItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
			RewardPortrait rewardPortrait = e.DisplayItem as RewardPortrait;

			if (rewardPortrait != null)
			{
				rewardPortrait.AssetGlow.Visible = true;
				// Selected portraits get a full-alpha frame and unselected ones half alpha. The
				// data handler keeps the same rule.
				rewardPortrait.AssetFrame.Alpha = rewardPortrait.AssetGlow.Visible? 1 : 0.5f;

				Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_item_select");
			}

			if (_param != null)
				btn_close.MouseEnabled = list_rewardItems.selectedIndexes.Count == _param.NumOfChoice;
		}

		private void RewardsItemDeselectHandler(object sender, ListViewItemEventArgs e)
		{
			RewardPortrait rewardPortrait = e.DisplayItem as RewardPortrait;

			if (rewardPortrait != null)
			{
				rewardPortrait.AssetGlow.Visible = false;
				rewardPortrait.AssetFrame.Alpha = rewardPortrait.AssetGlow.Visible? 1 : 0.5f;
			}

			if (_param != null)
				btn_close.MouseEnabled = list_rewardItems.selectedIndexes.Count == _param.NumOfChoice;
		}

		protected override void RewardItemTapHandler(object sender, ListViewItemEventArgs e)
		{
			// Does not call the base tap handler. For gear, it only clears the random-substat flag
			// on the reward's gear.
			RewardVO reward = _rewards[e.ItemIndex];

			if (reward.Type == RewardType.Gear)
			{
				// This mean, on a selective reward after clearing a miniboss, 
				// you will see a gear with its actual main stat, but 0 substat
				reward.GearVO.HasRandomSubStats = false;
			}
		}

		protected override void RewardItemsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			RewardPortrait rewardPortrait = e.DisplayItem as RewardPortrait;
			rewardPortrait.RewardVO = _rewards[e.ItemIndex];
			rewardPortrait.UseTapEvent = false;

			// Rebuilt items take their glow from the current selection, so they match what the
			// player picked.
			rewardPortrait.AssetGlow.Visible = list_rewardItems.selectedIndexes.Contains(e.ItemIndex);
			rewardPortrait.AssetFrame.Alpha = rewardPortrait.AssetGlow.Visible? 1 : 0.5f;
		}

		protected override void RefreshData()
		{
			base.RefreshData();

			if (_param != null)
			{
				this.tf_title.Text = LocalizationManager.ParseStringID("menu.mobarewards_choose_x_rewards", _param.NumOfChoice);
				this.list_rewardItems.MaxSelectableItems = _param.NumOfChoice;
			}
		}

		protected override void CloseBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Replaces the base close behaviour with sending the selection.
			SendSelectionInfo();
		}

		private async void SendSelectionInfo()
		{
			// Begin and end must use the same transaction key, "ChoosePendingReward", to pair up.
			Root.GetControl<Throbber>().TransactionBegin("ChoosePendingReward", null, true);
			// The default token means the request is never cancelled. The response is not checked,
			// and the menu pops after the task completes.
			Game.UserInterfaceRequestResponse response = await Root.Profile.ChoosePendingRewardTask(default(System.Threading.CancellationToken), _param.CategoryIndex, list_rewardItems.SelectedIndexes.ToList());
			Root.GetControl<Throbber>().TransactionEnd("ChoosePendingReward");

			MenuStack.Pop();
		}
	}
}
