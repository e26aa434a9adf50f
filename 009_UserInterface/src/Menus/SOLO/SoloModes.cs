/*
 * Shows the solo hub: four mode buttons side by side. Each push shows only the unlocked dungeon,
 * tower and co-op buttons. Each button pushes its mode's menu, and its listener is only attached
 * while the screen has focus.
 */
using Game;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Gameplay;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;

namespace UserInterface.Menus.SOLO
{
	/// <summary>
	/// The solo modes screen (plain): a button per mode the player has unlocked (the adventure,
	/// the boss dungeon, the tower, the co-op); each opens its screen.
	/// </summary>
	public class SoloModes : MenuBase
	{
		private SimpleButton btn_adventure;
		private SimpleButton btn_dungeon;
		private SimpleButton btn_tower;
		private SimpleButton btn_coop;

		public SoloModes()
		{
			Name = "menu_soloModes";

			// The adventure button is never hidden.
			btn_adventure = AddModeButton("btn_adventure", "menu.main_btn_solo", 0);
			btn_dungeon = AddModeButton("btn_dungeon", "menu.dungeon_title", 1);
			btn_tower = AddModeButton("btn_tower", "menu.tower_title", 2);
			btn_coop = AddModeButton("btn_coop", "coop.coop_title", 3);
		}

		/// <summary>
		/// Index gives the slot: X = 200 + index × 420, so slot 3 sits at 1460, all at Y 600.
		/// </summary>
		private SimpleButton AddModeButton(string name, string labelId, int index)
		{
			var button = new SimpleButton(UserInterface.Assets.commonButton.btn_large);
			button.Name = name;
			button.LabelID = labelId;
			button.X = 200f + index * 420f;
			button.Y = 600f;
			AddChild(button);
			return button;
		}

		/// <summary>
		/// Visibility is checked again on every push, so a mode unlocked meanwhile shows the next
		/// time the screen opens.
		/// </summary>
		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);
			GameplayBridge gameplayBridge = Root.GetBridge<GameplayBridge>();
			btn_dungeon.Visible = gameplayBridge.IsModeUnlocked(LevelType.Dungeon);
			btn_tower.Visible = gameplayBridge.IsModeUnlocked(LevelType.Tower);
			btn_coop.Visible = gameplayBridge.IsModeUnlocked(LevelType.Coop);
		}

		/// <summary>
		/// Listeners are only attached while the screen has focus.
		/// </summary>
		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			btn_adventure.TouchEnd += AdventureTouchEndHandler;
			btn_dungeon.TouchEnd += DungeonTouchEndHandler;
			btn_tower.TouchEnd += TowerTouchEndHandler;
			btn_coop.TouchEnd += CoopTouchEndHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			btn_adventure.TouchEnd -= AdventureTouchEndHandler;
			btn_dungeon.TouchEnd -= DungeonTouchEndHandler;
			btn_tower.TouchEnd -= TowerTouchEndHandler;
			btn_coop.TouchEnd -= CoopTouchEndHandler;
		}

		private void AdventureTouchEndHandler(object sender, TouchEventArgs e)
		{
			MenuStack.Push(typeof(Adventure.Adventure));
		}

		private void DungeonTouchEndHandler(object sender, TouchEventArgs e)
		{
			MenuStack.Push(typeof(Menus.BossDungeon.BossDungeon));
		}

		private void TowerTouchEndHandler(object sender, TouchEventArgs e)
		{
			MenuStack.Push(typeof(Tower.Tower));
		}

		private void CoopTouchEndHandler(object sender, TouchEventArgs e)
		{
			MenuStack.Push(typeof(Coop.CoopMain));
		}
	}
}
