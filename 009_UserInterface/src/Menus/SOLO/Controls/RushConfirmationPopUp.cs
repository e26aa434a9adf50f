using System.Linq;
using Game;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Util;
using UserInterface.Assets;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.Rewards;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;

namespace UserInterface.Menus.SOLO.Controls
{
	/// <summary>
	/// Asks before rushing a level: the mission popup or dungeon row sets the level on the
	/// GameplayBridge and pushes this; it shows the speed stones the rush costs, its rush button
	/// rushes the level with them (as a rush without confirmation does) and its cancel closes.
	/// RushCallback takes the game's answer to a rush, whether this popup asked first or the
	/// profile skipped it: a rush plays no level, so a started one ends the mission at once as won
	/// with its speed stones and shows its rewards; a refused rush ends the "RushMission" throbber
	/// and tells the player.
	/// </summary>
	public class RushConfirmationPopUp : PopUpMenu
	{
		private TextBase tf_cost;
		private SimpleButton btn_confirm;
		private SimpleButton btn_cancel;

		public RushConfirmationPopUp()
		{
			Name = "menu_rushConfirmationPopUp";
		}

		protected override void Init()
		{
			base.Init();
			tf_cost = new TextBase();
			tf_cost.Name = "tf_cost";
			tf_cost.FontName = "LatinTitle";
			tf_cost.FontSize = 60;
			tf_cost.Width = 600f;
			mc_content.AddChild(tf_cost);
			btn_confirm = new SimpleButton(commonButton.btn_large_orange);
			btn_confirm.Name = "btn_confirm";
			btn_confirm.LabelID = "menu.common_btn_rush";
			btn_confirm.Y = 120f;
			mc_content.AddChild(btn_confirm);
			btn_cancel = new SimpleButton(commonButton.btn_large);
			btn_cancel.Name = "btn_cancel";
			btn_cancel.LabelID = "menu.common_btn_cancel";
			btn_cancel.X = 400f;
			btn_cancel.Y = 120f;
			mc_content.AddChild(btn_cancel);
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			btn_confirm.TouchEnd += ConfirmTouchEndHandler;
			btn_cancel.TouchEnd += CancelTouchEndHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			btn_confirm.TouchEnd -= ConfirmTouchEndHandler;
			btn_cancel.TouchEnd -= CancelTouchEndHandler;
		}

		protected override void OnFocusIn(object sender, System.EventArgs e)
		{
			base.OnFocusIn(sender, e);
			LevelData level = Stage.World.GetGlobalComponent<MissionComponent>().GetLevelData(GameplayBridge.LevelType, GameplayBridge.ScenarioID, GameplayBridge.MissionID);
			LevelDifficultyData difficulty = level?.Difficulties.FirstOrDefault(x => x.Level == GameplayBridge.Difficulty);
			tf_cost.Text = (difficulty?.SpeedStonesQty ?? 0).ToString();
			Center();
		}

		private void ConfirmTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Closed first: a rush that ends at once shows its rewards above the screen below.
			RootManager root = Root;
			MenuStack.Pop();
			root.GetControl<Throbber>().TransactionBegin("RushMission", null, true);
			root.GetBridge<GameplayBridge>().PlayLevel(RushCallback, useSpeedStone: true);
		}

		private void CancelTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			MenuStack.Pop();
		}

		public static void RushCallback(StartMissionResult result)
		{
			RootManager root = RootManager.RootInstance;
			if (root == null)
			{
				return;
			}
			if (result != null && result.SubStatus == StartMissionStatus.Success)
			{
				EndMissionArgs args = new EndMissionArgs { Status = MissionResult.Status.Success, UseSpeedStone = true, TutoFailId = string.Empty };
				MoreAsync.FireAndForgetTask(root.Profile.EndMission(args, root.Stage.World.CancellationToken, ShowRushRewards));
				return;
			}
			root.GetControl<Throbber>()?.TransactionEnd("RushMission");
			root.UnknownAlert(false, null);
		}

		private static void ShowRushRewards(MissionResult result)
		{
			RootManager root = RootManager.RootInstance;
			if (root == null)
			{
				return;
			}
			root.GetControl<Throbber>()?.TransactionEnd("RushMission");
			if (result.StatusCode != MissionResult.Status.Success)
			{
				root.UnknownAlert(false, result.ErrorMessage);
				return;
			}
			InventoryBridge inventory = root.GetBridge<InventoryBridge>();
			root.MenuStack.Push(typeof(Rewards), new RewardsParams(result.Rewards.Select(x => new RewardVO(x, inventory)).ToList(), false, null, true));
		}
	}
}
