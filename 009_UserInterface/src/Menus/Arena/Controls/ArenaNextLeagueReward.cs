/*
 * Builds and drives a fixed-layout panel that shows the next arena league: its icon and name, the
 * trophy total and optional rank it needs, and a locked list of weekly rewards. The constructor
 * places every child at set coordinates, and the panel then shows nothing league-specific until
 * data arrives through two paths. Assigning ArenaLeagueVO fills the reward list through
 * RefreshData. Assigning League and then calling RefreshDisplay fills the icon and texts. The
 * stage handlers attach the reward tap handler only while the panel is on stage, and the
 * IFastAccess members read and write the fields by integer token.
 */
using Game;
using UserInterface.Bridges.AsyncPVP.VO;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Managers;
using System;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Assets = UserInterface.Assets;

// ReSharper disable once CheckNamespace
namespace UserInterface.Menus.Arena.Controls
{
    public class ArenaNextLeagueReward : Sprite,IFastAccess
    {
        /// <summary>
        /// Source of the reward list; while it is null, RefreshData and RewardItemDataHandler do
        /// nothing.
        /// </summary>
        private ArenaLeagueVO _arenaLeagueVO;
        private TextBase tf_nextLeague;
        private ImageLoaderBase mc_leagueIcon;
        private TextBase tf_leagueName;
        private TextBase tf_required;
        private ImageLoaderBase mc_trophyIcon;
        private TextBase tf_tropyAmount;
        private TextBase tf_rankLabel;
        private TextBase tf_rankAmount;
        private TextBase tf_weeklyRewards;
        private ScrollableListBase list_reward;

