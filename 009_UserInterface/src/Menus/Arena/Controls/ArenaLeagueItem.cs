/*
 * Draws one league row: a background bar, the emblem, the name, the requirement text and a
 * horizontal row of reward icons. The constructor builds every child once. RefreshDisplay copies
 * the current ArenaLeagueVO onto them and sets the reward count, after which the reward list calls
 * back to create and fill each item. Nothing updates by itself, so callers must set the VO and the
 * current-league flag before calling RefreshDisplay.
 */
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Bridges.AsyncPVP.VO;
using UserInterface.Components;
using UserInterface.Utilities;

namespace UserInterface.Menus.Arena.Controls
{
	/// <summary>
	/// One league of a rewards table (the MOBA lobby's, the guild war's): emblem, name, what it
	/// takes to reach it (points, a rank or a percentage), and its rewards; the player's current
	/// league is highlighted. Set ArenaLeagueVO and IsCurrentLeague, then RefreshDisplay.
	/// </summary>
	public class ArenaLeagueItem : Sprite
	{
		private BitmapBase mc_background;
		private ImageLoaderBase icon_league;
		private TextBase tf_leagueName;
		private TextBase tf_requirement;
		private ListBase list_rewards;

		public ArenaLeagueVO ArenaLeagueVO { get; set; }

		public bool IsCurrentLeague { get; set; }

		public ListBase ListReward => list_rewards;

		public ArenaLeagueItem()
		{
			mc_background = new BitmapBase(Assets.menuAsyncPvp.pvp_genericBar);
			mc_background.Name = "mc_background";
			AddChild(mc_background);

			icon_league = new ImageLoaderBase();
			icon_league.Name = "icon_league";
			icon_league.X = 19;
			icon_league.Y = 20;
			icon_league.ScaleX = 0.64f;
			icon_league.ScaleY = 0.64f;
			AddChild(icon_league);

			tf_leagueName = new TextBase();
			tf_leagueName.Name = "tf_leagueName";
			tf_leagueName.X = 200;
			// Anchored vertically at half the bar's height, as are the requirement text and the
			// reward list.
			tf_leagueName.Y = mc_background.Height * 0.5f;
			tf_leagueName.FontName = "BebasNeue";
			tf_leagueName.FontSize = 50;
			tf_leagueName.Width = 300;
			tf_leagueName.Align = TextFormatAlign.LEFT;
			tf_leagueName.UseDefaultShadow = false;
			tf_leagueName.IsUpperCase = true;
			AddChild(tf_leagueName);

			tf_requirement = new TextBase();
			tf_requirement.Name = "tf_requirement";
			tf_requirement.X = 550;
			tf_requirement.Y = mc_background.Height * 0.5f;
			tf_requirement.FontName = "BebasNeue";
			tf_requirement.FontSize = 50;
			tf_requirement.Width = 300;
			tf_requirement.Align = TextFormatAlign.LEFT;
			tf_requirement.UseDefaultShadow = false;
			AddChild(tf_requirement);

			list_rewards = new ListBase(typeof(ArenaPVPcurrency));
			list_rewards.Name = "list_rewards";
			list_rewards.X = 1000;
			list_rewards.Y = mc_background.Height * 0.5f;
			list_rewards.CreateItemFunction = RewardsItemCreationHandler;
			// Subscribed for the item's whole life, not bound to focus, because the list is a
			// child owned by this item.
			list_rewards.ItemData += RewardsItemDataHandler;
			AddChild(list_rewards);
		}

		private DisplayObject RewardsItemCreationHandler(int itemIndex, object[] args)
		{
			DisplayObject item = new ArenaPVPcurrency();
			item.Name = "item_" + itemIndex;
			// Rewards are laid out by index, 165 apart, so item 2 sits at X 330.
			item.X = 165 * itemIndex;
			return item;
		}

		private void RewardsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			var item = (ArenaPVPcurrency)e.DisplayItem;
			// The VO is read when each item is filled, so replacing it with one that has fewer
			// rewards needs another RefreshDisplay before the list fills again.
			var reward = ArenaLeagueVO.Rewards[e.ItemIndex];
			item.Amount = "+" + reward.Amount;
			item.IconPath = reward.IconPath;
		}

		/// <summary>
		/// Shows the league; a rank range counts before a percentage, which counts before points.
		/// </summary>
		public void RefreshDisplay()
		{
			if (ArenaLeagueVO == null)
				return;
			icon_league.ImagePath = ArenaLeagueVO.LeagueIcon;
			tf_leagueName.StringID = ArenaLeagueVO.LeagueNameStrId;
			if (ArenaLeagueVO.MinimumRank > 0)
				tf_requirement.Text = ArenaLeagueVO.RankFrom > 0 && ArenaLeagueVO.RankFrom != ArenaLeagueVO.MinimumRank ? ArenaLeagueVO.RankFrom + " - " + ArenaLeagueVO.MinimumRank : ArenaLeagueVO.MinimumRank.ToString();
			else if (ArenaLeagueVO.MinimumPercent > 0)
				tf_requirement.Text = TextUtilities.FormatPercentage(ArenaLeagueVO.MinimumPercent);
			else
				tf_requirement.Text = TextUtilities.FormatNumber((int)ArenaLeagueVO.MinimumPoints, 4, 2, 1);
			// The current league gets its own name colour and a fully opaque bar; every other
			// league's bar is drawn at 0.8 alpha.
			tf_leagueName.TextColor = IsCurrentLeague ? 0x65FA23u : 0xd5ccb2u;
			mc_background.Alpha = IsCurrentLeague ? 1f : 0.8f;
			// A null reward list counts as zero rewards, so the list empties instead of throwing.
			list_rewards.ItemCount = ArenaLeagueVO.Rewards?.Count ?? 0;
		}
	}
}
