/*
 * Renders one mission row for a scenario. Setting MissionVO redraws the number, the lock and the
 * battle button's touchability for the scenario's current difficulty. Battle writes the mission's
 * level data into GameplayBridge's static fields and pushes TeamSelection. The three token methods
 * at the end throw for any access.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Assets;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Menus.SOLO.WorldMap.Controls
{
	/// <summary>
	/// One mission of a scenario's list: its number, its enemies, the battle button and a lock
	/// while the mission is locked at the scenario's difficulty. Battle selects the mission for
	/// the gameplay bridge and opens the team selection.
	/// </summary>
	public class SoloMissionItem : Sprite
	{
		private MissionVO _missionVO;

		protected Sprite mc_background;
		protected Sprite mc_disabled;
		protected Sprite mc_lock;
		protected ListBase list_enemies;
		/// <summary>
		/// Its touch handler is attached in the constructor and stays for the item's lifetime.
		/// </summary>
		protected PurchaseButton3 btn_battle;
		protected TextBase tf_missionNum;
		/// <summary>
		/// Left at zero width, the bounds are measured normally; a positive width overrides them.
		/// </summary>
		protected Rectangle _bounds;

		public ScenarioVO ScenarioVO { get; set; }

		/// <summary>
		/// ScenarioVO must be set before MissionVO; otherwise the refresh returns early and the row
		/// stays stale.
		/// </summary>
		public MissionVO MissionVO
		{
			get { return _missionVO; }
			set
			{
				_missionVO = value;
				RefreshDisplay();
			}
		}

		public SoloMissionItem()
		{
			mc_background = new Sprite();
			mc_background.Name = "mc_background";
			AddChild(mc_background);
			list_enemies = new ListBase();
			list_enemies.Name = "list_enemies";
			AddChild(list_enemies);
			tf_missionNum = new TextBase();
			tf_missionNum.Name = "tf_missionNum";
			tf_missionNum.Width = 100f;
			AddChild(tf_missionNum);
			btn_battle = new PurchaseButton3();
			btn_battle.Name = "btn_battle";
			btn_battle.Y = 60f;
			btn_battle.TouchEnd += BattleTouchEndHandler;
			AddChild(btn_battle);
			mc_lock = new BitmapBase(commonIcons.icon_lock_small);
			mc_lock.Name = "mc_lock";
			AddChild(mc_lock);
			mc_disabled = new Sprite();
			mc_disabled.Name = "mc_disabled";
			AddChild(mc_disabled);
		}

		public override Rectangle UpdateLocalBounds()
		{
			return _bounds.Width > 0f ? _bounds : base.UpdateLocalBounds();
		}

		protected virtual void RefreshDisplay()
		{
			if (_missionVO == null || ScenarioVO == null)
			{
				return;
			}
			bool unlocked = IsUnlocked();
			tf_missionNum.Text = _missionVO.Mission;
			mc_lock.Visible = !unlocked;
			mc_disabled.Visible = !unlocked;
			// A locked mission's button takes no touches; StartGame checks the lock again anyway.
			btn_battle.MouseEnabled = unlocked;
		}

		protected virtual void StartGame()
		{
			if (!IsUnlocked())
			{
				return;
			}
			RootManager rootManager = this.GetRoot();
			// These static fields are what the gameplay side reads, so they are written before the
			// screen changes.
			GameplayBridge.LevelType = ScenarioVO.LevelType;
			GameplayBridge.ScenarioID = ScenarioVO.ScenarioID;
			GameplayBridge.MissionID = _missionVO.Mission;
			// The scenario's difficulty is an index into the mission's Difficulties and selects
			// the level sent to the game.
			GameplayBridge.Difficulty = _missionVO.Difficulties[(int)ScenarioVO.Difficulty].Level;
			rootManager.ActiveGameMode = RootManager.MenuGameMode.Scenario;
			// The game mode is set before TeamSelection is pushed, so that screen opens in
			// Scenario mode.
			rootManager.MenuStack.Push(typeof(TeamSelection.TeamSelection), null);
		}

		private bool IsUnlocked()
		{
			// With Unlocked [true, false], difficulty 1 is locked, and difficulty 2 is past the
			// list and also counts as locked.
			int difficulty = (int)ScenarioVO.Difficulty;
			return difficulty < _missionVO.Unlocked.Count && _missionVO.Unlocked[difficulty];
		}

		private void BattleTouchEndHandler(object sender, TouchEventArgs e)
		{
			StartGame();
		}

		// The fast field access by token: this item has no field reached that way, so a token that
		// reaches it is unknown.
		protected static int axr(FastTokenKey fastTokenKey, int level)
		{
			throw new KeyNotFoundException(fastTokenKey.MemberName);
		}

		/// <summary>
		/// Rejects every token with FastAccessException, whatever the level or value.
		/// </summary>
		protected void __n93c51a8a61f0a7dde6eca4fe(int token, int level, object value)
		{
			throw new FastAccessException(token);
		}

		protected object __n7e112281d370f3d69a0cd4d1(int token, int level)
		{
			throw new FastAccessException(token);
		}
	}
}
