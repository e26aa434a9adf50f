/*
 * Runs the achievements page of the activity journal: a scrolling list of quest-bridge achievement
 * entries, a shop promo, a cheat-menu "Claim All" button and a Google Play achievements button
 * placed on the freemium bar. Init builds the controls and fetches the quest and profile bridges,
 * and the event handlers are attached only while the menu has focus. On focus-in the bridge
 * reparses its raw data and checks for a level-up, and the list is refreshed when the data is
 * stale. Quest events trigger a refresh or, after a delay, a level-up popup whose dismissal
 * refreshes the freemium bar.
 */
using Game;
using Game.Data.GlobalData;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Errors;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Util.Formatters;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.Quest;
using UserInterface.Bridges.Shop;
using UserInterface.Components;
using UserInterface.Controls;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.LevelUp;
using UserInterface.Controls.Throbber;
using UserInterface.Menus.ActivityJournal.Controls;
using UserInterface.Menus.Quest.Controls;

namespace UserInterface.Menus.ActivityJournal
{
    #region code-weaving

    /// <summary>
    /// The listed types match the field types declared in Achievements below.
    /// </summary>
    [Ixtarex.Aspects.FastAccess(
        typeof(UserInterface.Bridges.Quest.QuestBridge),
        typeof(UserInterface.Bridges.PlayerProfile.PlayerProfileBridge),
        typeof(UserInterface.Menus.ActivityJournal.Controls.ShopPromo),
        typeof(UserInterface.Components.ScrollableListBase),
        typeof(UserInterface.Controls.LevelUp.LevelUpPopUp),
        typeof(UserInterface.Controls.CommonButtons.PlaceholderButton),
        typeof(UserInterface.Controls.CommonButtons.IconButton)
    )]
    public static class Achievements_Accessors {}

    #endregion
	
	public class Achievements : JournalMenu
	{
        #region properties
        
        /// <summary>
        /// Category selector passed to both GetQuestCount and GetItem, so the list's item count and
        /// its rows come from the same group.
        /// </summary>
        private const int ACHIEVEMENT_INDEX = 1;

        private QuestBridge _questBridge;
        private PlayerProfileBridge _playerProfileBridge;

        private ShopPromo mc_promo;
        private ScrollableListBase list_quests;
        private LevelUpPopUp mc_levelUpPopUp;
        private PlaceholderButton btn_debugClaimAll;
        private IconButton btn_googleAchievement;

        #endregion
        
        #region initialization
        
		public Achievements() 
			: base()
		{
            Name = "menu_achievements";
			TitleStrId = "menu.quests_title_achievement";
			Tab = JournalTab.Achievements;
            Mockup = "dh6_achievements.png";
		}

		protected override void Init()
		{
			base.Init();

            Rectangle listBounds = new Rectangle(-3, -3, 1952, 878);
            Rectangle listMask = new Rectangle(0, 0, 1952, 740);
            // Starts 30 above the list and spans 740 + 30 + 164 = 934, so it covers y from -30 to
            // 904, wider than the 740-high listMask.
            Rectangle fullMask = new Rectangle(0, -30, 1952, 740 + 30 + 164);

            // Rows are QuestItem instances filled on demand by QuestItemDataHandler; how many
            // exist is set through ItemCount in RefreshData.
            this.list_quests = new ScrollableListBase(ListStrategies.NORMAL, typeof(QuestItem), listBounds, listMask, 1.0f, 1, 24.0f, 0.0f);
            this.list_quests.Name = "list_quests";
			this.list_quests.X = 32;
			this.list_quests.Y = 144;
            this.list_quests.AddMask(fullMask);
            this.AddChild(this.list_quests);

            // Not added to this menu; OnFocusIn attaches it to the freemium bar, and its
            // background alpha of 0 leaves only the icon visible.
            btn_googleAchievement = new IconButton("commonButton/btn_square_small.png", "commonIcons/icon_google_achievement.png", false);
            btn_googleAchievement.X = 500;
            btn_googleAchievement.Y = 000;
            btn_googleAchievement.AssetBackground.Alpha = 0;
            btn_googleAchievement.Name = "btn_google_achievement";
            btn_googleAchievement.Visible = false;

            this.mc_promo = new ShopPromo();
            this.mc_promo.Name = "mc_promo";
            this.mc_promo.X = 1592;
            this.mc_promo.Y = 144;
			this.AddChild(this.mc_promo);

            // Starts hidden; OnFocusIn shows it when the profile's cheat menus are enabled.
            this.btn_debugClaimAll = new PlaceholderButton();
            this.btn_debugClaimAll.Name = "btn_debugClaimAll";
            this.btn_debugClaimAll.ScaleX = this.btn_debugClaimAll.ScaleY = 0.8f;
            this.btn_debugClaimAll.X = 1630;
            this.btn_debugClaimAll.Y = 150;
            this.btn_debugClaimAll.Label = "Claim All";
            this.btn_debugClaimAll.Visible = false;
            this.AddChild(this.btn_debugClaimAll);

			// The bridges are needed by the handlers and by OnFocusIn, so Init must run before
			// either.
			this._questBridge = Root.GetBridge<QuestBridge>();
            this._playerProfileBridge = Root.GetBridge<PlayerProfileBridge>();
		}

