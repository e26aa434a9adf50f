/*
 * Shows one milestone row of a roadmap: a background frame, an icon, a title and description, and
 * either a claimed check mark or a panel with the first reward of the milestone's completion goal.
 * A caller first gives the data through RefreshData and then calls RefreshDisplay, which resets
 * every optional element and rebuilds the row from that data. While the row is on stage, touching
 * the reward opens its details, and touching anywhere else pushes a goal pop-up for this milestone
 * onto the root menu stack. The IFastAccess members and dat read and write the fields by numeric
 * token; any token level above zero is passed on to the base class.
 */
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using System;
using System.Collections.Generic;
using System.Linq;
using UserInterface.Assets;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Components.Interfaces;
using UserInterface.Config;
using UserInterface.Controls.CommonMisc;
using UserInterface.Managers;
using UserInterface.Menus.Quest.Controls;

namespace UserInterface.Menus.ActivityJournal.Controls
{
    public class RoadmapMilestoneItem : Sprite, IHasRedDot, IFastAccess
    {
        #region Propeties
        public NewsIcon AssetRedDot
        {
            get { return mc_newsIcon; }
            set { mc_newsIcon = value; }
        }

        /// <summary>
        /// Toggles the news icon and starts or releases its animation to match.
        /// </summary>
        public bool ShowRedDot
        {
            get { return mc_newsIcon.Visible; }
            set
            {
                // Returning early when the value does not change keeps a visible dot from
                // restarting its animation, and keeps a hidden one from releasing an animation
                // twice.
                if (mc_newsIcon.Visible == value)
                    return;
                mc_newsIcon.Visible = value;
                if (mc_newsIcon.Visible)
                    mc_newsIcon.PlayAnimation();
                else
                    mc_newsIcon.ReleaseAnimation();
            }
        }
        #endregion
        #region Variables
        /// <summary>
        /// Position of this milestone within its phase; stored by RefreshData and sent unchanged to
        /// the goal pop-up.
        /// </summary>
        private int _milestoneIndex;
        private int _phaseIndex;
        private InventoryBridge _inventoryBridge;
        /// <summary>
        /// Local bounds taken from the background frame alone, captured once in the constructor and
        /// returned by UpdateLocalBounds.
        /// </summary>
        private Rectangle _bounds;
        /// <summary>
        /// Milestone shown by this row; while it is null, RefreshDisplay hides every optional
        /// element and loads no text or icon.
        /// </summary>
        private MilestoneTab _milestoneData;
        private AssetBase mc_background;
        private AssetBase mc_icon;
        private Sprite mc_infoHolder;
        private TextBase tf_title;
        private TextBase tf_desc;
        private Sprite mc_claimed;
        private NineSliceBase mc_rewardBg;
        private TextBase tf_reward;
        private QuestRewardItem mc_reward;
        private NewsIcon mc_newsIcon;
        /// <summary>
        /// Maps a FastTokenKey (assembly-qualified type name plus member name) to the member's
        /// token; built lazily by dat.
        /// </summary>
        private static Dictionary<FastTokenKey, Int32> __FastAccessMap;
        #endregion
        #region Constructors
        /// <summary>
        /// Builds the whole display tree once; RefreshDisplay later changes only content and
        /// visibility, never layout.
        /// </summary>
        public RoadmapMilestoneItem()
        {
            mc_background = new AssetBase(menuPathToGlory.path_frame_milestone);
            mc_background.Name = "mc_background";
            base.AddChild(mc_background);

            mc_icon = new AssetBase();
            mc_icon.Name = "mc_icon";
            mc_icon.X = 826;
            base.AddChild(mc_icon);

            mc_infoHolder = new Sprite();
            mc_infoHolder.Name = "mc_infoHolder";
            mc_infoHolder.X = 0;
            mc_infoHolder.Y = 0;
            base.AddChild(mc_infoHolder);

            tf_title = new TextBase();
            tf_title.Name = "tf_title";
            tf_title.FontName = "BebasNeue";
            // Arabic gets a smaller title font and right alignment; every other language uses 80
            // and left alignment.
            tf_title.FontSize = (LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.ArabicModernStandard.LanguageCode) ? 70 : 80;
            tf_title.Align = (LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.ArabicModernStandard.LanguageCode) ? TextFormatAlign.RIGHT : TextFormatAlign.LEFT;
            tf_title.Width = 1100;
            tf_title.X = 50;
            tf_title.Y = 75;
            tf_title.Filters = TextColors.LightBlueShadowLarge;
            mc_infoHolder.AddChild(tf_title);

            tf_desc = new TextBase();
            tf_desc.Name = "tf_desc";
            tf_desc.FontName = "Roboto";
            tf_desc.FontSize = 30;
            tf_desc.Align = (LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.ArabicModernStandard.LanguageCode) ? TextFormatAlign.RIGHT : TextFormatAlign.LEFT;
            tf_desc.Width = 920;
            tf_desc.Height = 80;
            tf_desc.X = 50;
            tf_desc.Y = 130;
            tf_desc.TextColor = 0x9698F4;
            tf_desc.AntiSpillType = AntiSpillType.NONE;
            mc_infoHolder.AddChild(tf_desc);

            // For these languages the title moves up (55 for Arabic, 65 for the rest, from the
            // default 75) and the description lines are packed 5 units tighter.
            if (LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.ArabicModernStandard.LanguageCode ||
                LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.Italian.LanguageCode ||
                LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.Indonesian.LanguageCode ||
                LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.Turkish.LanguageCode ||
                LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.German.LanguageCode)
            {
                tf_title.Y = (LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.ArabicModernStandard.LanguageCode) ? 55 : 65;
                tf_desc.Leading = -5;
            }

            mc_claimed = new Sprite();
            mc_claimed.Name = "mc_claimed";
            // Both child assets are centred on this sprite's origin, so the 1.3 scale grows the
            // check mark around its centre, and X 1700, Y 125 is where that centre sits.
            mc_claimed.ScaleX = 1.3f;
            mc_claimed.ScaleY = 1.3f;
            mc_claimed.X = 1700;
            mc_claimed.Y = 125;
            mc_infoHolder.AddChild(mc_claimed);

            AssetBase mc_asset1 = new AssetBase(menuMissions.mission_icon_completed);
            mc_asset1.Name = "mc_asset1";
            // Offsetting by half the size centres the asset on the origin; for example, an asset
            // 80 wide gets X = -40.
            mc_asset1.X = -0.5f * mc_asset1.Width;
            mc_asset1.Y = -0.5f * mc_asset1.Height;
            mc_claimed.AddChild(mc_asset1);

            AssetBase mc_asset2 = new AssetBase(menuMissions.mission_icon_completed_02);
            mc_asset2.Name = "mc_asset2";
            mc_asset2.X = -0.5f * mc_asset2.Width;
            mc_asset2.Y = -0.5f * mc_asset2.Height;
            mc_claimed.AddChild(mc_asset2);

            // Nine-slice frame sized 278 by 185; the reward label below has the same X and width,
            // so it spans the frame exactly.
            mc_rewardBg = new NineSliceBase(menuPathToGlory.path_frame_reward, 278, 185, 2);
            mc_rewardBg.Name = "mc_rewardBg";
            mc_rewardBg.X = 1565;
            mc_rewardBg.Y = 35;
            mc_infoHolder.AddChild(mc_rewardBg);

            tf_reward = new TextBase();
            tf_reward.Name = "tf_reward";
            tf_reward.FontName = "BebasNeue";
            tf_reward.FontSize = 50;
            tf_reward.X = 1565;
            tf_reward.Y = 81;
            tf_reward.Width = 278;
            tf_reward.UseDefaultShadow = false;
            tf_reward.StringID = "menu.common_reward";
            tf_reward.Filters = TextColors.LightBlueShadow;
            mc_infoHolder.AddChild(tf_reward);

            mc_reward = new QuestRewardItem();
            mc_reward.Name = "mc_reward";
            mc_reward.X = 1665;
            mc_reward.Y = 145;
            mc_reward.AmountField.Align = TextFormatAlign.CENTER;
            mc_reward.AmountField.Width = 125;
            mc_reward.UseDetailedChampionInfo = true;
            mc_infoHolder.AddChild(mc_reward);

            mc_newsIcon = new NewsIcon(NewsIconType.New);
            mc_newsIcon.Name = "mc_newsIcon";
            mc_newsIcon.X = 25;
            mc_newsIcon.Y = 25;
            base.AddChild(mc_newsIcon);

            // Measured in this sprite's own space after all children exist; because only the
            // background is measured, the icon and reward panel do not widen the row's bounds.
            _bounds = mc_background.GetBounds(this);
            AddedToStage += AddedToStageHandler;
            RemovedFromStage += RemovedFromStageHandler;
        }

