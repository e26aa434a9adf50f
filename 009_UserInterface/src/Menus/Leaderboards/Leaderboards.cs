using Game;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Bridges.Leaderboard.VO;
using UserInterface.Bridges.Leaderboards;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;
using UserInterface.Menus.Leaderboards.Controls;

namespace UserInterface.Menus.Leaderboards
{
	/// <summary>
	/// The leaderboards screen (plain), pushed with its LeaderboardParams: the ranks of the
	/// leaderboard they name, as the leaderboards bridge fetches them (the running co-op or
	/// currency event's own board, else the game's board at AbsoluteIndex, the first without
	/// one), a row per rank with the player's own marked; tapping a row shows that player's
	/// profile.
	/// </summary>
	public class Leaderboards : MenuBase
	{
		private LeaderboardParams _param;
		private LeaderboardVO _leaderboardVO;

		private ScrollableListBase list_ranks;

		public Leaderboards()
		{
			Name = "menu_leaderboards";

			list_ranks = new ScrollableListBase(ListStrategies.VERTICAL, typeof(RankItem), new Rectangle(0f, 0f, 1400f, 820f), null, 1f, 1, 0f, 10f);
			list_ranks.Name = "list_ranks";
			list_ranks.X = 260f;
			list_ranks.Y = 200f;
			AddChild(list_ranks);
		}

		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);
			_param = e.Param as LeaderboardParams ?? new LeaderboardParams { LeaderboardType = LeaderboardType.Regular };
			_leaderboardVO = null;
			list_ranks.ItemCount = 0;
			// The board is fetched when the screen takes the focus, once the rows' handler listens.
			IsDataUpToDate = false;
		}

		protected override void OnFocusIn(object sender, System.EventArgs e)
		{
			base.OnFocusIn(sender, e);
			if (IsDataUpToDate)
			{
				return;
			}
			IsDataUpToDate = true;

			LeaderboardsBridge bridge = Root.GetBridge<LeaderboardsBridge>();
			switch (_param.LeaderboardType)
			{
				case LeaderboardType.CoopEvent:
					bridge.GetOnlineLeaderboardRequest<TimeLimitedCOOPBossEvent>(LeaderboardCallback, true);
					break;
				case LeaderboardType.CurrencyEvent:
					bridge.GetOnlineLeaderboardRequest<TimeLimitedEventCurrencyEvent>(LeaderboardCallback, true);
					break;
				default:
					bridge.Init();
					bridge.GetRawDataRequest(_param.AbsoluteIndex < 0 ? 0 : _param.AbsoluteIndex, LeaderboardCallback, true);
					break;
			}
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			list_ranks.ItemData += RankItemDataHandler;
			list_ranks.ItemTap += RankItemTapHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			list_ranks.ItemData -= RankItemDataHandler;
			list_ranks.ItemTap -= RankItemTapHandler;
		}

		private void LeaderboardCallback(LeaderboardsComponent.UILeaderboardRequestResponse response, LeaderboardVO leaderboardVO)
		{
			if (Root == null)
			{
				return;
			}

			_leaderboardVO = leaderboardVO;
			list_ranks.ItemCount = leaderboardVO?.Ranks?.Count ?? 0;
		}

		private void RankItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			var item = (RankItem)e.DisplayItem;
			item.IsCoop = _param.LeaderboardType == LeaderboardType.CoopEvent;
			item.ItemVO = _leaderboardVO.Ranks[e.ItemIndex];
			item.IsPlayer = item.ItemVO.IsSelf;
			item.RefreshDisplay();
		}

		private void RankItemTapHandler(object sender, ListViewItemEventArgs e)
		{
			var item = (RankItem)e.DisplayItem;
			Root?.GetBridge<PlayerProfileBridge>().ShowPlayerProfile(item.ItemVO.Id);
		}
	}
}