		protected override void Destroy()
		{
			base.Destroy();
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			this.list_quests.ItemData += this.QuestItemDataHandler;
            this._questBridge.OnQuestEvent += new QuestBridge.QuestEventHandler(this.QuestEventHandler);
            this.btn_debugClaimAll.TouchEnd += this.DebugClaimAllTouchEndHandler;
            btn_googleAchievement.TouchEnd += this.ShowAchievement;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			this.list_quests.ItemData -= this.QuestItemDataHandler;
            // A new delegate over the same target and method compares equal, so this removes the
            // handler added in RegisterFocusedListeners.
            this._questBridge.OnQuestEvent -= new QuestBridge.QuestEventHandler(this.QuestEventHandler);
            this.btn_debugClaimAll.TouchEnd -= this.DebugClaimAllTouchEndHandler;
            btn_googleAchievement.TouchEnd -= this.ShowAchievement;
        }

        void ShowAchievement(object sender, TouchEventArgs touchEvent)
        {
            Ixtarex.Engine.SocialComponent socialComp = this.Stage.World.Social.GetUserComponent<SocialComponent>();
            socialComp.ShowAchievement(Sns.GOOGLE_PLAY);
        }

		protected override void OnFocusIn(object sender, System.EventArgs e)
		{
			base.OnFocusIn(sender, e);

            // Reparse before the stale check so any refresh below and later list rows read current
            // bridge data.
            this._questBridge.ParseRawData();
            this._questBridge.CheckLevelUp();

			// The flag keeps the list count and promo from being rebuilt on every focus once they
			// are current.
			if (!this.IsDataUpToDate)
			{
				this.RefreshData();
                this.IsDataUpToDate = true;
			}

            this.btn_debugClaimAll.Visible = Root.Profile.ShowCheatMenus;

            UserInterface.Controls.FreemiumBar.FreemiumBar freemiumBar = Root.GetControl<UserInterface.Controls.FreemiumBar.FreemiumBar>();
            // With no freemium bar or when this menu hides it, the button stays detached and keeps
            // its last visibility.
            if (freemiumBar != null && this.ShowFreemiumBar)
            {
                Ixtarex.Engine.SocialComponent socialComp = this.Stage.World.Social.GetUserComponent<SocialComponent>();
                // Shown on Android when the user is logged in to Google Play.
                this.btn_googleAchievement.Visible = PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.ANDROID && socialComp.IsLoggedIn(Sns.GOOGLE_PLAY);
                freemiumBar.AddChild(this.btn_googleAchievement);
            }
		}

        protected override void OnFocusOut(object sender, System.EventArgs e)
        {
            base.OnFocusOut(sender, e);
            // The button sits on the freemium bar rather than in this menu, so it has to be hidden
            // when the menu loses focus.
            this.btn_googleAchievement.Visible = false;
        }
		
		/// <summary>
		/// The list reuses display items, so every field is reassigned for the requested index
		/// before RefreshDisplay.
		/// </summary>
		private void QuestItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			QuestItem questItem = e.DisplayItem as QuestItem;

            questItem.ItemVO = this._questBridge.GetItem(ACHIEVEMENT_INDEX, e.ItemIndex);
            questItem.Icon = this._questBridge.GetAchievementIcon(questItem.ItemVO.Type);
            // The cheat control appears for an item only when cheats are on and the item is
            // neither claimed nor completed.
            questItem.ShowCheat = Root.Profile.ShowCheatMenus && questItem.ItemVO != null && !questItem.ItemVO.IsClaimed && !questItem.ItemVO.IsCompleted;