        /// <summary>
        /// Removing each handler before adding it means that repeated AddedToStage events still
        /// leave just one subscription of each handler.
        /// </summary>
        private void AddedToStageHandler(object sender, EventArgs e)
        {
            mc_reward.TouchEnd -= RewardTouchEndHandler;
            mc_reward.TouchEnd += RewardTouchEndHandler;

            TouchEnd -= TouchEndHandler;
            TouchEnd += TouchEndHandler;
        }

        /// <summary>
        /// Detaches both touch handlers, so the row ignores touches while it is off stage; they are
        /// attached again the next time it is added.
        /// </summary>
        private void RemovedFromStageHandler(object sender, EventArgs e)
        {
            mc_reward.TouchEnd -= RewardTouchEndHandler;
            TouchEnd -= TouchEndHandler;
        }
        #endregion
        #region Functions
        /// <summary>
        /// Only stores the values; nothing on screen changes until RefreshDisplay is called.
        /// </summary>
        public void RefreshData(MilestoneTab milestoneData, InventoryBridge inventoryBridge, int phaseIndex, int milestoneIndex)
        {
            _milestoneData = milestoneData;
            _inventoryBridge = inventoryBridge;
            _phaseIndex = phaseIndex;
            _milestoneIndex = milestoneIndex;
        }