        public ArenaNextLeagueReward()
        {
            BitmapBase bitmapBase;

            // Children are added back to front, so this frame is added first and lies behind every
            // later child.
            bitmapBase = new BitmapBase(Assets.menuArena.arena_attack_nextleagueFrame);
            bitmapBase.Name = "mc_background";
            AddChild(bitmapBase);

            bitmapBase = new BitmapBase(Assets.menuArena.arena_attack_frame_leagueReward);
            bitmapBase.Name = "mc_rewardBackground";
            bitmapBase.X = 28F;
            bitmapBase.Y = 515F;
            AddChild(bitmapBase);

            bitmapBase = new BitmapBase(Assets.menuArena.arena_attack_nextleagueFrame_separator);
            bitmapBase.Name = "mc_rewardSeparator";
            bitmapBase.X = 35F;
            bitmapBase.Y = 453F;
            AddChild(bitmapBase);

            bitmapBase = new BitmapBase(Assets.menuArena.arena_attack_nextleagueFrame_separator);
            bitmapBase.Name = "leagueSeparator";
            bitmapBase.X = 35F;
            bitmapBase.Y = 250F;
            AddChild(bitmapBase);

            tf_weeklyRewards = new TextBase();
            tf_weeklyRewards.Name = "tf_weeklyRewards";
            tf_weeklyRewards.X = 35F;
            tf_weeklyRewards.Y = 486F;
            tf_weeklyRewards.Width = 350F;
            tf_weeklyRewards.FontName = "Roboto";
            tf_weeklyRewards.FontSize = 30;
            tf_weeklyRewards.TextColor = 0x9698F4u;
            tf_weeklyRewards.StringID = "menu.arena_weekly_rewards";
            AddChild(tf_weeklyRewards);

            // The same 500 by 100 rectangle is passed for both rectangle arguments of the list.
            var rectangle = new Rectangle(0, 0, 500, 100);
            list_reward = new ScrollableListBase(ListStrategies.STRATEGY_MOVER, typeof(ArenaRewardItem), rectangle, rectangle, 0.95F, 1, 0, 18F, false, 0.1F, 0.1F, 0.75F, 20F);
            list_reward.IsLocked = true;
            list_reward.Name = "list_reward";
            list_reward.X = 58F;
            list_reward.Y = 525F;
            AddChild(list_reward);

            // The value starts at X 195 and is left-aligned. The label below is right-aligned over
            // X 35 to 185, so label and number meet across a 10-unit gap on the Y 408 row.
            tf_rankAmount = new TextBase();
            tf_rankAmount.Name = "tf_rankAmount";
            tf_rankAmount.X = 195F;
            tf_rankAmount.Y = 408F;
            tf_rankAmount.Width = 190F;
            tf_rankAmount.FontName = "BebasNeue";
            tf_rankAmount.FontSize = 50;
            tf_rankAmount.TextColor = 0xEAECF6u;
            tf_rankAmount.Align = TextFormatAlign.LEFT;
            AddChild(tf_rankAmount);

            tf_rankLabel = new TextBase();
            tf_rankLabel.Name = "tf_rankLabel";
            tf_rankLabel.X = 35F;
            tf_rankLabel.Y = 408F;
            tf_rankLabel.Width = 150F;
            tf_rankLabel.FontName = "BebasNeue";
            tf_rankLabel.FontSize = 50;
            tf_rankLabel.TextColor = 0x9698F4u;
            tf_rankLabel.Align = TextFormatAlign.RIGHT;
            tf_rankLabel.StringID = "menu.arena_rank";
            AddChild(tf_rankLabel);

            // Same column as the rank value, one row higher at Y 352, with the trophy icon at X
            // 160 just to its left.
            tf_tropyAmount = new TextBase();
            tf_tropyAmount.Name = "tf_tropyAmount";
            tf_tropyAmount.X = 195F;
            tf_tropyAmount.Y = 352F;
            tf_tropyAmount.Width = 190F;
            tf_tropyAmount.FontName = "BebasNeue";
            tf_tropyAmount.FontSize = 50;
            tf_tropyAmount.TextColor = 0xEAECF6u;
            tf_tropyAmount.Align = TextFormatAlign.LEFT;
            AddChild(tf_tropyAmount);

            mc_trophyIcon = new ImageLoaderBase(-45, -45, 90, 90);
            mc_trophyIcon.Name = "mc_trophyIcon";
            mc_trophyIcon.X = 160;
            mc_trophyIcon.Y = 347;
            mc_trophyIcon.ImagePath = "currencies/Pvp/AsyncPVPTrophy.png";
            AddChild(mc_trophyIcon);

            tf_required = new TextBase();
            tf_required.Name = "tf_required";
            tf_required.X = 35F;
            tf_required.Y = 282F;
            tf_required.Width = 350F;
            tf_required.FontName = "Roboto";
            tf_required.FontSize = 30;
            tf_required.TextColor = 0x9698F4u;
            tf_required.StringID = "menu.arena_next_league_requirement";
            AddChild(tf_required);

            tf_leagueName = new TextBase();
            tf_leagueName.Name = "tf_leagueName";
            tf_leagueName.X = 172F;
            tf_leagueName.Y = 174F;
            tf_leagueName.Width = 214F;
            tf_leagueName.FontName = "BebasNeue";
            tf_leagueName.FontSize = 50;
            tf_leagueName.TextColor = 0xEAECF6u;
            tf_leagueName.Align = TextFormatAlign.LEFT;
            AddChild(tf_leagueName);

            mc_leagueIcon = new ImageLoaderBase(-62.5F, -61.5F, 125, 123);
            mc_leagueIcon.Name = "mc_leagueIcon";
            mc_leagueIcon.X = 97F;
            mc_leagueIcon.Y = 174F;
            AddChild(mc_leagueIcon);

            tf_nextLeague = new TextBase();
            tf_nextLeague.Name = "tf_nextLeague";
            tf_nextLeague.X = 35F;
            tf_nextLeague.Y = 66F;
            tf_nextLeague.Width = 350F;
            tf_nextLeague.FontName = "BebasNeue";
            tf_nextLeague.FontSize = 60;
            tf_nextLeague.TextColor = 0xEAECF6u;
            tf_nextLeague.Filters = TextColors.LightBlueShadowLarge;
            tf_nextLeague.StringID = "menu.arena_next_league";
            AddChild(tf_nextLeague);

            // Only AddedToStage is hooked here; the removal and tap handlers are wired in
            // AddedToStageHandler, so each add and remove cycle swaps one subscription set for the
            // other.
            AddedToStage += AddedToStageHandler;
        }

        /// <summary>
        /// Unsubscribes itself and hooks removal instead. Removing each handler before adding it
        /// keeps a handler from being attached twice if this runs again.
        /// </summary>
        private void AddedToStageHandler(object sender, EventArgs e)
        {
            AddedToStage -= AddedToStageHandler;

            RemovedFromStage -= RemovedFromStageHandler;
            RemovedFromStage += RemovedFromStageHandler;

            list_reward.ItemTap -= RewardItemTapHandler;
            list_reward.ItemTap += RewardItemTapHandler;
        }

