/*
 * Shows the journal's tab bar: a decorative bottom frame and a horizontal scrollable list of tab
 * buttons. Tapping a tab pushes the matching journal menu onto the root menu stack. The list's
 * selected index serves as the current tab. Init creates the list and fetches the quest bridge,
 * and RegisterEventListeners dereferences both, so it relies on Init having run first. Show, and
 * quest events of type RefreshTabs, rebuild the fixed tab order and set red dots on tabs that have
 * unclaimed quests. Destroy drops the tutorial target and the bridge reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UserInterface.Components.Attributes;

using Ixtarex.Engine.UI.Controls;
using UserInterface.Config;
using UserInterface.Bridges.Tutorial;
using UserInterface.Bridges.Quest;

using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Bridges.Social;
using UserInterface.Menus.ActivityJournal;
using UserInterface.Components;
using Ixtarex.Aspects;

using GameAssets = UserInterface.Assets;
using static UserInterface.Config.Global;

namespace UserInterface.Menus.ActivityJournal.Controls
{
    [FastAccessClass]
    public class JournalNavigation : ContainerBase
    {
        #region Fields
        [FastAccessField]
        private QuestBridge _questBridge;

        [FastAccessField]
        private ScrollableListBase list_tabs;
        #endregion

        #region Properties
        [FastAccessProperty]
        public List<JournalTab> ActiveTabs { get; set; }
        [FastAccessProperty]
        /// <summary>
        /// Control the tab navigation status
        /// </summary>
        public JournalTab CurrentTab
        {
            // The getter and setter convert between the list's selected position and JournalTab by
            // numeric value, without going through ActiveTabs.
            get { return (JournalTab)list_tabs.SelectedIndex; }
            set { list_tabs.SelectedIndex = (int)value; }
        }
        #endregion

        #region Events
        protected override void Init()
        {
            base.Init();

            // journal nav bottom frame
            Sprite mc_bottom = new BitmapBase(GameAssets.commonMisc.bottom_frame);
            mc_bottom.Name = "mc_bottom";
            // Input is disabled on the frame and its children so it never takes taps. It is added
            // before list_tabs, so the list draws over it.
            mc_bottom.MouseChildren = false;
            mc_bottom.MouseEnabled = false;
            mc_bottom.Y = Global.Master.Bottom - 108;
            AddChild(mc_bottom);

            Rectangle rectTabs = new Rectangle(0, 0, 2048, 144);
            // The same 2048 by 144 rectangle is passed for both area arguments. Each list item is
            // created as a CommonTabButton.
            list_tabs = new ScrollableListBase(ListStrategies.DefinedPageSize, typeof(UserInterface.Controls.CommonButtons.CommonTabButton), rectTabs, rectTabs);
            list_tabs.Name = "list_tabs";
            list_tabs.Y = 1018;
            list_tabs.SfxItemTap = "sfx_ui_tabs";
            AddChild(list_tabs);

            this._questBridge = Root.GetBridge<QuestBridge>();

            // The key must match the one passed to UnregisterTarget in Destroy, or the target
            // stays registered.
            Root.GetBridge<TutorialBridge>().RegisterTarget("challenge_list_tabs", list_tabs);
        }

        protected override void Destroy()
        {
            Root.GetBridge<TutorialBridge>().UnregisterTarget("challenge_list_tabs");
            // Because the bridge is cleared here, UnregisterEventListeners checks it for null
            // before detaching.
            this._questBridge = null;

            base.Destroy();
        }

        protected override void RegisterEventListeners()
        {
            base.RegisterEventListeners();

            list_tabs.ItemData += TabsItemDataHandler;
            list_tabs.ItemSelect += TabsItemSelectHandler;
            list_tabs.ItemDeselect += TabsItemDeselectHandler;
            list_tabs.ItemTap += TabsItemTapHandler;

            this._questBridge.OnQuestEvent += OnQuestEvent;
        }

        protected override void UnregisterEventListeners()
        {
            base.UnregisterEventListeners();

            list_tabs.ItemData -= TabsItemDataHandler;
            list_tabs.ItemSelect -= TabsItemSelectHandler;
            list_tabs.ItemDeselect -= TabsItemDeselectHandler;
            list_tabs.ItemTap -= TabsItemTapHandler;

            if (this._questBridge != null)
                this._questBridge.OnQuestEvent -= OnQuestEvent;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Handle the opening of a specific menu
        /// </summary>
        public override void Show()
        {
            base.Show();

            // Rebuilding on every Show keeps the red dots in step with current quest state.
            RefreshTabs();
        }

        #region Tabs Handlers
        /// <summary>
        /// When the list control request to fill a item with its data
        /// </summary>
        private void TabsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            var tabBtn = e.DisplayItem as UserInterface.Controls.CommonButtons.CommonTabButton;
            if (tabBtn == null)
                return;

            // The button's own touch-end sound is cleared. The list was given its own tap sound in
            // Init.
            tabBtn.SfxTouchEnd = null;
            tabBtn.IsSelected = (list_tabs.SelectedIndex == e.ItemIndex);
            // The label ID is found through reflection. The tab at this position is turned into
            // its enum name, that name is looked up as a field of JournalTab, and its
            // StringAttribute id is read. For example, index 2 gives Roadmap, then the Roadmap
            // field, then its id. A field with no attribute gives a null label. An index past the
            // list yields default(JournalTab).
            tabBtn.LabelID = typeof(JournalTab).GetField(ActiveTabs.ElementAtOrDefault(e.ItemIndex).ToString()).GetCustomAttribute<StringAttribute>()?.id;
        }

        /// <summary>
        /// When the list control request to select a item
        /// </summary>
        private void TabsItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
            var tabBtn = e.DisplayItem as UserInterface.Controls.CommonButtons.CommonTabButton;

            if (tabBtn != null)
                tabBtn.IsSelected = true;
        }

        /// <summary>
        /// When the list control request to deselect a item
        /// </summary>
        private void TabsItemDeselectHandler(object sender, ListViewItemEventArgs e)
        {
            var tabBtn = e.DisplayItem as UserInterface.Controls.CommonButtons.CommonTabButton;
            if (tabBtn != null)
                tabBtn.IsSelected = false;
        }

        private void TabsItemTapHandler(object sender, ListViewItemEventArgs e)
        {
            // ElementAtOrDefault gives default(JournalTab) for an out-of-range index. A value with
            // no case here pushes nothing.
            switch (ActiveTabs.ElementAtOrDefault(e.ItemIndex))
            {
                case JournalTab.Missions:
                    Root.MenuStack.Push(typeof(Challenge.Challenge));
                    break;

                case JournalTab.Dailies:
                    Root.MenuStack.Push(typeof(DailyQuests));
                    break;

                case JournalTab.Achievements:
                    Root.MenuStack.Push(typeof(Achievements));
                    break;

                case JournalTab.Guide:
                    Root.MenuStack.Push(typeof(JournalGuide));
                    break;

                case JournalTab.Roadmap:
                    Root.MenuStack.Push(typeof(Roadmap));
                    break;
            }
        }

        private void OnQuestEvent(object sender, QuestEventArgs args)
        {
            // Only RefreshTabs events are handled. Other event types are ignored.
            switch (args.Type)
            {
                case QuestEventType.RefreshTabs:
                    RefreshTabs();
                    break;
            }
        }
        

        private void RefreshTabs()
        {
            // A new list is built on each call in this fixed order, and positions in the list map
            // to tab button indexes.
            this.ActiveTabs = new List<JournalTab>();
            this.ActiveTabs.Add(JournalTab.Missions);
            this.ActiveTabs.Add(JournalTab.Dailies);
            this.ActiveTabs.Add(JournalTab.Roadmap);
            this.ActiveTabs.Add(JournalTab.Achievements);
            this.ActiveTabs.Add(JournalTab.Guide);

            // ItemCount is assigned only when the count has changed.
            if (list_tabs.ItemCount != ActiveTabs.Count)
            {
                list_tabs.ItemCount = ActiveTabs.Count;
            }

            var root = Root;
            // With no Root, the tabs are counted but red dots are left as they were.
            if (root != null)
            {
                // Only display items that currently exist are visited. GetItemIndex maps each one
                // back to its position in ActiveTabs.
                foreach (UserInterface.Controls.CommonButtons.CommonTabButton btn in list_tabs.GetAllDisplayItems())
                {
                    switch (ActiveTabs.ElementAtOrDefault(list_tabs.GetItemIndex(btn)))
                    {
                        case JournalTab.Dailies:
                            // Until the quest bridge reports IsInit, the red dot keeps its
                            // previous value.
                            if (_questBridge.IsInit)
                                btn.ShowRedDot = _questBridge.CheckUnclaimedQuest((int)QuestBridge.QuestType.Daily);
                            break;
                        case JournalTab.Achievements:
                            if (_questBridge.IsInit)
                                btn.ShowRedDot = _questBridge.CheckUnclaimedQuest((int)QuestBridge.QuestType.Achievement);
                            break;
                        case JournalTab.Roadmap:
                            if (_questBridge.IsInit)
                                btn.ShowRedDot = _questBridge.CheckUnclaimedQuest((int)QuestBridge.QuestType.Roadmap);
                            break;
                        default:
                            // Missions, Guide and any other tab without a quest type are skipped,
                            // so their red dots are never touched.
                            continue;
                    }
                }
            }
        }
        #endregion
        #endregion
    }
}
