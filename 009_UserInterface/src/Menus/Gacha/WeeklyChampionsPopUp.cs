/*
 * Shows a popup listing a gacha entry's weekly champion pools, one panel per week. Init builds the
 * layout: a background, a title, a scroll pane holding the description and a locked fixed-size
 * list of WeeklyChampionsPanel items, a shadow strip and a close button, then centres it all.
 * OnPush stores the GachaVO passed in the push parameter. The first OnFocusIn while data is stale
 * calls RefreshData, which sets the list's item count from that VO. The ItemData handler then
 * fills each panel by index: index 0 gets a countdown synced to the matching time-limited event,
 * index 1 is labelled next week, and later indices get a numbered week title.
 */
namespace UserInterface.Menus.Gacha
{
    using System;
    using UserInterface.Bridges.Gacha.VO;
    using UserInterface.Components;
    using UserInterface.Config;
    using UserInterface.Controls.CommonButtons;
    using UserInterface.Managers;
    using UserInterface.Utilities;
    using Ixtarex.Aspects;
    using Ixtarex.Engine.UI.Controls;
    using Ixtarex.Engine.UI.Flash.Display;
    using Ixtarex.Engine.UI.Flash.Events;
    using Ixtarex.Engine.UI.Flash.Geom;

    public class WeeklyChampionsPopUp : PopUpMenu
    {
        /// <summary>
        /// Set only in OnPush from a WeeklyChampionsPopUpParam; RefreshData and the item handler
        /// read WeeklyChampions from it, so the popup must be pushed with that param before its
        /// first focus.
        /// </summary>
        private GachaVO _gachaVO;
        private NineSliceBase mc_background;
        private AssetBase mc_shadow;
        private ScrollPaneBase mc_scrollPane;
        private ScrollableListBase list_weeklyChampions;

        private TextBase tf_title;
        private TextBase tf_desc;
        private CloseButton btn_close;

        public WeeklyChampionsPopUp()
        {
            Name = "menu_weeklyChampions";
        }

