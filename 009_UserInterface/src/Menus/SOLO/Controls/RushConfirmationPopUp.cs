using System.Linq;
using Game;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Assets;
using UserInterface.Bridges.Gameplay;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;

namespace UserInterface.Menus.SOLO.Controls
{
	/// <summary>
	/// Asks before rushing a level: the mission popup or dungeon row sets the level on the
	/// GameplayBridge and pushes this; it shows the speed stones the rush costs, its rush button
	/// rushes the level with them (as a rush without confirmation does) and its cancel closes.
	/// RushCallback takes the game's answer to a rush, whether this popup asked first or the
	/// profile skipped it: a refused rush ends the "RushMission" throbber and tells the player.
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
			Root.GetControl<Throbber>().TransactionBegin("RushMission", null, true);
			Root.GetBridge<GameplayBridge>().PlayLevel(RushCallback, useSpeedStone: true);
			MenuStack.Pop();
		}

		private void CancelTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			MenuStack.Pop();
		}

		public static void RushCallback(StartMissionResult result)
		{
			RootManager root = RootManager.RootInstance;
			if (root == null || (result != null && result.SubStatus == StartMissionStatus.Success))
			{
				return;
			}
			root.GetControl<Throbber>()?.TransactionEnd("RushMission");
			root.UnknownAlert(false, null);
		}
	}
}
