/*
 * Shows the end of a MOBA match. OnPush stores whether the match was won, taken from the push
 * parameter. Each focus then reads the match result from the multiplayer bridge, sets the title
 * and the two scores, and sizes the blue and red player lists. The lists fill their rows from that
 * stored result through the item handlers, one record per row. Continue leaves for the hub: in the
 * action environment it reloads the hub through the gameplay bridge; otherwise it returns to the
 * root class, or pushes it.
 */
using System;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Bridges.MOBA.VO;
using UserInterface.Bridges.Multiplayer;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Menus.ActionResult.Controls;

namespace UserInterface.Menus.ActionResult
{
	/// <summary>
	/// The MOBA score screen, pushed with whether the match was won: the match's result as the
	/// multiplayer bridge reads it (each team's score and a row per player) and the continue
	/// button, which goes back to the hub.
	/// </summary>
	public class MobaScore : MenuBase
	{
		private bool _isVictory;
		private MobaResultVO _result;
		private TextBase tf_title;
		private TextBase tf_scoreBlue;
		private TextBase tf_scoreRed;
		private ScrollableListBase list_blue;
		private ScrollableListBase list_red;
		private SimpleButton btn_continue;

		public MobaScore()
		{
			Name = "menu_mobaScore";
			ShowFreemiumBar = false;
			ViewId = "menu_mobaScore";
		}

		protected override void Init()
		{
			base.Init();
			tf_title = new TextBase();
			tf_title.Name = "tf_title";
			// Centres the 1024-wide title by starting it 512 to the left of the master's centre.
			tf_title.X = Config.Global.Master.Center.X - 512f;
			tf_title.Y = 40f;
			tf_title.Width = 1024f;
			tf_title.FontName = "BebasNeue";
			tf_title.FontSize = 120;
			AddChild(tf_title);

			tf_scoreBlue = new TextBase();
			tf_scoreBlue.Name = "tf_scoreBlue";
			tf_scoreBlue.X = 700f;
			tf_scoreBlue.Y = 200f;
			tf_scoreBlue.FontName = "BebasNeue";
			tf_scoreBlue.FontSize = 80;
			AddChild(tf_scoreBlue);

			tf_scoreRed = new TextBase();
			tf_scoreRed.Name = "tf_scoreRed";
			tf_scoreRed.X = 1250f;
			tf_scoreRed.Y = 200f;
			tf_scoreRed.FontName = "BebasNeue";
			tf_scoreRed.FontSize = 80;
			AddChild(tf_scoreRed);

			// Both lists use the same 960 by 700 area; blue starts at x 40 and red at x 1048,
			// leaving 48 between them.
			var bounds = new Rectangle(0, 0, 960, 700);
			list_blue = new ScrollableListBase(ListStrategies.VERTICAL, typeof(MobaPlayerScoreItem), bounds, bounds, 1f, 1, 0f, 10f);
			list_blue.Name = "list_blue";
			list_blue.X = 40;
			list_blue.Y = 320;
			AddChild(list_blue);

			list_red = new ScrollableListBase(ListStrategies.VERTICAL, typeof(MobaPlayerScoreItem), bounds, bounds, 1f, 1, 0f, 10f);
			list_red.Name = "list_red";
			list_red.X = 1048;
			list_red.Y = 320;
			AddChild(list_red);

			btn_continue = new SimpleButton(commonButton.btn_large);
			btn_continue.Name = "btn_continue";
			btn_continue.X = 1650;
			btn_continue.Y = 1030;
			btn_continue.ScaleX = btn_continue.ScaleY = 0.95f;
			btn_continue.LabelID = "menu.moba_btn_continue";
			AddChild(btn_continue);
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			list_blue.ItemData += BlueItemDataHandler;
			list_red.ItemData += RedItemDataHandler;
			btn_continue.TouchEnd += ContinueTouchEndHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			list_blue.ItemData -= BlueItemDataHandler;
			list_red.ItemData -= RedItemDataHandler;
			btn_continue.TouchEnd -= ContinueTouchEndHandler;
		}

		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);
			// Only a boolean true counts as a victory; a missing or non-boolean param shows
			// defeat.
			_isVictory = e.Param is bool won && won;
		}

		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);
			// The result is read again on every focus, and the item handlers read rows from it, so
			// it is set before the counts below.
			_result = Root.GetBridge<MultiplayerBridge>().GetMobaResult();
			tf_title.StringID = _isVictory ? "menu.endscenario_victory" : "menu.endscenario_defeat";
			tf_scoreBlue.Text = _result.ScoreBlue.ToString();
			tf_scoreRed.Text = _result.ScoreRed.ToString();
			// The counts come from each team's records, so the handlers' row indexes stay within
			// that team's list.
			list_blue.ItemCount = _result.PlayerRecordsBlue.Count;
			list_red.ItemCount = _result.PlayerRecordsRed.Count;
		}

		private void BlueItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			var item = (MobaPlayerScoreItem)e.DisplayItem;
			// e.ItemIndex picks the blue record for this row, and RefreshData then redraws the row
			// from it.
			item.PlayerRecordVo = _result.PlayerRecordsBlue[e.ItemIndex];
			item.RefreshData();
		}

		private void RedItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			var item = (MobaPlayerScoreItem)e.DisplayItem;
			item.PlayerRecordVo = _result.PlayerRecordsRed[e.ItemIndex];
			item.RefreshData();
		}

		private void ContinueTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			if (Root.Environment == RootManager.EnvironmentTypes.Action)
			{
				// In the action environment, the exit from this view goes to the tutorial bridge
				// before the hub loads.
				TutorialBridgeRef.DispatchExitView(ViewId);
				Root.GetBridge<Bridges.Gameplay.GameplayBridge>().LoadHUB();
			}
			else if (MenuStack.GetMenuIndexInStack(Root.RootClass) != MenuStack.INVALID_INDEX)
			{
				// When the root class is already on the stack, the screens above it are popped;
				// otherwise the root class is pushed fresh.
				MenuStack.PopAllAbove(Root.RootClass);
			}
			else
			{
				MenuStack.Push(Root.RootClass, null);
			}
		}
	}
}