        protected override void Init()
        {
            base.Init();

            // Its size (1330 by 890) drives the title and description widths and the centring at
            // the end of Init.
            mc_background= new NineSliceBase(Assets.menuPopup.popup_strechable, 1330, 890, 2);
            mc_background.Name = "mc_background";
            mc_content.AddChild(mc_background);

            tf_title = new TextBase();
            tf_title.Name = "tf_title";
            tf_title.FontName = "BebasNeue";
            tf_title.FontSize = 80;
            tf_title.Filters = Config.TextColors.DeepPurpleShadowLarge;
            tf_title.MouseEnabled = false;
            tf_title.Y = 80;
            tf_title.Width = mc_background.Width;
            tf_title.StringID = "menu.summon_popup_mysterious_pool_title";
            mc_content.AddChild(tf_title);

            tf_desc = new TextBase();
            tf_desc.Name = "tf_desc";
            tf_desc.FontName = "Roboto";
            tf_desc.FontSize = 30;
            tf_desc.TextColor = 0x9698f4;
            // Width is 1330 - 100 = 1230, shifted 20 left; it is added to the scroll pane's
            // content rather than to mc_content, so it scrolls with the list.
            tf_desc.X = -20;
            tf_desc.Y = 50;
            tf_desc.Width = mc_background.Width - 100;
            tf_desc.StringID = "menu.summon_popup_mysterious_pool_desc";

            Rectangle listBounds = new Rectangle(0, 0, 1200, 1500);
            list_weeklyChampions = new ScrollableListBase(ListStrategies.VERTICAL_FIXED_SB, typeof(WeeklyChampionsPanel), listBounds, listBounds, 1, 1, 10, 20, false, 0.1f, 0.1f, 0.75f, 20f);
            list_weeklyChampions.Name = "list_weeklyChampions";
            list_weeklyChampions.PreventsTouchEndPropagation = false;
            // The list itself neither scrolls nor moves; the surrounding mc_scrollPane does all
            // the scrolling of the description and list together.
            list_weeklyChampions.IsScrollable = false;
            list_weeklyChampions.IsLocked = true;

            // Places the list below the description, which sits at Y 50 in the same scroll
            // content.
            list_weeklyChampions.Y = 130;

            mc_scrollPane = new ScrollPaneBase();
            mc_scrollPane.Name = "mc_scrollPane";
            mc_scrollPane.ThrowMultiplier = 0;
            mc_scrollPane.ScrollHorizontally = false;
            mc_scrollPane.X = 70;
            mc_scrollPane.Y = 156;
            mc_scrollPane.PreventEventPropagation = false;
            // The pane's existing mask child is resized to a 1200 by 722 viewport and nudged up
            // 10, matching the 1200-wide list bounds.
            DisplayObject scrollMask = mc_scrollPane.GetChildByName("mc_mask") as Sprite;
            scrollMask.Y -= 10;
            scrollMask.Width = 1200;
            scrollMask.Height = 722;

            // The bounds child gets the same 1200 by 722 size; alpha 0 keeps it invisible while
            // Visible stays true.
            DisplayObject scrollBounds = mc_scrollPane.GetChildByName("mc_bounds") as Sprite;
            scrollBounds.Width = 1200;
            scrollBounds.Y = 0;
            scrollBounds.Height = 722;
            scrollBounds.Alpha = 0;
            scrollBounds.Visible = true;

            mc_content.AddChild(mc_scrollPane);

            mc_scrollPane.Content.AddChild(Draw.DrawRectangleWithOutline(0, 0, 1, 1, 0xffffff, 0, 1.0f, true, null));
            mc_scrollPane.Content.AddChild(tf_desc);
            mc_scrollPane.Content.AddChild(list_weeklyChampions);

            mc_shadow = new AssetBase(Assets.menuPopup.popup_maskGradient);
            mc_shadow.Name = "mc_shadow";
            // Spans 27 to 1303 horizontally and 825 to 869 vertically, just inside the 1330 by 890
            // background's bottom edge.
            mc_shadow.X = 27;
            mc_shadow.Y = 825;
            mc_shadow.Width = 1276;
            mc_shadow.Height = 44;
            mc_shadow.Alpha = 0.75f;
            mc_content.AddChild(mc_shadow);

            btn_close = new CloseButton();
            btn_close.Name = "btn_close";
            btn_close.ScaleX = 1.2f;
            btn_close.ScaleY = 1.2f;
            btn_close.X = 1242f;
            btn_close.Y = 83;
            mc_content.AddChild(btn_close);

            // Centres the popup on the master centre; with a resized width of 1330 the left edge
            // lands 665 left of centre, and likewise 445 above centre for a height of 890.
            mc_content.X = Config.Global.Master.Center.X - mc_background.ResizedWidth * 0.5f;
            mc_content.Y = Config.Global.Master.Center.Y - mc_background.ResizedHeight * 0.5f;
        }

        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();

            // Each subscription here has a matching removal in UnregisterFocusedListeners; keeping
            // the pairs in step avoids handlers firing twice.
            list_weeklyChampions.ItemData += WeeklyChampionsItemDataHandler;
            btn_close.TouchEnd += CloseTouchEndHandler;
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();

