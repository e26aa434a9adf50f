/*
 * Shows one boss-dungeon mission row: it builds on the solo mission row, adds a boss frame and a
 * second "rush" button, and opens team selection or a rush flow when tapped. AddedToStage hooks
 * the rush tap and calls RefreshRush, which decides from the CRM speed-stone state whether the
 * rush button is shown. RefreshDisplay sets opacity and interactivity from the mission's unlocked
 * and completed flags at the scenario's difficulty. The battle path and the rush path both check
 * the scenario time against server time and write the same static GameplayBridge fields before
 * leaving the menu. A tween cancellation token is shared by the rush-unavailable message
 * animations and is replaced on each new message.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Game;
using UserInterface.Assets;
using UserInterface.Bridges.Gameplay;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.Throbber;
using UserInterface.Menus.SOLO.Controls;
using UserInterface.Menus.SOLO.WorldMap.Controls;
using UserInterface.Menus.TeamSelection;
using UserInterface.Utilities;
using UserInterface.Managers;
using UserInterface.Components;

namespace UserInterface.Menus.BossDungeon.Controls
{
    public class DungeonMissionItem : SoloMissionItem, IFastAccess
    {
		private BitmapBase mc_bgFrame;

		private PurchaseButtonSquare btn_rush;

		private Sprite mc_lockRush;

		private Sprite mc_rushUnavailable;

		private TextBase tf_rushUnavailable;

		private TweenCancellationToken _cancellationToken;

		#region IFastAccess implementation

		/// <summary>
		/// Level 0 addresses this class's own six fields by token; any other level is passed to the
		/// base method with level reduced by one. An unknown token at level 0 throws
		/// FastAccessException.
		/// </summary>
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			if (level != 0)
			{
				base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
				return;
			}
			switch (token)
			{
			case 1:
				mc_bgFrame = (BitmapBase)value;
				return;
			case 2:
				btn_rush = (PurchaseButtonSquare)value;
				return;
			case 3:
				mc_lockRush = (Sprite)value;
				return;
			case 4:
				mc_rushUnavailable = (Sprite)value;
				return;
			case 5:
				tf_rushUnavailable = (TextBase)value;
				return;
			case 6:
				_cancellationToken = (TweenCancellationToken)value;
				return;
			}
			throw new FastAccessException(token);
		}

		/// <summary>
		/// Reads the same token table that SetFastValue writes, delegating non-zero levels to the
		/// base in the same way.
		/// </summary>
		object IFastAccess.GetFastValue(int token, int level)
		{
			if (level != 0)
			{
				return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
			}
			switch (token)
			{
			case 1:
				return mc_bgFrame;
			case 2:
				return btn_rush;
			case 3:
				return mc_lockRush;
			case 4:
				return mc_rushUnavailable;
			case 5:
				return tf_rushUnavailable;
			case 6:
				return _cancellationToken;
			}
			throw new FastAccessException(token);
		}

		#endregion
		static Dictionary<FastTokenKey, int> __FastAccessMap;
		/// <summary>
		/// Synchronized, so the lazy map creation cannot run on two threads at once.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		protected static int avo(FastTokenKey fastTokenKey, int level)
		{
			if (__FastAccessMap == null)
			{
				__FastAccessMap = new Dictionary<FastTokenKey, int>
				{
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.BossDungeon.Controls.DungeonMissionItem", "mc_bgFrame"),
						1
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.BossDungeon.Controls.DungeonMissionItem", "btn_rush"),
						2
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.BossDungeon.Controls.DungeonMissionItem", "mc_lockRush"),
						3
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.BossDungeon.Controls.DungeonMissionItem", "mc_rushUnavailable"),
						4
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.BossDungeon.Controls.DungeonMissionItem", "tf_rushUnavailable"),
						5
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.BossDungeon.Controls.DungeonMissionItem", "_cancellationToken"),
						6
					}
				};
			}
			int num;
			if (!__FastAccessMap.TryGetValue(fastTokenKey, out num))
			{
				// A key not declared here is resolved by the base class one level deeper.
				num = SoloMissionItem.axr(fastTokenKey, level + 1);
			}
			else
			{
				// The level is packed above bit 24. For example, btn_rush at level 1 gives 2 | (1
				// << 24) = 16777218.
				num |= level << 24;
			}
			return num;
		}
		public DungeonMissionItem()
		{
			// Clears the base row's drawn background so the boss frame bitmap replaces it.
			mc_background.Graphics.Clear();
            mc_bgFrame = new BitmapBase(menuWorldMap.worldMap_frame_boss);
			mc_bgFrame.Y = -3f;
			mc_bgFrame.ScaleX = 1.3f;
			mc_bgFrame.Name = "mc_bgFrame";
			mc_background.AddChild(mc_bgFrame);
			list_enemies.X = 315f;
			btn_battle.X = 430f;
			tf_missionNum.X = 180f;
			tf_missionNum.TextColor = 10600446u;
			mc_lock.X = 460f;
			// Bounds are taken after the frame is scaled by 1.3, so they cover the wide layout.
			_bounds = mc_bgFrame.GetBounds(this);
			btn_rush = new PurchaseButtonSquare(commonButton.btn_square_small, 0.74f);
			btn_rush.Name = "btn_rush";
			btn_rush.X = 580f;
			btn_rush.Y = btn_battle.Y;
			btn_rush.Textfield.Filters = new Filter[]
			{
				new GlowFilter(Ixtarex.Engine.Color32.FromARGB(1711276032u), 6f, 6f, 2f, false)
			};
			btn_rush.SfxTouchEnd = "sfx_ui_general_button_confirm";
			// Hidden until RefreshRush finds speed stones active.
			btn_rush.Visible = false;
			AddChild(btn_rush);
			mc_lockRush = new BitmapBase(commonIcons.icon_lock_small);
			mc_lockRush.Name = "mc_lockRush";
			mc_lockRush.X = 610f;
			mc_lockRush.Y = 40f;
			AddChild(mc_lockRush);
			mc_rushUnavailable = new Sprite();
			mc_rushUnavailable.Name = "mc_rushUnavailable";
			mc_rushUnavailable.X = 130f;
			mc_rushUnavailable.Y = 150f;
			// The message panel starts invisible. Mouse input is off so the panel never catches
			// taps meant for the row.
			mc_rushUnavailable.Alpha = 0f;
			mc_rushUnavailable.MouseChildren = (mc_rushUnavailable.MouseEnabled = false);
			mc_rushUnavailable.HitRect = new Rectangle(0f, 0f, 2f, 2f);
			AddChild(mc_rushUnavailable);
			var nineSliceBase = new NineSliceBase(menuTutorial.tutorial_bark, 630f, 200f, 2f);
			nineSliceBase.Name = "mc_background";
			mc_rushUnavailable.AddChild(nineSliceBase);
			tf_rushUnavailable = new TextBase();
			tf_rushUnavailable.Name = "tf_rushUnavailable";
			tf_rushUnavailable.Width = 500f;
			tf_rushUnavailable.Height = 140f;
			tf_rushUnavailable.X = 60f;
			tf_rushUnavailable.Y = 20f;
			tf_rushUnavailable.FontName = "Roboto";
			tf_rushUnavailable.FontSize = 30;
			tf_rushUnavailable.TextColor = 15396086u;
			tf_rushUnavailable.Multiline = true;
			tf_rushUnavailable.StringID = "menu.teamselection_speed_stone_error_not_completed_cheater";
			mc_rushUnavailable.AddChild(tf_rushUnavailable);
			_cancellationToken = new TweenCancellationToken();
			AddedToStage += new EventHandler(AddedToStageHandler);
			RemovedFromStage += new EventHandler(RemovedFromStageHandler);
		}

		/// <summary>
		/// Unhooks the stage handlers and, if the token is still live, kills its tweens before
		/// invoking it.
		/// </summary>
		~DungeonMissionItem()
		{
			AddedToStage -= new EventHandler(AddedToStageHandler);
			RemovedFromStage -= new EventHandler(RemovedFromStageHandler);
			if (!this._cancellationToken.HasBeenInvoked)
			{
				TweenMax.KillAllByCancelationToken(this._cancellationToken);
				this._cancellationToken.Invoke();
			}
		}

		private void AddedToStageHandler(object sender, EventArgs e)
		{
			// The tap is hooked only while on stage and unhooked on removal, so a row off stage
			// ignores rush taps.
			btn_rush.TouchTap += new TouchEventHandler(RushBtnTouchEndHandler);
			RefreshRush();
		}

		private void RemovedFromStageHandler(object sender, EventArgs e)
		{
			btn_rush.TouchTap -= new TouchEventHandler(RushBtnTouchEndHandler);
		}

		/// <summary>
		/// Does nothing when the mission is locked at the scenario's difficulty.
		/// </summary>
		protected override void StartGame()
		{
			if(MissionVO.Unlocked[(int)base.ScenarioVO.Difficulty])
			{
				RootManager rootManager = (RootManager)base.Stage.GetChildByName(Config.Global.RootName);
				GameplayBridge bridge = rootManager.GetBridge<GameplayBridge>();
				// An expired scenario has zero or fewer seconds left, for example end 12:00:00 and
				// server 12:00:05 gives -5. It shows an alert and pops the menu instead of
				// starting.
				if(base.ScenarioVO.ScenarioTime.HasValue && (double)(base.ScenarioVO.ScenarioTime.Value - bridge.Profile.GetServerTime()).TotalSeconds <= 0.0)
				{
					rootManager.UnknownAlert(false, null);
					rootManager.MenuStack.Pop();
					return;
				}
				// These static fields are read later by the gameplay side; they must be set before
				// TeamSelection is pushed.
				GameplayBridge.LevelType = base.ScenarioVO.LevelType;
				GameplayBridge.ScenarioID = base.ScenarioVO.ScenarioID;
				GameplayBridge.MissionID = base.MissionVO.Mission;
				GameplayBridge.Difficulty = base.MissionVO.Difficulties[(int)base.ScenarioVO.Difficulty].Level;
				rootManager.ActiveGameMode = RootManager.MenuGameMode.DungeonBoss;
				rootManager.MenuStack.Push(typeof(TeamSelection.TeamSelection), null);
			}
		}

		protected override void RefreshDisplay()
		{
			base.RefreshDisplay();
			mc_disabled.Visible = false;
			// A mission number above 9 has two digits and is shifted left to 163. int.Parse throws
			// if Mission is not numeric.
			tf_missionNum.X = ((int.Parse(base.MissionVO.Mission) > 9) ? 163 : 180);
			if(MissionVO.Unlocked[(int)base.ScenarioVO.Difficulty])
			{
				list_enemies.Alpha = 1f;
				mc_bgFrame.Alpha = 1f;
				btn_battle.Alpha = 1f;
				btn_rush.Alpha = 1f;
				tf_missionNum.Alpha = 1f;
				mc_lockRush.Visible = false;
				// An unlocked but uncompleted mission shows rush at half opacity. It stays
				// tappable so the handler can show the unavailable message.
				if(MissionVO.IsCompleted[(int)base.ScenarioVO.Difficulty])
				{
					btn_rush.Alpha = 1f;
				}
				else
				{
					btn_rush.Alpha = 0.5f;
				}
				btn_rush.MouseEnabled = true;
				btn_rush.MouseChildren = true;
				return;
			}
			// Locked missions are dimmed to 0.2, the rush button is disabled and the lock icon is
			// shown.
			list_enemies.Alpha = 0.2f;
			mc_bgFrame.Alpha = 0.2f;
			btn_battle.Alpha = 0.2f;
			btn_rush.Alpha = 0.2f;
			tf_missionNum.Alpha = 0.2f;
			btn_rush.MouseEnabled = false;
			btn_rush.MouseChildren = false;
			mc_lockRush.Visible = true;
		}

		private void RefreshRush()
		{
			RootManager rootManager = (RootManager)base.Stage.GetChildByName(Config.Global.RootName);
			// A null CRM gives a null component, which is treated the same as inactive speed
			// stones.
			GameCrmComponent userComponent = base.Stage.World.CRM != null ? base.Stage.World.CRM.GetUserComponent<GameCrmComponent>(rootManager.Profile.FedId) : null;
			if(userComponent != null && userComponent.AreSpeedStonesActive() && base.ScenarioVO.LevelType == LevelType.Dungeon)
			{
				mc_bgFrame.ScaleX = 1.3f;
				btn_battle.LabelAsset.Visible = true;
				btn_battle.LabelAsset.StringID = "menu.common_btn_battle";
				btn_battle.RefreshDisplay();
				btn_rush.Visible = true;
				btn_rush.PrimaryCurrencyId = "SpeedStone";
				btn_rush.PrimaryCurrencyQty = base.MissionVO.Difficulties[(int)base.ScenarioVO.Difficulty].SpeedStonesQty;
				btn_rush.LabelAsset.Visible = true;
				btn_rush.LabelAsset.StringID = "menu.common_btn_rush";
				// The rush button shows the battle cost as its secondary price beside the
				// speed-stone cost.
				btn_rush.SecondaryCurrencyId = this.btn_battle.PrimaryCurrencyId;
				btn_rush.SecondaryCurrencyQty = this.btn_battle.PrimaryCurrencyQty;
				btn_rush.RefreshDisplay();
			}
			else
			{
				// Without rush, the frame returns to normal width and the battle label is hidden.
				mc_bgFrame.ScaleX = 1f;
				btn_rush.Visible = false;
				btn_battle.LabelAsset.Visible = false;
				btn_battle.RefreshDisplay();
				mc_lockRush.Visible = false;
			}
		}

		private void RushBtnTouchEndHandler(object sender, TouchEventArgs touschEvent)
		{
			// Rush needs the mission both completed and unlocked at this difficulty; otherwise the
			// message is animated instead.
			if(!MissionVO.IsCompleted[(int)base.ScenarioVO.Difficulty] || !MissionVO.Unlocked[(int)base.ScenarioVO.Difficulty])
			{
				// Cancels any running message tweens and starts a new token, so repeated taps
				// restart the animation rather than stacking.
				if(!this._cancellationToken.HasBeenInvoked)
				{
					this._cancellationToken.Invoke();
				}
				this._cancellationToken = new TweenCancellationToken();
				// A row lower than Y 200 shows the panel above itself at -160; a higher row shows
				// it below at 150.
				mc_rushUnavailable.Y = (this.Y > 200f) ? -160 : 150;
                // Runs as the first tween's callback. It tweens the panel again with 0 where the
                // first carries 1, and 3000 in a later slot, on the same token.
                TweenDelegate arg_8B_0 = delegate(ITween tween, object param)
				{
                    TweenLite.To(this.mc_rushUnavailable, 300, new TweenLiteArgs(null, null, null, null, null, null, null, null, null, 0f, null, null, null, null, null, 3000, 0, false, false, null, null, null, null, null, null, null, null, null, null), int.MinValue, this._cancellationToken);
				};
				// Reset before the tween so each tap starts from a hidden panel.
				mc_rushUnavailable.Alpha = 0f;
				TweenLite.To(this.mc_rushUnavailable, 300, new TweenLiteArgs(null, null, null, null, null, null, null, null, null, 1f, null, null, null, null, null, 0, 0, false, false, null, arg_8B_0, null, null, null, null, null, null, null, null), int.MinValue, this._cancellationToken);
				return;
			}
			RootManager rootManager = (RootManager)base.Stage.GetChildByName(Config.Global.RootName);
			GameplayBridge bridge = rootManager.GetBridge<GameplayBridge>();
			// Same expiry check as StartGame, applied before any rush state is written.
			if(base.ScenarioVO.ScenarioTime.HasValue && (double)(base.ScenarioVO.ScenarioTime.Value - bridge.Profile.GetServerTime()).TotalSeconds <= 0.0)
			{
				rootManager.UnknownAlert(false, null);
				rootManager.MenuStack.Pop();
				return;
			}
			GameplayBridge.LevelType = base.ScenarioVO.LevelType;
			GameplayBridge.ScenarioID = base.ScenarioVO.ScenarioID;
			GameplayBridge.MissionID = base.MissionVO.Mission;
			GameplayBridge.Difficulty = base.MissionVO.Difficulties[(int)base.ScenarioVO.Difficulty].Level;
			// Without the confirmation setting, the level is played directly under a throbber
			// transaction and RushConfirmationPopUp.RushCallback handles the result. Otherwise the
			// confirmation popup is pushed.
			if(!rootManager.Profile.IsRushConfirmationActive(Game.LevelType.Dungeon))
			{
				rootManager.GetControl<Throbber>().TransactionBegin("RushMission", null, true);
                bridge.PlayLevel(new Action<StartMissionResult>(RushConfirmationPopUp.RushCallback), null, null, null, "unassigned", "unassigned", null, -1, null, true, false);
			}
			else if(MissionVO.Unlocked[(int)base.ScenarioVO.Difficulty])
			{
				rootManager.MenuStack.Push(typeof(RushConfirmationPopUp), null);
			}
		}
    }
}