        /// <summary>
        /// Starts by hiding the red dot, the check mark and the whole reward panel, so no state
        /// from earlier data stays on screen.
        /// </summary>
        public void RefreshDisplay()
        {
            ShowRedDot = false;
            mc_claimed.Visible = false;
            mc_reward.Visible = false;
            tf_reward.Visible = false;
            mc_rewardBg.Visible = false;

            if (_milestoneData != null)
            {
                mc_icon.LoadBitmap(_milestoneData.ImgPath);
                // Centres the icon vertically on the frame; for example, a frame 300 high and an
                // icon 200 high give Y = 150 - 100 = 50.
                mc_icon.Y = mc_background.Height * 0.5f - mc_icon.Height * 0.5f;
                tf_title.StringID = _milestoneData.StringIdTitle;
                tf_desc.StringID = _milestoneData.StringIdDesc;

                // Without completion-goal data, the reward panel and check mark stay hidden, and
                // the red dot depends only on the goal list.
                if (_milestoneData.CompleteGoalData != null)
                {
                    if (_milestoneData.CompleteGoalData.Rewards != null &&
                        _milestoneData.CompleteGoalData.Rewards.Count > 0)
                    {
                        // Only the first reward of the completion goal is shown; when the list is
                        // null or empty, the RewardVO set earlier is left in place.
                        mc_reward.RewardVO = new RewardVO(_milestoneData.CompleteGoalData.Rewards.FirstOrDefault(), _inventoryBridge, false);
                    }

                    // A claimed milestone shows the check mark in place of the reward, label and
                    // frame; an unclaimed one shows those three and hides the check mark.
                    mc_claimed.Visible = _milestoneData.CompleteGoalData.Claimed;
                    mc_reward.Visible = !mc_claimed.Visible;
                    tf_reward.Visible = mc_reward.Visible;
                    mc_rewardBg.Visible = mc_reward.Visible;

                    // The dot is turned on when the completion goal is in the Completed state.
                    ShowRedDot = _milestoneData.CompleteGoalData.state == AchievementState.State.Completed;
                }

                // OR-ing with the current value keeps a dot already set by the completion goal;
                // otherwise any goal in the Completed state turns it on. Because the method first
                // sets it to false, a dot that stays on has its animation released and played
                // again.
                ShowRedDot = ShowRedDot || _milestoneData.GoalList.Exists(x => x.state == AchievementState.State.Completed);
            }
        }
        #endregion
        #region Overrides
        /// <summary>
        /// Returns the bounds cached in the constructor and does not measure the children again.
        /// </summary>
        public override Rectangle UpdateLocalBounds()
        {
            return _bounds;
        }

