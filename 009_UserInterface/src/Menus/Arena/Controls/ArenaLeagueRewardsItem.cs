/*
 * Builds one league row showing the league icon, name and trophy range, and a row of reward
 * currency entries. Assigning LeagueRewardsVO stores the value object and runs RefreshData, which
 * fills the fixed children and sets the reward list's item count. The list then calls
 * RewardsItemCreationHandler to build each entry and raises ItemData, whose handler reads
 * _leagueRewardsVO.Rewards at the same index. The stored value object is the only state shared
 * between RefreshData and the list's data handler.
 */
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Bridges.AsyncPVP.VO;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;
using UserInterface.Utilities;

namespace UserInterface.Menus.Arena.Controls
{
	public class ArenaLeagueRewardsItem : Sprite
	{
		#region Properties
		public ArenaLeagueRewardsVO LeagueRewardsVO
		{
			get { return _leagueRewardsVO; }
			// The value must be non-null, because RefreshData reads its members without a check.
			set { _leagueRewardsVO = value;
				RefreshData();
			}
		}

		#endregion

		/// <summary>
		/// Read by RefreshData and by RewardsItemDataHandler, so both show the same league.
		/// </summary>
		ArenaLeagueRewardsVO _leagueRewardsVO;

		#region Constructor
		public ArenaLeagueRewardsItem()
		{
			DisplayObject mc_background = new BitmapBase(Assets.menuAsyncPvp.pvp_genericBar);
			mc_background.Name = "mc_background";
			AddChild(mc_background);

			var mc_separation01 = new BitmapBase(Assets.menuAsyncPvp.pvp_genericBar_separation);
			mc_separation01.Name = "mc_separation01";
			mc_separation01.X = 445;
			mc_separation01.Y = 18;
			AddChild(mc_separation01);

			var mc_separation02 = new BitmapBase(Assets.menuAsyncPvp.pvp_genericBar_separation);
			mc_separation02.Name = "mc_separation02";
			mc_separation02.X = 850;
			mc_separation02.Y = 18;
			AddChild(mc_separation02);
			
			var mc_rewardFrame = new NineSliceBase(Assets.menuAsyncPvp.pvp_reward_frame, 335, 153, new Rectangle(100, 50, -1, 0));
			mc_rewardFrame.Name = "mc_rewardFrame";
			mc_rewardFrame.X = 1424;
			mc_rewardFrame.Y = 23;
			AddChild(mc_rewardFrame);

			tf_leagueName = new TextBase();
			tf_leagueName.Name = "tf_leagueName";
			tf_leagueName.X = 200;
			// Half the background's height is also used for the trophy display and the reward
			// list, so the row's text and values share one horizontal line.
			tf_leagueName.Y = mc_background.Height * 0.5f;
			tf_leagueName.FontName = "BebasNeue";
			tf_leagueName.FontSize = 50;
			tf_leagueName.TextColor = 0xd5ccb2;
			tf_leagueName.Width = 250;
			tf_leagueName.Align = TextFormatAlign.LEFT;
			tf_leagueName.UseDefaultShadow = false;
			tf_leagueName.IsUpperCase = true;
			AddChild(tf_leagueName);

			var tf_sectionTitle = new TextBase();
			tf_sectionTitle.Name = "tf_leagueName";
			tf_sectionTitle.X = 1250;
			tf_sectionTitle.Y = mc_background.Height * 0.5f;
			tf_sectionTitle.FontName = "BebasNeue";
			tf_sectionTitle.FontSize = 50;
			tf_sectionTitle.TextColor = 0xd5ccb2;
			tf_sectionTitle.Width = 250;
			tf_sectionTitle.Align = TextFormatAlign.LEFT;
			tf_sectionTitle.UseDefaultShadow = false;
			tf_sectionTitle.IsUpperCase = true;
			tf_sectionTitle.Text = "REWARDS:";
			AddChild(tf_sectionTitle);

			mc_PVPtrophies = new ArenaPVPcurrency();
			mc_PVPtrophies.Name = "mc_PVPtrophies";
			mc_PVPtrophies.X = 550;
			mc_PVPtrophies.Y = mc_background.Height * 0.5f;
			AddChild(mc_PVPtrophies);

			icon_league = new ImageLoaderBase();
			icon_league.Name = "icon_league";
			icon_league.X = 19;
			icon_league.Y = 20;
			icon_league.ScaleX = 0.64f;
			icon_league.ScaleY = 0.64f;
			AddChild(icon_league);

			// Entries are not built by the list's default path; CreateItemFunction below supplies
			// each ArenaPVPcurrency, and the ItemData handler fills it.
			list_rewards = new ListBase(typeof(ArenaPVPcurrency));
			list_rewards.Name = "list_rewards";
			list_rewards.Y = mc_background.Height * 0.5f;
			list_rewards.CreateItemFunction = RewardsItemCreationHandler;
			AddChild(list_rewards);
			// The handler indexes _leagueRewardsVO.Rewards, so the value object has to be assigned
			// before the list asks for item data.
			list_rewards.ItemData += RewardsItemDataHandler;
		}

		DisplayObject RewardsItemCreationHandler(int itemIndex, object[] args)
		{
			DisplayObject item = new ArenaPVPcurrency();
			item.Name = "item_" + itemIndex;
			// Each entry sits 165 units right of the previous one, for example index 2 at X = 330.
			item.X = 165 * itemIndex; //CAUTION! Hard coded - refer to design
			return item;
		}

		void RewardsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			var item = (ArenaPVPcurrency)e.DisplayItem;
			// Each reward entry supplies a Value, shown with a leading plus sign (a value of 50
			// shows as "+50"), and a Key, which picks the currency icon on the next line.
			item.Amount = "+" + _leagueRewardsVO.Rewards[e.ItemIndex].Value;
			item.IconPath = CurrencyData.GetCurrencyIconPath(_leagueRewardsVO.Rewards[e.ItemIndex].Key);
		}
		#endregion

		void RefreshData()
        {
			tf_leagueName.Text = _leagueRewardsVO.LeagueName;
			mc_PVPtrophies.Amount = ( TextUtilities.FormatNumber(_leagueRewardsVO.CurrencyMin, 4, 2, 1)) + " - " + (TextUtilities.FormatNumber(_leagueRewardsVO.CurrencyMax, 4, 2, 1));
			mc_PVPtrophies.IconPath = "currencies/Pvp/AsyncPVPTrophy.png";
			icon_league.ImagePath = _leagueRewardsVO.ImagePath;
			// Setting the count makes the list build or fill that many entries from Rewards.
			list_rewards.ItemCount = _leagueRewardsVO.Rewards.Count;
			// The list moves left 160 units for each reward after the first: one reward starts at
			// X = 1640, and three start at 1640 - 2 * 160 = 1320.
			list_rewards.X = 1640 - (list_rewards.ItemCount - 1) * 160;
		}

		TextBase tf_leagueName;
		ArenaPVPcurrency mc_PVPtrophies;
		ImageLoaderBase icon_league;
		ListBase list_rewards;
	}
}
