/*
 * Shows the daily-quest tab of the activity journal: a scrolling list of quest rows, a separate
 * complete-all row, a shop promo and a claim-all button that only appears with cheat menus on. All
 * quest data comes from QuestBridge. The bridge is re-parsed with ParseRawData before any counts
 * or items are read, and RefreshData then pushes the row count, the complete-all item and the
 * promo into the view. Bridge and button listeners exist only while the menu has focus. Level-ups
 * arrive as a ShowPlayerLevelUp quest event, which opens LevelUpPopUp after a short delay and
 * hands it the profile's pending level-up data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Assets;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.Quest;
using UserInterface.Bridges.Quest.VO;
using UserInterface.Bridges.Shop;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Controls.LevelUp;
using UserInterface.Controls.Throbber;
using UserInterface.Menus.ActivityJournal.Controls;
using UserInterface.Menus.Quest.Controls;

namespace UserInterface.Menus.ActivityJournal
{
    public class DailyQuests : JournalMenu, IFastAccess
    {
        public DailyQuests()
        {
            Name = "menu_dailyQuests";
            TitleStrId = "menu.quests_title_daily";
            Tab = JournalTab.Dailies;
            Mockup = "dh6_dailies.png";
        }

        /// <summary>
        /// Section index passed to every QuestBridge lookup in this menu; only section 0 is ever
        /// read here.
        /// </summary>
        private const int DAILY_QUEST_INDEX = 0;

        private QuestBridge _questBridge;
        private PlayerProfileBridge _playerProfileBridge;
        private ShopPromo mc_promo;
        private UserInterface.Components.ScrollableListBase list_quests;
        private QuestItem item_completeAll;
        /// <summary>
        /// Holds the level-up popup this menu opened while it is showing; LevelUpEndHandler clears
        /// it after detaching its handlers.
        /// </summary>
        private LevelUpPopUp mc_levelUpPopUp = null;
        private PlaceholderButton btn_debugClaimAll;

        protected override void Init()
        {
            base.Init();
            // Rows are 1952 wide and 605 high inside a 743-high view, and the mask begins 36 px
            // above the list origin with a height of 728, so rows are clipped to that band.
            var viewRect = new Rectangle(-3, -3, 1952, 743);
            var itemRect = new Rectangle(0, 0, 1952, 605);
            var maskRect = new Rectangle(0, -36, 1952, 728);
            list_quests = new UserInterface.Components.ScrollableListBase(Ixtarex.Engine.UI.Controls.ListStrategies.Scrolling, typeof(QuestItem),
                viewRect, itemRect, 1, 1, 24, 0, false, 0, 0, 0.75f, 20);
            list_quests.Name = "list_quests";
            list_quests.X = 32;
            list_quests.Y = 355;
            list_quests.AddMask(maskRect);
            AddChild(list_quests);

            item_completeAll = new QuestAllItem();
            item_completeAll.Name = "item_completeAll";
            item_completeAll.X = 0;
            item_completeAll.Y = 112;
            AddChild(item_completeAll);

            mc_promo = new ShopPromo();
            mc_promo.Name = "mc_promo";
            mc_promo.X = 1592;
            mc_promo.Y = 144;
            AddChild(mc_promo);

            btn_debugClaimAll = new PlaceholderButton();
            btn_debugClaimAll.Name = "btn_debugClaimAll";
            btn_debugClaimAll.ScaleX = btn_debugClaimAll.ScaleY = 0.8f;
            btn_debugClaimAll.X = 1630;
            btn_debugClaimAll.Y = 150;
            btn_debugClaimAll.Label = "Claim All";
            AddChild(btn_debugClaimAll);

            // Bridges are fetched after the children are built and released in Destroy; the
            // focused listeners and handlers below rely on them being set.
            _questBridge = Root.GetBridge<QuestBridge>();
            _playerProfileBridge = Root.GetBridge<PlayerProfileBridge>();
        }

        protected override void Destroy()
        {
            _questBridge = null;
            _playerProfileBridge = null;
            base.Destroy();
        }

        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();
            // The list raises ItemData when a row needs content, and the handler fills that row
            // from the bridge using e.ItemIndex.
            list_quests.ItemData += QuestItemDataHandler;
            _questBridge.OnQuestEvent += QuestEventHandler;
            btn_debugClaimAll.TouchEnd += DebugClaimAllTouchEndHandler;
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();
            list_quests.ItemData -= QuestItemDataHandler;
            _questBridge.OnQuestEvent -= QuestEventHandler;
            btn_debugClaimAll.TouchEnd -= DebugClaimAllTouchEndHandler;
        }

        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);
            // Each focus re-parses the bridge and checks for a level-up, but RefreshData runs only
            // when IsDataUpToDate is false.
            _questBridge.ParseRawData();
            _questBridge.CheckLevelUp();
            if (!IsDataUpToDate)
            {
                RefreshData();
                IsDataUpToDate = true;
            }
            // The claim-all button follows the profile's cheat setting again on every focus.
            btn_debugClaimAll.Visible = Root.Profile.ShowCheatMenus;
        }


        private void QuestItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            var item = e.DisplayItem as QuestItem;
            item.ItemVO = _questBridge.GetItem(DAILY_QUEST_INDEX, e.ItemIndex);
            // A null ItemVO still gets an icon, looked up with QuestType.Count, and never shows
            // the cheat control. The control appears only for quests that are neither claimed nor
            // completed.
            item.Icon = _questBridge.GetAchievementIcon(item.ItemVO?.Type ?? QuestType.Count);
            item.ShowCheat = Root.Profile.ShowCheatMenus && item.ItemVO != null && !item.ItemVO.IsClaimed && !item.ItemVO.IsCompleted;
            item.RefreshDisplay();
        }

        private void QuestEventHandler(object sender, QuestEventArgs args)
        {
            switch (args.Type)
            {
                case QuestEventType.RefreshData:
                    _questBridge.ParseRawData();
                    RefreshData();
                    break;
                case QuestEventType.ShowPlayerLevelUp:
                    // The popup opens 100 ms later through a tween bound to tweenCancellationToken
                    // instead of inside the event dispatch.
                    Tween.DelayedCall(100, ShowLevelUp, null, tweenCancellationToken);
                    break;
            }
        }

        private void LevelUpEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Closing the popup by its button or the back key resets the freemium bar to Energy
            // only. Both handlers are then removed from that popup instance before the reference
            // is dropped.
            Energies = new System.Collections.Generic.List<string>() { "Energy" };
            RefreshFreemiumBarDisplay();
            if (mc_levelUpPopUp != null)
            {
                mc_levelUpPopUp.CloseButton.TouchEnd -= LevelUpEndHandler;
                mc_levelUpPopUp.BackKeyPressed -= LevelUpEndHandler;
                mc_levelUpPopUp = null;
            }
        }
        
        private void ShowLevelUp(object param = null)
        {
            MenuStack.Push(typeof(LevelUpPopUp));
            // The popup is looked up after Push. If the lookup returns null, nothing is wired and
            // the level-up data stays in the profile bridge.
            mc_levelUpPopUp = MenuStack.GetMenuByType<LevelUpPopUp>();
            if (mc_levelUpPopUp != null)
            {
                mc_levelUpPopUp.CloseButton.TouchEnd += LevelUpEndHandler;
                mc_levelUpPopUp.BackKeyPressed += LevelUpEndHandler;
                mc_levelUpPopUp.LevelUpVO = _playerProfileBridge.PlayerLevelUpData;
                mc_levelUpPopUp.Show();
                mc_levelUpPopUp.PlayAnimation();
                // Clearing the data after handing it to the popup means the same level-up is shown
                // only once.
                _playerProfileBridge.PlayerLevelUpData = null;
            }
        }

        private void RefreshData()
        {
            IsDataUpToDate = true;
            // Only the row count is set here; the rows themselves are filled by
            // QuestItemDataHandler.
            list_quests.ItemCount = _questBridge.GetQuestCount(DAILY_QUEST_INDEX);
            item_completeAll.ItemVO = _questBridge.GetTheCompleteAllItem();
            // The complete-all row uses a fixed champion icon prefixed with "../", while list rows
            // get their icon from GetAchievementIcon.
            item_completeAll.Icon = "../" + menuAchievements.achievement_icon_champion;
            item_completeAll.RefreshDisplay();
            item_completeAll.ShowCheat = Root.Profile.ShowCheatMenus && !item_completeAll.ItemVO.IsClaimed && !item_completeAll.ItemVO.IsCompleted;
            // The promo bundle is fetched from ShopBridge again on every refresh.
            mc_promo.ItemVO = Root.GetBridge<ShopBridge>().GetPromoBundle();
        }


        private void DebugClaimAllTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // The throbber transaction is keyed by the handler's name, and DebugClaimAllCallback
            // ends it with the same key.
            Root.GetControl<Throbber>().TransactionBegin("DebugClaimAllTouchEndHandler");
            _questBridge.DebugClaimAllRequest(AchievementType.Daily);
            // No response is awaited: the view refreshes after a fixed 4000 ms delay.
            Tween.DelayedCall(4000, DebugClaimAllCallback);
        }

        private void DebugClaimAllCallback(object param)
        {
            // If the menu has left the stage during the wait, the callback returns before touching
            // the throbber or the bridge.
            if (Root == null || Stage == null) return;
            Root.GetControl<Throbber>().TransactionEnd("DebugClaimAllTouchEndHandler");
            _questBridge.ParseRawData();
            RefreshData();
            if (Root.GetBridge<PlayerProfileBridge>().PlayerLevelUpData != null)
            {
                // A pending level-up is sent through the bridge event so QuestEventHandler opens
                // the popup by the same path as other level-ups.
                _questBridge.DispatchEvent(this, QuestEventType.ShowPlayerLevelUp);
            }
        }
    }
}
