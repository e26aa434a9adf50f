using Game;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Multiplayer;
using UserInterface.Bridges.Multiplayer.VO;
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Menus.Arena.Controls;

namespace UserInterface.Menus.Arena
{
	/// <summary>
	/// The rivals screen (plain): a row per rival of the rivals' missions, as the multiplayer
	/// bridge reads them (locked, or cooling down until the next attempt); an available row's
	/// battle button selects the rival's mission and opens the team selection.
	/// </summary>
	public class Rivals : MenuBase
	{
		private MultiplayerBridge _multiplayerBridge;

		private ScrollableListBase list_rivals;

		public Rivals()
		{
			Name = "menu_rivals";

			list_rivals = new ScrollableListBase(ListStrategies.HORIZONTAL, typeof(RivalItem), new Rectangle(0f, 0f, 1800f, 800f), null, 1f, 1, 20f, 0f);
			list_rivals.Name = "list_rivals";
			list_rivals.X = 60f;
			list_rivals.Y = 200f;
			AddChild(list_rivals);
		}

		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);
			_multiplayerBridge = Root.GetBridge<MultiplayerBridge>();
			Root.ActiveGameMode = RootManager.MenuGameMode.Rivals;
		}

		protected override void OnFocusIn(object sender, System.EventArgs e)
		{
			base.OnFocusIn(sender, e);
			// The rows are set once their handler listens (and again on each return, for the cooldowns).
			list_rivals.ItemCount = _multiplayerBridge.GetRivalsCount();
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			list_rivals.ItemData += RivalItemDataHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			list_rivals.ItemData -= RivalItemDataHandler;
		}

		private void RivalItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			var item = (RivalItem)e.DisplayItem;
			item.ItemIndex = e.ItemIndex;
			item.RivalVO = _multiplayerBridge.GetRival(e.ItemIndex);
			item.RefreshCooldown(Root.Profile.GetServerTime());
			item.BattleMethod = StartRivalBattle;
		}

		private void StartRivalBattle(RivalVO rivalVo, int itemIndex)
		{
			if (rivalVo == null || rivalVo.IsLocked)
			{
				return;
			}

			GameplayBridge.LevelType = LevelType.Rivals;
			GameplayBridge.ScenarioID = rivalVo.Scenario;
			GameplayBridge.MissionID = rivalVo.Mission;
			GameplayBridge.Difficulty = rivalVo.Difficulty;
			MenuStack.Push(typeof(TeamSelection.TeamSelection));
		}
	}
}
