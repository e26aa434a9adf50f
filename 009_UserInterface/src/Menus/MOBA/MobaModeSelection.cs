/*
 * The MOBA modes screen: four buttons in a row for MOBA, arena, rivals and guild war. Visibility
 * is worked out again on every push from the gameplay bridge. Each button pushes its mode's menu.
 * The MOBA button also sets the multiplayer bridge's mode first.
 */
using Game;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Multiplayer;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;

namespace UserInterface.Menus.MOBA
{
	/// <summary>
	/// The MOBA modes screen that the lobby and the hub return to (plain): a button per mode the
	/// player has unlocked (the MOBA when it is available, the arena, the rivals, the guild war);
	/// each opens its screen, the MOBA its lobby as the notifications' redirection does.
	/// </summary>
	public class MobaModeSelection : MenuBase
	{
		private SimpleButton btn_moba;
		private SimpleButton btn_arena;
		private SimpleButton btn_rivals;
		private SimpleButton btn_guildWar;

		public MobaModeSelection()
		{
			Name = "menu_mobaModeSelection";

			btn_moba = AddModeButton("btn_moba", "menu.moba_title", 0);
			btn_arena = AddModeButton("btn_arena", "menu.arena_title", 1);
			btn_rivals = AddModeButton("btn_rivals", "menu.rivals_title", 2);
			btn_guildWar = AddModeButton("btn_guildWar", "guildwar.guildwar_title", 3);
		}

		/// <summary>
		/// The buttons are added to the menu itself, not to a content container.
		/// </summary>
		private SimpleButton AddModeButton(string name, string labelId, int index)
		{
			var button = new SimpleButton(UserInterface.Assets.commonButton.btn_large);
			button.Name = name;
			button.LabelID = labelId;
			// Buttons are 420 apart from X 200, so they sit at 200, 620, 1040 and 1460.
			button.X = 200f + index * 420f;
			button.Y = 600f;
			AddChild(button);
			return button;
		}

		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);
			GameplayBridge gameplayBridge = Root.GetBridge<GameplayBridge>();
			// MOBA is checked for availability, while the other modes are checked for being
			// unlocked.
			btn_moba.Visible = gameplayBridge.IsModeAvailable(LevelType.Moba);
			btn_arena.Visible = gameplayBridge.IsModeUnlocked(LevelType.Arena);
			btn_rivals.Visible = gameplayBridge.IsModeUnlocked(LevelType.Rivals);
			btn_guildWar.Visible = gameplayBridge.IsModeUnlocked(LevelType.GuildWar);
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			btn_moba.TouchEnd += MobaTouchEndHandler;
			btn_arena.TouchEnd += ArenaTouchEndHandler;
			btn_rivals.TouchEnd += RivalsTouchEndHandler;
			btn_guildWar.TouchEnd += GuildWarTouchEndHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			btn_moba.TouchEnd -= MobaTouchEndHandler;
			btn_arena.TouchEnd -= ArenaTouchEndHandler;
			btn_rivals.TouchEnd -= RivalsTouchEndHandler;
			btn_guildWar.TouchEnd -= GuildWarTouchEndHandler;
		}

		private void MobaTouchEndHandler(object sender, TouchEventArgs e)
		{
			// The mode is set on the bridge before the lobby is pushed, so it is in place when the
			// lobby opens.
			Root.GetBridge<MultiplayerBridge>().Mode = MultiplayerModes.MobaMatch;
			MenuStack.Push(typeof(MobaLobby), new MultiplayerParams(GameMode.MOBA, Difficulty.Normal, LobbyType.Moba));
		}

		private void ArenaTouchEndHandler(object sender, TouchEventArgs e)
		{
			MenuStack.Push(typeof(Arena.Arena));
		}

		private void RivalsTouchEndHandler(object sender, TouchEventArgs e)
		{
			MenuStack.Push(typeof(Arena.Rivals));
		}

		private void GuildWarTouchEndHandler(object sender, TouchEventArgs e)
		{
			MenuStack.Push(typeof(GuildWar.GuildWarHub));
		}
	}
}
