/*
 * Shows quest goals in three linked lists: a vertical topic list filled from the quest bridge's
 * roadmaps, a horizontal tab list of the selected topic's milestones, and a vertical list of goal
 * quests for the chosen topic and milestone. Two standalone quest items above the quest list show
 * the current roadmap and milestone quests. Selection cascades: RefreshData sets the topic count
 * and selects topic 0, the topic select handler rebuilds the tabs and selects tab 0, and the tab
 * select handler calls RefreshGoal to repopulate the quest area. Quest events asking for a data
 * refresh reparse the bridge data and rerun RefreshGoal. The fast-access members read and write
 * the fields by numeric token.
 */
using Ixtarex.Aspects;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.Quest;
using UserInterface.Components;
using UserInterface.Menus.Quest.Controls;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Menus.ActivityJournal.Controls;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;

namespace UserInterface.Menus.Debug.Cheat.Controls
{
    public class GoalsTab : ContainerBase, IFastAccess
    {
        #region Variables

        /// <summary>
        /// Passed as the first argument to the quest-bridge lookups in the creation handler and
        /// RefreshGoal; GOAL_INDEX has the same value, so the creation and data handlers request
        /// items from the same set.
        /// </summary>
        private const int GOALS_QUEST_INDEX = 3;
        private const int GOAL_INDEX = 3;

        /// <summary>
        /// Copy of the topic selection, written by the topic select handler and compared against
        /// recycled rows by the topic data handler to restore their selected look. It starts at the
        /// list's invalid index, so no row looks selected before the first selection.
        /// </summary>
        private int _selectedGoalTopicIndex = ScrollableListView.INVALID_INDEX;

        private ScrollableListBase list_goal_topics;

        private ScrollableListBase list_tabs;

        /// <summary>
        /// Created lazily by RefreshGoal and kept afterwards; both stay null until a milestone with
        /// at least one goal quest has been shown.
        /// </summary>
        private QuestItem goal_quests_roadmap;
        private QuestItem goal_quests_milestone;
        private ScrollableListBase list_goal_quests;

        private QuestBridge _questBridge;

        private PlayerProfileBridge _playerProfileBridge;

        /// <summary>
        /// Built on the first GetFastToken call; maps each field's key to its token number.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        #endregion

        #region Constructor
        public GoalsTab()
        {
            Name = "menu_goals";
            ViewId = "menu_guide";
        }
        #endregion

        #region Initialization and Destructor
        /// <summary>
        /// Builds the three lists with their masks and item factories, then fetches the bridges.
        /// ParseRawData runs here so that the counts read later by RefreshData and RefreshTabs come
        /// from parsed data.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            Rectangle listTopicsMask = new Rectangle(0, 38, 480, 975);
            Rectangle listTopicsVisibleBounds = new Rectangle(0, 0, 480, 875);
            Rectangle listTopicsVirtualBounds = listTopicsMask;

            list_goal_topics = new ScrollableListBase(
                 ListStrategies.Vertical,
                 typeof(CommonTabButton),
                 listTopicsMask,
                 listTopicsVirtualBounds,
                 1f,
                 1,
                 -10,
                 0,
                 false);
            list_goal_topics.Name = "list_topics";
            list_goal_topics.X = 11.0f;
            list_goal_topics.Y = 172f;
            list_goal_topics.AddMask(listTopicsMask);
            list_goal_topics.CreateItemFunction = TopicsItemCreationHandler;
            AddChild(list_goal_topics);

            Rectangle listTabsMask = new Rectangle(-10, 58, 1470, 203);
            Rectangle listTabsVisibleBounds = new Rectangle(-10, 30, 1490, 203);
            Rectangle listTabsVirtualBounds = listTabsMask;

            list_tabs = new ScrollableListBase(
                ListStrategies.Horizontal,
                typeof(CommonTabButton),
                listTabsMask,
                listTabsVisibleBounds,
                1f,
                1,
                0,
                -5,
                false);
            list_tabs.Name = "list_tabs";
            list_tabs.X = 500f;
            list_tabs.Y = 168f;
            list_tabs.AddMask(listTabsMask);
            list_tabs.CreateItemFunction = TabsItemCreationHandler;
            AddChild(list_tabs);