        private void RewardTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Does nothing when no reward has been assigned or the row is not on a stage, since
            // the root manager is found through Stage.
            if (mc_reward.RewardVO == null || Stage == null)
                return;

            (Stage.GetChildByName(Global.RootName) as RootManager).GetBridge<PlayerProfileBridge>().ShowRewardDetails(mc_reward.RewardVO);
            // Stopping propagation keeps this touch from going on to the row's own TouchEnd
            // handler, which would also open the goal pop-up.
            touchEvent.StopImmediatePropaggation();
        }

        private void TouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // The pop-up opens in its Goal state and receives the milestone and both indexes last
            // stored by RefreshData.
            RoadmapGoalPopUpParam param = new RoadmapGoalPopUpParam
            {
                DefaultState = RoadmapGoalPopUpState.Goal,
                MilestoneData = _milestoneData,
                PhaseIndex = _phaseIndex,
                MilestoneIndex = _milestoneIndex
            };

            (Stage.GetChildByName(Global.RootName) as RootManager).MenuStack.Push(typeof(RoadmapGoalPopUp), param);
        }

        #region IFastAccess interface implementation
        /// <summary>
        /// Level 0 addresses this class's own members; any higher level is handed to the base class
        /// with one level removed.
        /// </summary>
        void IFastAccess.SetFastValue(Int32 token, Int32 level, Object value)
        {
          if (level != 0)
          {
            base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
          }
          else switch (token)
          {
            // Tokens 1 to 17 match the entries that dat registers for this class.
            case 1:
                _milestoneIndex = (Int32)value;
                break;
            case 2:
                _phaseIndex = (Int32)value;
                break;
            case 3:
                _inventoryBridge = (InventoryBridge)value;
                break;
            case 4:
                _bounds = (Rectangle)value;
                break;
            case 5:
                _milestoneData = (MilestoneTab)value;
                break;
            case 6:
                mc_background = (AssetBase)value;
                break;
            case 7:
                mc_icon = (AssetBase)value;
                break;
            case 8:
                mc_infoHolder = (Sprite)value;
                break;
            case 9:
                tf_title = (TextBase)value;
                break;
            case 10:
                tf_desc = (TextBase)value;
                break;
            case 11:
                mc_claimed = (Sprite)value;
                break;
            case 12:
                mc_rewardBg = (NineSliceBase)value;
                break;
            case 13:
                tf_reward = (TextBase)value;
                break;
            case 14:
                mc_reward = (QuestRewardItem)value;
                break;
            // Tokens 15 and 16 both write mc_newsIcon: 15 writes the field directly and 16 goes
            // through the AssetRedDot property.
            case 15:
                mc_newsIcon = (NewsIcon)value;
                break;
            case 16:
                AssetRedDot = (NewsIcon)value;
                break;
            // Goes through the ShowRedDot setter, so the icon's animation is played or released as
            // well.
            case 17:
                ShowRedDot = (Boolean)value;
                break;
            // A level-0 token outside 1 to 17 is not a member of this class, so it throws.
            default:
              throw new FastAccessException(token);
          }
        }

        /// <summary>
        /// Reads mirror SetFastValue: the same token numbers, and levels above 0 are delegated to
        /// the base class with one level removed.
        /// </summary>
        Object IFastAccess.GetFastValue(Int32 token, Int32 level)
        {
          if (level != 0)
          {
            return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
          }

          switch (token)
          {
            case 1:
                return _milestoneIndex;
            case 2:
                return _phaseIndex;
            case 3:
                return _inventoryBridge;
            case 4:
                return _bounds;
            case 5:
                return _milestoneData;
            case 6:
                return mc_background;
            case 7:
                return mc_icon;
            case 8:
                return mc_infoHolder;
            case 9:
                return tf_title;
            case 10:
                return tf_desc;
            case 11:
                return mc_claimed;
            case 12:
                return mc_rewardBg;
            case 13:
                return tf_reward;
            case 14:
                return mc_reward;
            case 15:
                return mc_newsIcon;
            case 16:
                return AssetRedDot;
            // Reads the icon's current visibility rather than a stored flag.
            case 17:
                return ShowRedDot;
          }
          // Reached only for a level-0 token that matches no case.
          throw new FastAccessException(token);
        }

        /// <summary>
        /// The Synchronized option locks every call to this static method, so only one caller can
        /// build the lazy map at a time.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        new protected static Int32 dat(FastTokenKey fastTokenKey, Int32 level)
        {
            if (__FastAccessMap == null)
            {
                // Seventeen entries, one for each token handled by SetFastValue and GetFastValue.
                __FastAccessMap = new Dictionary<FastTokenKey, Int32>(17)
                {
                  { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActivityJournal.Controls.RoadmapMilestoneItem", "_milestoneIndex"), 1 },
                  { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActivityJournal.Controls.RoadmapMilestoneItem", "_phaseIndex"), 2 },
                  { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActivityJournal.Controls.RoadmapMilestoneItem", "_inventoryBridge"), 3 },
                  { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActivityJournal.Controls.RoadmapMilestoneItem", "_bounds"), 4 },
                  { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActivityJournal.Controls.RoadmapMilestoneItem", "_milestoneData"), 5 },
                  { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActivityJournal.Controls.RoadmapMilestoneItem", "mc_background"), 6 },
                  { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActivityJournal.Controls.RoadmapMilestoneItem", "mc_icon"), 7 },
                  { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActivityJournal.Controls.RoadmapMilestoneItem", "mc_infoHolder"), 8 },
                  { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActivityJournal.Controls.RoadmapMilestoneItem", "tf_title"), 9 },
                  { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActivityJournal.Controls.RoadmapMilestoneItem", "tf_desc"), 10 },
                  { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActivityJournal.Controls.RoadmapMilestoneItem", "mc_claimed"), 11 },
                  { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActivityJournal.Controls.RoadmapMilestoneItem", "mc_rewardBg"), 12 },
                  { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActivityJournal.Controls.RoadmapMilestoneItem", "tf_reward"), 13 },
                  { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActivityJournal.Controls.RoadmapMilestoneItem", "mc_reward"), 14 },
                  { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActivityJournal.Controls.RoadmapMilestoneItem", "mc_newsIcon"), 15 },
                  { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActivityJournal.Controls.RoadmapMilestoneItem", "AssetRedDot"), 16 },
                  { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActivityJournal.Controls.RoadmapMilestoneItem", "ShowRedDot"), 17 }
                };
            }

            Int32 token;
            // When the key names a member of this class, the level is packed into the bits above
            // 24; for example, token 5 at level 2 gives 5 | (2 << 24) = 33554437.
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out token))
            {
              // An unknown key is looked up one level further up, through Sprite, so a member
              // inherited from the base class is encoded with a higher level.
              token = Sprite.__ne3d4c169e652bd281002979e(fastTokenKey, level + 1);
            }
            else
            {
              token |= level << 24;
            }
            return token;
        }
        #endregion

        #endregion
    }
}