            questItem.RefreshDisplay();
        }

        #endregion

        #region eventHandling

        private void QuestEventHandler(object sender, QuestEventArgs args)
        {
            // Other event types are ignored.
            switch (args.Type)
            {
                case UserInterface.Bridges.Quest.QuestEventType.RefreshData:
                    this._questBridge.ParseRawData();
                    this.RefreshData();
                    break;
                case QuestEventType.ShowPlayerLevelUp:
                    // The delayed call uses the menu's cancellation token, so a pending popup can
                    // be cancelled with the menu's tweens.
                    Ixtarex.Engine.UI.Animation.Tween.DelayedCall(100f, new Ixtarex.Engine.UI.Animation.Tween.DelayedDelegate(this.ShowLevelUp), null, this.tweenCancellationToken);
                    break;
            }
        }

        private void LevelUpEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Resets the freemium bar to a single "Energy" entry before redrawing it.
            Energies = new System.Collections.Generic.List<string> { "Energy", };
            this.RefreshFreemiumBarDisplay();
            // Detaching both handlers and dropping the reference means a later close or back key
            // on that popup no longer reaches this handler.
            if (this.mc_levelUpPopUp != null)
            {
                this.mc_levelUpPopUp.CloseButton.TouchEnd -= this.LevelUpEndHandler;
                this.mc_levelUpPopUp.BackKeyPressed -= this.LevelUpEndHandler;
                this.mc_levelUpPopUp = null;
            }
        }
        #endregion

        private void ShowLevelUp(object param = null)
        {
            // The popup is created by the menu stack, so it is fetched back by type; if none is
            // found nothing is shown and the level-up data is kept.
            this.MenuStack.Push(typeof(LevelUpPopUp));
            this.mc_levelUpPopUp = this.MenuStack.GetMenuByType<LevelUpPopUp>();
            if (this.mc_levelUpPopUp != null)
            {
                this.mc_levelUpPopUp.CloseButton.TouchEnd += this.LevelUpEndHandler;
                this.mc_levelUpPopUp.BackKeyPressed += this.LevelUpEndHandler;
                this.mc_levelUpPopUp.LevelUpVO = this._playerProfileBridge.PlayerLevelUpData;
                this.mc_levelUpPopUp.Show();
                this.mc_levelUpPopUp.PlayAnimation();
                // Clearing the data after handing it to the popup stops DebugClaimAllCallback's
                // check from showing the same level-up again.
                this._playerProfileBridge.PlayerLevelUpData = null;
            }
        }

        #region functionality
        private void RefreshData()
        {
            this.list_quests.ItemCount = this._questBridge.GetQuestCount(ACHIEVEMENT_INDEX);
            // The promo bundle is reloaded on every refresh, alongside the list count.
            this.mc_promo.ItemVO = Root.GetBridge<ShopBridge>().GetPromoBundle();
        }

        private void DebugClaimAllTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // The transaction name must match the one passed to TransactionEnd in
            // DebugClaimAllCallback.
            Root.GetControl<Throbber>().TransactionBegin("DebugClaimAllTouchEndHandler", null, true);
            this._questBridge.DebugClaimAllRequest(AchievementType.Achievement);
            // Waits a fixed 4000 instead of waiting on the request, and passes no cancellation
            // token, so the callback can fire after the menu is gone.
            Ixtarex.Engine.UI.Animation.Tween.DelayedCall(4000, DebugClaimAllCallback);
        }

        private void DebugClaimAllCallback(object param)
        {
            // if closed
            if (Root == null || Stage == null) return;

            Root.GetControl<Throbber>().TransactionEnd("DebugClaimAllTouchEndHandler");
            this._questBridge.ParseRawData();
            this.RefreshData();
            // A level-up earned by the claims is routed through the quest event, which schedules
            // ShowLevelUp via QuestEventHandler.
            if (Root.GetBridge<PlayerProfileBridge>().PlayerLevelUpData != null)
            {
                this._questBridge.DispatchEvent(this, QuestEventType.ShowPlayerLevelUp);
            }
        }
        #endregion
	}
}