        /// <summary>
        /// Mirrors AddedToStageHandler: it re-arms the add handler for the next time the panel is
        /// staged and drops the tap handler, so taps are handled only while on stage.
        /// </summary>
        private void RemovedFromStageHandler(object sender, EventArgs e)
        {
            RemovedFromStage -= RemovedFromStageHandler;

            AddedToStage -= AddedToStageHandler;
            AddedToStage += AddedToStageHandler;

            list_reward.ItemTap -= RewardItemTapHandler;
        }

        /// <summary>
        /// Opens the detail view for the tapped reward through the root manager's
        /// PlayerProfileBridge. The manager is looked up under the current Stage by
        /// Global.RootName. When the panel has no Stage, or the item or manager lookup fails, the
        /// tap is ignored.
        /// </summary>
        private void RewardItemTapHandler(object sender, ListViewItemEventArgs e)
        {
            var rewardItem = e.DisplayItem as ArenaRewardItem;
            var rootManager = Stage?.GetChildByName(Global.RootName) as RootManager;
            if (rewardItem != null && rootManager != null)
            {
                rootManager.GetBridge<PlayerProfileBridge>().ShowRewardDetails(rewardItem.RewardVO);
            }
        }

        /// <summary>
        /// Rebuilds the reward list from ArenaLeagueVO.Rewards. RewardItemDataHandler is attached
        /// only around the ItemCount assignment, so only item data requests raised while that count
        /// is set are answered with this league's rewards.
        /// </summary>
        public void RefreshData()
        {
            if (_arenaLeagueVO != null)
            {
                list_reward.ItemData += RewardItemDataHandler;
                list_reward.ItemCount = ArenaLeagueVO.Rewards.Count;
                // A single reward sits 80 units further right (X 138) than the usual X 58; any
                // other count, zero included, uses 58.
                list_reward.X = ArenaLeagueVO.Rewards.Count == 1 ? 138 : 58;
                list_reward.ItemData -= RewardItemDataHandler;
            }
        }

        /// <summary>
        /// Gives each list item the reward at the same position: ItemIndex 2 receives Rewards[2].
        /// The index must fall inside the Rewards list.
        /// </summary>
        private void RewardItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            if (_arenaLeagueVO != null)
            {
                var rewardItem = e.DisplayItem as ArenaRewardItem;
                rewardItem.RewardVO = _arenaLeagueVO.Rewards[e.ItemIndex];
            }
        }

        /// <summary>
        /// Copies the League values into the visible controls. It reads League's members, so League
        /// must already hold the league to show; changing League later does nothing on screen until
        /// this runs again.
        /// </summary>
        public void RefreshDisplay()
        {
            mc_leagueIcon.ImagePath = League.LeagueImagePath;
            tf_leagueName.StringID = League.StringLeagueName;

            // A MinimumRank of zero or below means the league has no rank requirement: both the
            // rank label and its value are hidden. Otherwise the number is shown, for example "5"
            // for a MinimumRank of 5.
            if (League.MinimumRank > 0)
            {
                tf_rankAmount.Text = League.MinimumRank.ToString();
                tf_rankAmount.Visible = true;
                tf_rankLabel.Visible = true;
            }
            else
            {
                tf_rankAmount.Visible = false;
                tf_rankLabel.Visible = false;
            }

            tf_tropyAmount.Text = League.MinimumPoints.ToString();
        }

        #region Accessor

        public ArenaLeagueVO ArenaLeagueVO
        {
            get { return _arenaLeagueVO; }
            // Every assignment, including null, runs RefreshData. A null value leaves the list as
            // it was, since RefreshData skips its work.
            set
            {
                this._arenaLeagueVO = value;
                RefreshData();
            }
        }

        /// <summary>
        /// Unlike ArenaLeagueVO, setting this triggers no refresh; call RefreshDisplay afterwards.
        /// </summary>
        public ArenaTableComponent.LeagueInfo League { get; set; }

        #endregion