            Rectangle listMasterMaskSmall = new Rectangle(480, 63, 1952, 878);
            Rectangle listMasterMaskSmallWithMargin = new Rectangle(480, 144, 1952, 740);
            Rectangle listMasterMaskLarge = new Rectangle(480, 144, 1952, 934);

            list_goal_quests = new ScrollableListBase(
                ListStrategies.Vertical,
                typeof(QuestItem),
                listMasterMaskSmall,
                listMasterMaskSmallWithMargin,
                1f,
                1,
                24f,
                0f,
                false,
                0f,
                0f,
                0.75f,
                20f);

            list_goal_quests.Name = "list_quests";
            list_goal_quests.X = 32;
            list_goal_quests.Y = 544f;
            list_goal_quests.AddMask(listMasterMaskLarge);
            list_goal_quests.CreateItemFunction = QuestItemCreationHandler;
            AddChild(list_goal_quests);

            // RegisterEventListeners subscribes to _questBridge.OnQuestEvent, and every item
            // handler calls the bridge, so they depend on this assignment having run.
            _questBridge = Root.GetBridge<QuestBridge>();

            _playerProfileBridge = Root.GetBridge<PlayerProfileBridge>();

            _questBridge.ParseRawData();
            _questBridge.CheckLevelUp();
        }

        protected override void Destroy()
        {
            base.Destroy();
        }
        #endregion

        #region Event Listeners
        /// <summary>
        /// Each subscription here has a matching removal in UnregisterEventListeners; adding a
        /// handler to one method without the other would leave it attached after teardown.
        /// </summary>
        protected override void RegisterEventListeners()
        {
            base.RegisterEventListeners();

            list_tabs.ItemData += TabsItemDataHandler;
            list_tabs.TouchMove += TabsTouchMoveHandler;
            list_tabs.ItemSelect += TabsItemSelectHandler;
            list_tabs.ItemDeselect += TabsItemDeselectHandler;

            list_goal_topics.ItemSelect += TopicsItemSelectHandler;
            list_goal_topics.ItemDeselect += TopicsItemDeselectHandler;
            list_goal_topics.ItemData += TopicsItemDataHandler;

            list_goal_quests.ItemData += QuestItemDataHandler;

            _questBridge.OnQuestEvent += QuestEventHandler;
        }

        protected override void UnregisterEventListeners()
        {
            base.UnregisterEventListeners();

            list_tabs.ItemData -= TabsItemDataHandler;
            list_tabs.TouchMove -= TabsTouchMoveHandler;
            list_tabs.ItemSelect -= TabsItemSelectHandler;
            list_tabs.ItemDeselect -= TabsItemDeselectHandler;

            list_goal_topics.ItemSelect -= TopicsItemSelectHandler;
            list_goal_topics.ItemDeselect -= TopicsItemDeselectHandler;
            list_goal_topics.ItemData -= TopicsItemDataHandler;

            list_goal_quests.ItemData -= QuestItemDataHandler;

            _questBridge.OnQuestEvent -= QuestEventHandler;
        }
        #endregion

        #region Handlers

        #region TopicsItem (list_goal_topics)
        /// <summary>
        /// Builds the topic row for a roadmap index, labelled from the roadmap's title string id.
        /// MouseEnabled copies the roadmap's Enabled flag, so rows for disabled roadmaps do not
        /// respond to taps. The hit area is the selected-state asset's bounds in the row's own
        /// coordinates, after that asset is moved by -20 and -24.
        /// </summary>
        private DisplayObject TopicsItemCreationHandler(int itemIndex, object[] args)
        {
            CommonTabButton topicItem = new CommonTabButton(
                    Assets.menuGuide.guide_frame_topic,
                    Assets.menuGuide.guide_frame_topic_selected);

            topicItem.Name = "item_" + itemIndex;

            topicItem.AssetSelected.X = -20f;
            topicItem.AssetSelected.Y = -24f;

            topicItem.RefreshText();

            topicItem.Textfield.FontName = "BebasNeue";
            topicItem.Textfield.FontSize = 60;
            topicItem.Textfield.TextColor = 0xEAECF6u;
            topicItem.Textfield.Align = TextFormatAlign.CENTER;
            topicItem.Textfield.X = 43f;
            topicItem.Textfield.Width = 400f;
            topicItem.LabelID = _questBridge.GetRoadmapsItem(itemIndex).StringIdTitle;
            topicItem.HitBounds = topicItem.AssetSelected.GetBounds(topicItem);
            topicItem.SfxTouchEnd = "sfx_ui_tabs";
            topicItem.MouseEnabled = _questBridge.GetRoadmapsItem(itemIndex).Enabled;
            topicItem.AnimationEnabled = false;

            return topicItem;
        }

