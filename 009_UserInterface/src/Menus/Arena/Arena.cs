using System;
using Game;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Bridges.AsyncPVP;
using UserInterface.Bridges.AsyncPVP.VO;
using UserInterface.Bridges.Gameplay;
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Menus.Arena.Controls;

namespace UserInterface.Menus.Arena
{
	/// <summary>
	/// The arena screen: the player's arena score, the opponents the profile holds (an attack row
	/// each) and the revenge targets (a revenge row each), all read through the async PvP bridge.
	/// The lists load when pushed and again when TeamSelection marks the screen stale through
	/// IsDataUpToDate. A row's battle button hands its opponent to the bridge and opens the team
	/// selection.
	/// </summary>
	public class Arena : MenuBase
	{
		private AsyncPVPBridge _pvpBridge;

		private TextBase tf_score;
		private ScrollableListBase list_opponents;
		private ScrollableListBase list_revenge;

		public Arena()
		{
			Name = "menu_arena";

			tf_score = new TextBase();
			tf_score.Name = "tf_score";
			tf_score.X = 60f;
			tf_score.Y = 140f;
			tf_score.Width = 600f;
			tf_score.FontSize = 50;
			AddChild(tf_score);

			list_opponents = new ScrollableListBase(ListStrategies.ListVertically, typeof(ArenaAttackItem), new Rectangle(0f, 0f, 1150f, 820f), null, 1f, 1, 0f, 10f);
			list_opponents.Name = "list_opponents";
			list_opponents.X = 60f;
			list_opponents.Y = 220f;
			AddChild(list_opponents);

			list_revenge = new ScrollableListBase(ListStrategies.ListVertically, typeof(ArenaRevengeItem), new Rectangle(0f, 0f, 1150f, 820f), null, 1f, 1, 0f, 10f);
			list_revenge.Name = "list_revenge";
			list_revenge.X = 1250f;
			list_revenge.Y = 220f;
			AddChild(list_revenge);
		}

		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);
			_pvpBridge = Root.GetBridge<AsyncPVPBridge>();
			Root.ActiveGameMode = RootManager.MenuGameMode.Arena;
			GameplayBridge.LevelType = LevelType.Arena;
			// The arena's one level: its mode's first mission of the first scenario (the one that
			// opening the mode unlocks), at the normal difficulty, as the guild war names its own.
			GameplayBridge.ScenarioID = GameplayBridge.MissionID = "1";
			GameplayBridge.Difficulty = Difficulty.Normal;
			// The lists load when the screen takes the focus, once their rows' handlers listen.
			IsDataUpToDate = false;
		}

		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);
			if (!IsDataUpToDate)
			{
				LoadData();
			}
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			list_opponents.ItemData += OpponentItemDataHandler;
			list_revenge.ItemData += RevengeItemDataHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			list_opponents.ItemData -= OpponentItemDataHandler;
			list_revenge.ItemData -= RevengeItemDataHandler;
		}

		/// <summary>
		/// Reads the score and asks the profile for both opponent lists; each list is shown as its
		/// answer comes back.
		/// </summary>
		private void LoadData()
		{
			if (_pvpBridge == null)
			{
				return;
			}

			IsDataUpToDate = true;
			_pvpBridge.GetArenaScore(score => tf_score.Text = score.ToString());
			_pvpBridge.LoadOpponents(response => RefreshOpponents());
			_pvpBridge.RequestRevengeTargets(response => RefreshRevenge());
		}

		private void RefreshOpponents()
		{
			if (Root == null)
			{
				return;
			}

			list_opponents.ItemCount = _pvpBridge.IsOpponentLoaded() ? _pvpBridge.GetAttackTargetCount() : 0;
		}

		private void RefreshRevenge()
		{
			if (Root == null)
			{
				return;
			}

			list_revenge.ItemCount = _pvpBridge.GetRevengeTargetCount();
		}

		private void OpponentItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			((ArenaAttackItem)e.DisplayItem).OpponentVO = _pvpBridge.GetOpponent(e.ItemIndex);
		}

		private void RevengeItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			((ArenaRevengeItem)e.DisplayItem).OpponentVO = _pvpBridge.GetRevengeOpponent(e.ItemIndex);
		}

		/// <summary>
		/// A ranking row's battle button: the opponent goes to the async PvP bridge, then the team
		/// selection opens for the fight, as the attack and revenge rows do.
		/// </summary>
		public void OnActionButtonReleased(AsyncOpponentVO opponentVO)
		{
			AsyncPVPBridge asyncPVPBridge = Root.GetBridge<AsyncPVPBridge>();
			if (asyncPVPBridge != null)
			{
				asyncPVPBridge.PreSelectedOpponent = opponentVO;
			}

			MenuStack.Push(typeof(TeamSelection.TeamSelection));
		}
	}
}