        /// <summary>
        /// Maps each field or property of this class, keyed by assembly-qualified type name and
        /// member name, to its token 1 to 13. The map is built once, on first use.
        /// </summary>
        static Dictionary<FastTokenKey, int> __FastAccessMap;
        /// <summary>
        /// Synchronized on a static method locks on the type, so two threads cannot both find the
        /// map null and build it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        protected static int GetFastToken(FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
                __FastAccessMap = new Dictionary<FastTokenKey, int>()
                {
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Arena.Controls.ArenaNextLeagueReward", "_arenaLeagueVO"), 1},
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Arena.Controls.ArenaNextLeagueReward", "tf_nextLeague"), 2},
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Arena.Controls.ArenaNextLeagueReward", "mc_leagueIcon"), 3},
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Arena.Controls.ArenaNextLeagueReward", "tf_leagueName"), 4},
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Arena.Controls.ArenaNextLeagueReward", "tf_required"), 5},
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Arena.Controls.ArenaNextLeagueReward", "mc_trophyIcon"), 6},
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Arena.Controls.ArenaNextLeagueReward", "tf_tropyAmount"), 7},
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Arena.Controls.ArenaNextLeagueReward", "tf_rankLabel"), 8},
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Arena.Controls.ArenaNextLeagueReward", "tf_rankAmount"), 9},
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Arena.Controls.ArenaNextLeagueReward", "tf_weeklyRewards"), 10},
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Arena.Controls.ArenaNextLeagueReward", "list_reward"), 11},
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Arena.Controls.ArenaNextLeagueReward", "ArenaLeagueVO"), 12},
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Arena.Controls.ArenaNextLeagueReward", "League"), 13}
                }
                ;
            }

            int token;
            // A known key keeps its token in the low bits and carries the level in bits 24 and up.
            // For example list_reward (11) at level 2 gives 11 | (2 << 24) = 33554443. An unknown
            // key is passed to Sprite's lookup with level + 1.
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out token))
            {
                token = Sprite.__ne3d4c169e652bd281002979e(fastTokenKey, level + 1);
            }
            else
            {
                token |= (level << 24);
            }

            return token;
        }
        /// <summary>
        /// Level 0 addresses this class's own members. Any other level is passed to the base class
        /// with the level reduced by one, so each class in the chain removes one step.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level != 0)
            {
                base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
            }
            else
            {
                switch (token)
                {
                    // Token 1 writes the backing field directly and does not refresh the list.
                    // Token 12, below, goes through the property and so also runs RefreshData.
                    case 1:
                        _arenaLeagueVO = (ArenaLeagueVO)value;
                        break;

                    case 2:
                        tf_nextLeague = (TextBase)value;
                        break;

                    case 3:
                        mc_leagueIcon = (ImageLoaderBase)value;
                        break;

                    case 4:
                        tf_leagueName = (TextBase)value;
                        break;

                    case 5:
                        tf_required = (TextBase)value;
                        break;

                    case 6:
                        mc_trophyIcon = (ImageLoaderBase)value;
                        break;

                    case 7:
                        tf_tropyAmount = (TextBase)value;
                        break;

                    case 8:
                        tf_rankLabel = (TextBase)value;
                        break;

                    case 9:
                        tf_rankAmount = (TextBase)value;
                        break;

                    case 10:
                        tf_weeklyRewards = (TextBase)value;
                        break;

                    case 11:
                        list_reward = (ScrollableListBase)value;
                        break;

                    case 12:
                        ArenaLeagueVO = (ArenaLeagueVO)value;
                        break;

                    case 13:
                        League = (ArenaTableComponent.LeagueInfo)value;
                        break;

                    // Tokens outside 1 to 13 at level 0 throw FastAccessException. A value of the
                    // wrong type fails at its cast.
                    default:
                        throw new FastAccessException(token);
                }
            }
        }

        /// <summary>
        /// Read counterpart of SetFastValue: it uses the same token numbers and forwards to the
        /// base class for any nonzero level.
        /// </summary>
        object IFastAccess.GetFastValue(int token, int level)
        {
            if (level != 0)
            {
                return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
            }
            else
            {
                switch (token)
                {
                    case 1:
                        return _arenaLeagueVO;

                    case 2:
                        return tf_nextLeague;

                    case 3:
                        return mc_leagueIcon;

                    case 4:
                        return tf_leagueName;

                    case 5:
                        return tf_required;

                    case 6:
                        return mc_trophyIcon;

                    case 7:
                        return tf_tropyAmount;

                    case 8:
                        return tf_rankLabel;

                    case 9:
                        return tf_rankAmount;

                    case 10:
                        return tf_weeklyRewards;

                    case 11:
                        return list_reward;

                    case 12:
                        return ArenaLeagueVO;

                    case 13:
                        return League;

                    // As with writes, an unmapped token at level 0 throws FastAccessException
                    // instead of returning null.
                    default:
                        throw new FastAccessException(token);
                }
            }
        }
    }
}