        /// <summary>
        /// Records the index for TopicsItemDataHandler, then rebuilds the milestone tabs for this
        /// topic; RefreshTabs ends by selecting tab 0, which in turn refreshes the quest area.
        /// </summary>
        private void TopicsItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
            var tabButton = e.DisplayItem as CommonTabButton;
            if (tabButton != null)
            {
                tabButton.IsSelected = true;
            }

            _selectedGoalTopicIndex = e.ItemIndex;

            RefreshTabs();
        }

        /// <summary>
        /// Restores the default text color as well as the unselected state.
        /// </summary>
        private void TopicsItemDeselectHandler(object sender, ListViewItemEventArgs e)
        {
            var tabButton = e.DisplayItem as CommonTabButton;
            if (tabButton != null)
            {
                tabButton.IsSelected = false;
                tabButton.Textfield.TextColor = 0xEAECF6u;
            }

        }

        /// <summary>
        /// Rows are recycled, so each data pass resets the selected look from the stored index:
        /// with _selectedGoalTopicIndex at 2, row 2 shows selected and every other row unselected.
        /// </summary>
        private void TopicsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            var tabButton = e.DisplayItem as CommonTabButton;
            if (tabButton != null)
            {
                tabButton.IsSelected = (_selectedGoalTopicIndex == e.ItemIndex);
            }
        }
        #endregion


        #region TabsItem (list_tabs)
        /// <summary>
        /// Builds a milestone tab labelled GetMilestoneItem(topic, itemIndex).StringIdTitle; it
        /// reads list_goal_topics.SelectedIndex when the tab is created, so tabs must be built
        /// after a topic is selected.
        /// </summary>
        private DisplayObject TabsItemCreationHandler(int itemIndex, object[] args)
        {
            CommonTabButton tabItem = new CommonTabButton(
                Assets.commonMisc.tab_normal,
                Assets.commonMisc.tab_selected);

            tabItem.Name = "item_" + itemIndex;

            // Both bitmaps are turned 180 degrees about the X axis; the next lines move each by
            // its width and height (the selected one less its asset's own offset) so the turned
            // image covers the tab's original area.
            tabItem.AssetBackground.Bitmap.RotationX = tabItem.AssetSelected.Bitmap.RotationX = 180;

            tabItem.AssetBackground.Bitmap.X = tabItem.AssetBackground.Bitmap.Width;
            tabItem.AssetBackground.Bitmap.Y = tabItem.AssetBackground.Bitmap.Height;
            tabItem.AssetSelected.Bitmap.X = tabItem.AssetSelected.Bitmap.Width - tabItem.AssetSelected.X;
            tabItem.AssetSelected.Bitmap.Y = tabItem.AssetSelected.Bitmap.Height - tabItem.AssetSelected.Y;

            tabItem.LabelID = _questBridge.GetMilestoneItem(list_goal_topics.SelectedIndex, itemIndex).StringIdTitle;

            tabItem.SfxTouchEnd = "sfx_ui_tabs";
            tabItem.AnimationEnabled = false;
            return tabItem;
        }

        /// <summary>
        /// Re-marks recycled tabs from the list's own selection. The cast result is used without a
        /// null check, so every tab item must be a CommonTabButton.
        /// </summary>
        private void TabsItemDataHandler(object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
        {
            (e.DisplayItem as CommonTabButton).IsSelected = (list_tabs.SelectedIndex == e.ItemIndex);
        }

        /// <summary>
        /// Selecting a tab repopulates the quest list and the roadmap and milestone items for the
        /// current topic and this tab.
        /// </summary>
        private void TabsItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
            var tabButton = e.DisplayItem as CommonTabButton;
            if (tabButton != null)
            {
                tabButton.IsSelected = true;
            }

            RefreshGoal();
        }

        private void TabsItemDeselectHandler(object sender, ListViewItemEventArgs e)
        {
            var tabButton = e.DisplayItem as CommonTabButton;
            if (tabButton != null)
            {
                tabButton.IsSelected = false;
            }
        }

        private void TabsTouchMoveHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        #endregion

        #region goal_quests (list_goal_quests)
        /// <summary>
        /// Fills a new quest row from the bridge using the current topic and tab selections. The
        /// cheat control shows only when cheat menus are on and the quest is neither claimed nor
        /// completed; a completed but unclaimed quest, for example, gets none.
        /// </summary>
        private DisplayObject QuestItemCreationHandler(int itemIndex, object[] args)
        {
            QuestItem questItem = new QuestItem();

            questItem.ItemVO = _questBridge.GetGoalQuestItem(GOALS_QUEST_INDEX, list_goal_topics.SelectedIndex, list_tabs.SelectedIndex, itemIndex);
            questItem.Icon = _questBridge.GetAchievementIcon(questItem.ItemVO.Type);

            questItem.ShowCheat = Root.Profile.ShowCheatMenus && questItem.ItemVO != null && !questItem.ItemVO.IsClaimed && !questItem.ItemVO.IsCompleted;
            questItem.RefreshDisplay();

            return questItem;
        }

        /// <summary>
        /// Same fill as at creation, applied whenever the list binds a recycled row to a new index.
        /// </summary>
        private void QuestItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            var item = e.DisplayItem as QuestItem;
            item.ItemVO = _questBridge.GetGoalQuestItem(GOAL_INDEX, list_goal_topics.SelectedIndex, list_tabs.SelectedIndex, e.ItemIndex);
            item.Icon = _questBridge.GetAchievementIcon(item.ItemVO.Type);

            item.ShowCheat = Root.Profile.ShowCheatMenus && item.ItemVO != null && !item.ItemVO.IsClaimed && !item.ItemVO.IsCompleted;
            item.RefreshDisplay();
        }
        #endregion

        /// <summary>
        /// Only RefreshData events are handled: the bridge data is reparsed and the quest area
        /// rebuilt, while the topic and tab lists keep their counts and selections.
        /// </summary>
        private void QuestEventHandler(object sender, QuestEventArgs args)
        {
            switch (args.Type)
            {
                case QuestEventType.RefreshData:
                    _questBridge.ParseRawData();
                    RefreshGoal();
                    break;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Clears the tab selection, sets the tab count for the current topic, then selects tab 0.
        /// Clearing first means the final assignment moves the selection from -1 to 0 even when tab
        /// 0 was already selected before the topic changed.
        /// </summary>
        private void RefreshTabs()
        {
            list_tabs.SelectedIndex = -1;
            list_tabs.ItemCount = _questBridge.GetMilestonesCount(list_goal_topics.SelectedIndex);
            list_tabs.SelectedIndex = 0;
        }

        /// <summary>
        /// Sets the quest count for the current topic and tab, then fills the roadmap and milestone
        /// items. They are created on the first call with a non-zero count and kept from then on,
        /// so a later call with zero quests still updates them; before that first creation the
        /// method returns after setting the count.
        /// </summary>
        private void RefreshGoal()
        {
            list_goal_quests.ItemCount = _questBridge.GetGoalQuestCount(list_goal_topics.SelectedIndex, list_tabs.SelectedIndex);

            if (list_goal_quests.ItemCount > 0 && goal_quests_roadmap == null)
            {
                goal_quests_roadmap = new QuestItem();

                goal_quests_roadmap.Name = "goal_quests_roadmap";
                goal_quests_roadmap.X = 500f;
                goal_quests_roadmap.Y = 342f;
                AddChild(goal_quests_roadmap);

                goal_quests_milestone = new QuestItem();

                goal_quests_milestone.Name = "goal_quests_milestone";
                goal_quests_milestone.X = 500f;
                // Placed at Y 492, 150 below the roadmap item at 342.
                goal_quests_milestone.Y = 542f - 50;
                AddChild(goal_quests_milestone);
            }

            if (goal_quests_roadmap == null)
                return;

            goal_quests_roadmap.ItemVO = _questBridge.GetGoalQuestRoadmapItem(GOALS_QUEST_INDEX, list_goal_topics.SelectedIndex);
            goal_quests_roadmap.Icon = _questBridge.GetAchievementIcon(goal_quests_roadmap.ItemVO.Type);

            goal_quests_roadmap.ShowCheat = Root.Profile.ShowCheatMenus && goal_quests_roadmap.ItemVO != null && !goal_quests_roadmap.ItemVO.IsClaimed && !goal_quests_roadmap.ItemVO.IsCompleted;
            goal_quests_roadmap.RefreshDisplay();

            goal_quests_milestone.ItemVO = _questBridge.GetGoalQuestMilestoneItem(GOALS_QUEST_INDEX, list_goal_topics.SelectedIndex, list_tabs.SelectedIndex);
            goal_quests_milestone.Icon = _questBridge.GetAchievementIcon(goal_quests_milestone.ItemVO.Type);

            goal_quests_milestone.ShowCheat = Root.Profile.ShowCheatMenus && goal_quests_milestone.ItemVO != null && !goal_quests_milestone.ItemVO.IsClaimed && !goal_quests_milestone.ItemVO.IsCompleted;
            goal_quests_milestone.RefreshDisplay();

        }

        /// <summary>
        /// Entry point for filling the tab: sets the topic count and selects topic 0, which starts
        /// the cascade through RefreshTabs and RefreshGoal.
        /// </summary>
        public void RefreshData()
        {
            list_goal_topics.ItemCount = _questBridge.GetRoadmapsCount();
            list_goal_topics.SelectedIndex = 0;
        }
        #endregion

        #region Fast Access
        /// <summary>
        /// Level 0 means the token belongs to this class and is matched against the numbers
        /// assigned in GetFastToken; a non-zero level is passed on reduced by one. Unknown tokens
        /// throw FastAccessException, and a value of the wrong type fails the cast (for token 1, a
        /// null value throws NullReferenceException on unboxing).
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level != 0)
                __FastAccess_SetValue(token, level - 1, value);
            else
            {
                switch (token)
                {
                    case 1: _selectedGoalTopicIndex = (int)value; break;
                    case 2: list_goal_topics = (ScrollableListBase)value; break;
                    case 3: list_tabs = (ScrollableListBase)value; break;
                    case 4: goal_quests_roadmap = (QuestItem)value; break;
                    case 5: goal_quests_milestone = (QuestItem)value; break;
                    case 6: list_goal_quests = (ScrollableListBase)value; break;
                    case 7: _questBridge = (QuestBridge)value; break;
                    case 8: _playerProfileBridge = (PlayerProfileBridge)value; break;
                    default: throw new FastAccessException(token);
                }
            }
        }

        /// <summary>
        /// Mirror of SetFastValue with the same token numbers and level handling.
        /// </summary>
        object IFastAccess.GetFastValue(int token, int level)
        {
            if (level != 0)
                return __FastAccess_GetValue(token, level - 1);
            switch (token)
            {
                case 1: return _selectedGoalTopicIndex;
                case 2: return list_goal_topics;
                case 3: return list_tabs;
                case 4: return goal_quests_roadmap;
                case 5: return goal_quests_milestone;
                case 6: return list_goal_quests;
                case 7: return _questBridge;
                case 8: return _playerProfileBridge;
                default: throw new FastAccessException(token);
            }
        }

        /// <summary>
        /// Synchronized on a static method locks on the type, so the map is built once even with
        /// concurrent callers. A known key returns its number with the level stored from bit 24 up:
        /// list_tabs (3) at level 1 gives 3 | (1 &lt;&lt; 24) = 16777219. A key not in the map is
        /// looked up on ContainerBase with level + 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected new static int GetFastToken(FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
                __FastAccessMap = new Dictionary<FastTokenKey, int>
                {
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.Cheat.Controls.GoalsTab", "_selectedGoalTopicIndex"), 1 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.Cheat.Controls.GoalsTab", "list_goal_topics"), 2 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.Cheat.Controls.GoalsTab", "list_tabs"), 3 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.Cheat.Controls.GoalsTab", "goal_quests_roadmap"), 4 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.Cheat.Controls.GoalsTab", "goal_quests_milestone"), 5 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.Cheat.Controls.GoalsTab", "list_goal_quests"), 6 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.Cheat.Controls.GoalsTab", "_questBridge"), 7 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.Cheat.Controls.GoalsTab", "_playerProfileBridge"), 8 },
                };
            }
            int token;
            if (__FastAccessMap.TryGetValue(fastTokenKey, out token))
            {
                token = token | (level << 24);
            }
            else
            {
                token = ContainerBase.GetFastToken(fastTokenKey, level + 1);
            }
            return token;
        }
        #endregion
    }
}