            list_weeklyChampions.ItemData -= WeeklyChampionsItemDataHandler;
            btn_close.TouchEnd -= CloseTouchEndHandler;
        }

        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);

            // Any other parameter type leaves _gachaVO as it was.
            if (e.Param != null && e.Param is WeeklyChampionsPopUpParam)
            {
                WeeklyChampionsPopUpParam param = e.Param as WeeklyChampionsPopUpParam;
                _gachaVO = param.GachaVO;
            }
        }

        protected override void OnPop(object sender, EventArgs e)
        {
            base.OnPop(sender, e);
        }

        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);

            // The flag limits refreshing to focus-ins that happen while it is false; later
            // focus-ins skip RefreshData until something clears it.
            if (!IsDataUpToDate)
            {
                RefreshData();
                IsDataUpToDate = true;
            }
        }

        protected override void OnFocusOut(object sender, EventArgs e)
        {
            base.OnFocusOut(sender, e);
        }

        private void RefreshData()
        {
            // The item count equals the number of weekly entries, so every ItemIndex the handler
            // receives indexes WeeklyChampions within range.
            list_weeklyChampions.ItemCount = _gachaVO.WeeklyChampions.Count;
        }

        private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Removes this popup from the menu stack.
            MenuStack.Pop();
        }

        private void WeeklyChampionsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            // The list was built with typeof(WeeklyChampionsPanel), so display items are expected
            // to be that panel type.
            WeeklyChampionsPanel panel = e.DisplayItem as WeeklyChampionsPanel;
            switch (e.ItemIndex)
            {
                case 0:
                {
                    // The bridge is needed only here, to reach the player profile for event lookup
                    // and server time.
                    UserInterface.Bridges.Gacha.GachaBridge bridge = Root.GetBridge<UserInterface.Bridges.Gacha.GachaBridge>();
                    panel.RefreshData(_gachaVO.WeeklyChampions[e.ItemIndex]);

                    panel.AssetTitleTF.StringID = "menu.summon_popup_mysterious_pool_current_week";

                    panel.AssetTimerLabel.StringID = "menu.common_ends_in";
                    panel.AssetTimer.Visible = true;

                    //get current championsRotation event timer to sync the end time with the current timelimited event
                    Game.TimeLimitedChampionGachaEvent timeGachaEvent = bridge.Profile.GetEventById<Game.TimeLimitedChampionGachaEvent>(_gachaVO.Id);
                    if (timeGachaEvent != null)
                    {
                        // For example, an end date 90 seconds after the current server time gives
                        // a countdown starting at 90 seconds.
                        TimeSpan timeRemaining = timeGachaEvent.EndDate - bridge.Profile.GetServerTime();
                        if (timeRemaining.TotalSeconds > 0)
                        {
                            panel.AssetTimer.Timer = Ixtarex.Engine.Time.FromSeconds((float)timeRemaining.TotalSeconds);
                            panel.AssetTimer.ResumeTimer();
                        }
                        else //time event is over
                        {
                            // If the event has already ended, the timer is hidden and stopped, but
                            // the "ends in" label set above is kept.
                            panel.AssetTimer.Visible = false;
                            panel.AssetTimer.StopTimer();
                        }
                    }
                    else //there is no more timeEvent => disable timer label and timer
                    {
                        // Without a matching event, both the label and the timer are cleared so no
                        // countdown is shown.
                        panel.AssetTimerLabel.StringID = "";
                        panel.AssetTimer.Visible = false;
                        panel.AssetTimer.StopTimer();
                    }
                    break;
                }
                case 1:
                {
                    panel.RefreshData(_gachaVO.WeeklyChampions[e.ItemIndex]);
                    panel.AssetTitleTF.StringID = "menu.summon_popup_mysterious_pool_next_week";

                    // The upcoming week has no countdown, so the label, the timer's visibility and
                    // its running state are all reset, because panels may carry earlier state.
                    panel.AssetTimerLabel.StringID = "";
                    panel.AssetTimer.Visible = false;
                    panel.AssetTimer.StopTimer();
                    break;
                }
                default:
                    panel.RefreshData(_gachaVO.WeeklyChampions[e.ItemIndex]);
                    // Weeks after the next one get a title built from the localisation key and the
                    // item index, for example index 2 for the third entry.
                    panel.AssetTitleTF.StringID = LocalizationManager.ParseStringID("menu.summon_popup_mysterious_pool_week_x", e.ItemIndex);
                    panel.AssetTimerLabel.StringID = "";
                    panel.AssetTimer.Visible = false;
                    // Stopping the timer here too keeps a reused panel from carrying a running
                    // countdown from index 0.
                    panel.AssetTimer.StopTimer();
                    break;
            }
        }
    }
}
