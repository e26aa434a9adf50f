/*
 * Shows a searchable list of guilds, a detail panel for the selected guild and a join action, all
 * driven by the player's clan component. OnPush stores an optional name to search for and starts
 * the slide-in tweens, and OnFocusIn sends the first search. The search callbacks size the list,
 * and the list's data and select events fill each row and the info panel from the component's
 * stored results. The FromSearch flag is shared by every handler and picks which stored result set
 * is read. Join goes through level and battle-rating checks before the request, and its callback
 * shows the outcome alert.
 */
using System;
using System.Collections.Generic;
using UserInterface;
using UserInterface.Components;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UserInterface.Menus.Guild
{
    public class JoinGuild : MenuBase
    {
        /// <summary>
        /// Stored by OnPush only when the push parameter is a JoinGuildParam; when present,
        /// OnFocusIn searches for its guild name instead of loading the default list.
        /// </summary>
        private JoinGuildParam _param = null;

        /// <summary>
        /// Looked up once in Init by the player's FedId; it may be null, and most handlers return
        /// early in that case.
        /// </summary>
        private Game.GameClanComponent guildComponent = null;

        /// <summary>
        /// Chooses which result set guildComponent reads: true for the set from the last typed
        /// search, false for the non-search set. GuildsItemDataHandler reads it whenever a row is
        /// filled, so it must be set before ItemCount changes.
        /// </summary>
        private bool FromSearch = false;

        private Ixtarex.Engine.UI.Flash.Display.Sprite mc_searchHolder;
        private Ixtarex.Engine.UI.Flash.Display.Sprite mc_searchBg;
        private Ixtarex.Engine.UI.Flash.Display.Sprite mc_searchLabel;
        private TextBase tf_inputLabel;
        private TextBase tf_input;
        private UserInterface.Controls.CommonButtons.SimpleButton btn_search;
        private UserInterface.Controls.CommonButtons.SimpleButton btn_refresh;
        private TextBase tf_emptyList;
        private ScrollableListBase list_guildItems;
        private UserInterface.Menus.Guild.Controls.GuildSearchInfo mc_guildInfo;
        private Ixtarex.Engine.UI.Flash.Display.Sprite mc_inputHitzone;

        public JoinGuild()
        {
            // Name, title string and view id identify this menu to the menu system.
            Name = "menu_guildJoin";
            TitleStrId = "guild.join_guild_title";
            ViewId = "menu_joinGuild";
        }

        protected override void Init()
        {
            base.Init();
            // Every later search and join request goes through this component.
            this.guildComponent = Stage.World.Clan.GetUserComponent<Game.GameClanComponent>(Root.Profile.FedId);

            //Guild items list ↓ - id: list_guildItems
            list_guildItems = new ScrollableListBase(Ixtarex.Engine.UI.Controls.ListStrategies.HORIZONTAL, typeof(UserInterface.Menus.Guild.Controls.SearchGuildItem),
            new Ixtarex.Engine.UI.Flash.Geom.Rectangle(-3.0f, -3.0f, 1955.0f, 878.0f), new Ixtarex.Engine.UI.Flash.Geom.Rectangle(0.0f, 0.0f, 1952.0f, 875.0f), 1.0f, 1, 28.0f, 0.0f, false, 0.1f, 0.1f, 0.75f, 20.0f);
            // The list starts invisible; OnPush fades it in and moves it to x = 150.
            list_guildItems.Name = "list_guildItems";
            list_guildItems.X = 48.0f; list_guildItems.Y = 330.0f;
            // The mask clips rows scrolled outside this rectangle.
            list_guildItems.AddMask(new Ixtarex.Engine.UI.Flash.Geom.Rectangle(-40.0f, -20.0f, 1555.0f, 875.0f));
            list_guildItems.Alpha = 0;
            this.AddChild(list_guildItems);
            //Guild items list ^ 
            //Empty-list message ↓ - id: tf_emptyList
            tf_emptyList = new TextBase(); tf_emptyList.Name = "tf_emptyList";
            // Shown by the search callbacks and the refresh handler only when the list ends up
            // with zero items.
            tf_emptyList.X = 480.0f; tf_emptyList.Y = 670.0f; tf_emptyList.Visible = false;
            tf_emptyList.FontSize = 50; tf_emptyList.FontName = "Roboto"; tf_emptyList.Width = 600.0f;
            tf_emptyList.StringID = "guild.recommended_guild_void";
            this.AddChild(tf_emptyList);
            //Empty-list message ^ 
            //Search clan menu graphics holder ↓ - id: mc_searchHolder
            mc_searchHolder = new Ixtarex.Engine.UI.Flash.Display.Sprite(); mc_searchHolder.Name = "mc_searchHolder";
            // Starts 10 units low and transparent; OnPush tweens it to y = 0 and full alpha over
            // 200.
            mc_searchHolder.Y = 10.0f; mc_searchHolder.Alpha = 0;
            this.AddChild(mc_searchHolder);
            //Search bg rectangle ↓ - id: mc_searchBg
            mc_searchBg = Utilities.Draw.DrawRectangle(0f,0f, 920f,89f, 0xffffff);
            mc_searchBg.Name = "mc_searchBg";
            mc_searchBg.X = 48.0f; mc_searchBg.Y = 176.0f;
            mc_searchHolder.AddChild(mc_searchBg);
            //Search bg rectangle ^ 
            //Search button ↓ - id: btn_search
            btn_search = new UserInterface.Controls.CommonButtons.SimpleButton(UserInterface.Assets.commonButton.btn_large);
            btn_search.Name = "btn_search";
            btn_search.X = 1010.0f; btn_search.Y = 168.0f;
            btn_search.LabelID = "menu.social_btn_search";
            // Disabled until RefreshInputState sees non-blank text in the input field.
            btn_search.MouseEnabled = btn_search.MouseChildren = false;
            mc_searchHolder.AddChild(btn_search);
            //Search button ^ 
            //Refresh button ↓ - id: btn_refresh
            btn_refresh = new UserInterface.Controls.CommonButtons.SimpleButton(UserInterface.Assets.commonButton.btn_square_small, true);
            btn_refresh.Name = "btn_refresh";
            //Refresh icon ↓ - id: mc_refreshIcon
            Components.BitmapBase mc_refreshIcon = new Components.BitmapBase(UserInterface.Assets.menuGuild.guild_icon_refresh);
            mc_refreshIcon.Name = "mc_refreshIcon";
            mc_refreshIcon.Center(0.5f);
            mc_refreshIcon.ScaleX = mc_refreshIcon.ScaleY = 1.3f;
            btn_refresh.Content.AddChild(mc_refreshIcon);
            //Setting Refresh Button position and size
            btn_refresh.X = 1475; btn_refresh.Y = 221; btn_refresh.Width = 108; btn_refresh.Height = 103;
            mc_searchHolder.AddChild(btn_refresh);
            //Search label ↓ - id: mc_searchLabel
            mc_searchLabel = new Ixtarex.Engine.UI.Flash.Display.Sprite(); mc_searchLabel.Name = "mc_searchLabel";
            mc_searchLabel.X = 94.0f; mc_searchLabel.Y = 219.0f;
            // The label is display only; touches pass through to the hitzone over the input area.
            mc_searchLabel.MouseChildren = false; mc_searchLabel.MouseEnabled = false;
            //tf_inputLabel ↓ - id: tf_inputLabel
            tf_inputLabel = new TextBase(); tf_inputLabel.Name = "tf_searchLabel";
            tf_inputLabel.FontName = "Roboto"; tf_inputLabel.FontSize = 30;
            tf_inputLabel.TextColor = 0x5d6c9fu;
            // Placeholder text, hidden by RefreshInputState once the input holds non-blank text.
            tf_inputLabel.X = 30.0f; tf_inputLabel.StringID = "guild.search_for_guild";
            mc_searchLabel.AddChild(tf_inputLabel);
            //tf_inputLabel ^
            //Label icon ↓ - id: mc_icon
            Components.BitmapBase mc_icon = new Components.BitmapBase(UserInterface.Assets.menuGuild.guild_icon_search);
            mc_icon.Name = "mc_icon";
            mc_icon.Center(0.5f); mc_icon.Y += 2;
            mc_searchLabel.AddChild(mc_icon);
            //Label icon ^ 
            mc_searchHolder.AddChild(mc_searchLabel);
            //Input text field ↓ - id: tf_input
            tf_input = new TextBase(); tf_input.Name = "tf_input";
            tf_input.FontName = "Roboto"; tf_input.FontSize = 50; tf_input.TextColor = 0x3a3532u; tf_input.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.LEFT;
            tf_input.X = 144.0f; tf_input.Y = 198.0f; tf_input.Width = 820.0f; tf_input.Height = 39.0f;
            // Input is capped at 12 characters, and the same text is sent as the search term.
            tf_input.MaxChars = 12; tf_input.TextfieldType = Ixtarex.Engine.UI.Flash.Text.TextfieldType.Input;
            mc_searchHolder.AddChild(tf_input);
            //Transparent rectangle over stage ↓ - id: mc_inputHitzone
            mc_inputHitzone = new Ixtarex.Engine.UI.Flash.Display.Sprite(); mc_inputHitzone.Name = "mc_inputHitzone";
            // The hitzone covers the search background's bounds measured in this menu's space; its
            // near-zero alpha hides it while its TouchEnd handler still gives focus to the input
            // field.
            mc_inputHitzone.Graphics.BeginFill(0xff0000);
            mc_inputHitzone.Graphics.DrawRect(mc_searchBg.GetBounds(this));
            mc_inputHitzone.Graphics.EndFill();
            mc_inputHitzone.Alpha = 0.001f;
            mc_searchHolder.AddChild(mc_inputHitzone);
            //Transparent rectangle over stage ^
            //Search menu graphics holder ^ 
            // Info panel ↓ - id: mc_guildInfo
            mc_guildInfo = new UserInterface.Menus.Guild.Controls.GuildSearchInfo();
            mc_guildInfo.Name = "mc_guildInfo";
            mc_guildInfo.X = 1575.0f;
            mc_guildInfo.Y = 340.0f;
            mc_guildInfo.Alpha = 0.0f;
            this.AddChild(mc_guildInfo);
            // Info panel ^
            
            TutorialBridgeRef.RegisterTarget("guild_join_button", mc_guildInfo.JoinButton);
        }

        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();
            // Each subscription here has a matching removal in UnregisterFocusedListeners, so
            // handlers run only while the menu has focus; a new one needs its removal there too.
            mc_guildInfo.JoinButton.TouchEnd += this.JoinGuildEndTouchHandler;

            this.list_guildItems.ItemData += this.GuildsItemDataHandler;
            this.list_guildItems.ItemSelect += this.GuildsItemSelectDataHandler;
            // Select and deselect share one handler, which recomputes IsSelected from
            // SelectedIndex.
            this.list_guildItems.ItemDeselect += this.GuildsItemSelectDataHandler;
            this.list_guildItems.ItemTap += this.GuildsItemTapHandler;

            // A stage-level capture sees every touch begin, so a touch anywhere outside the
            // hitzone takes focus away from the input field.
            Stage.CaptureTouchBegin += this.HitzoneTouchBeginHandler;
            mc_inputHitzone.TouchEnd += this.HitzoneTouchEndHandler;
            tf_input.TextChanged += this.InputTextChangedHandler;
            tf_input.FocusIn += this.InputTextFocusInHandler;
            btn_search.TouchEnd += this.SearchTouchEndHandler;
            btn_refresh.TouchEnd += this.RefreshTouchEndHandler;
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();
            mc_guildInfo.JoinButton.TouchEnd -= this.JoinGuildEndTouchHandler;

            this.list_guildItems.ItemData -= this.GuildsItemDataHandler;
            this.list_guildItems.ItemSelect -= this.GuildsItemSelectDataHandler;
            this.list_guildItems.ItemDeselect -= this.GuildsItemSelectDataHandler;
            this.list_guildItems.ItemTap -= this.GuildsItemTapHandler;

            Stage.CaptureTouchBegin -= this.HitzoneTouchBeginHandler;
            mc_inputHitzone.TouchEnd -= this.HitzoneTouchEndHandler;
            tf_input.TextChanged -= this.InputTextChangedHandler;
            tf_input.FocusIn -= this.InputTextFocusInHandler;
            btn_search.TouchEnd -= this.SearchTouchEndHandler;
            btn_refresh.TouchEnd -= this.RefreshTouchEndHandler;
        }

        protected override void Destroy()
        {
            base.Destroy();
            // Matches the RegisterTarget call in Init.
            TutorialBridgeRef.UnregisterTarget("guild_join_button");
        }

        private void HitzoneTouchBeginHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            // Touches that start on the hitzone keep the input focused; a null event still forces
            // focus out.
            if (touchEvent != null && touchEvent.Target as Ixtarex.Engine.UI.Flash.Display.Sprite == mc_inputHitzone)
            {
                return;
            }
            tf_input.DispatchFocusOut(new Ixtarex.Engine.UI.Flash.Display.FocusEventArgs(true, false));
        }

        private void HitzoneTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            // On the WINRT platform the input gets a synthetic touch end; on others focus is given
            // to it directly.
            if (Ixtarex.Engine.PlatformInfo.CurrentPlatform == Ixtarex.Engine.PlatformInfo.PlatformType.WINRT)
            {
                tf_input.DispatchTouchEnd(new Ixtarex.Engine.UI.Flash.Display.TouchEventArgs(Ixtarex.Engine.UI.Flash.Display.TouchEventArgs.TouchType.End, true, true, 0, false,
                                                                                      new Ixtarex.Engine.Vector2(), new Ixtarex.Engine.Vector2()));
            }
            else
            {
                tf_input.DispatchFocusIn(new Ixtarex.Engine.UI.Flash.Display.FocusEventArgs(true, false));
            }
        }

        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);
            // Notifications are held under the "joinGuild" key while this menu is focused;
            // OnFocusOut resumes them with the same key.
            this.Root.GetBridge<Bridges.NotificationBridge.NotificationBridge>().SuspendNotifications("joinGuild");
            Dictionary<string, object> temp = new Dictionary<string, object>();
            // The search runs only when the data is stale and the component exists. IsDataUpToDate
            // is then set true, so later focus changes reuse the current list.
            if (this.IsDataUpToDate == false && guildComponent != null)
            {
                // The "SearchGuild" transaction opened here is closed by TransactionEnd in
                // whichever search callback runs.
                Root.GetControl<UserInterface.Controls.Throbber.Throbber>().TransactionBegin("SearchGuild", null, true);
                if (_param != null)
                {
                    // The guild name from the push parameter goes both into the visible input
                    // field and into the request under the "input" key, and FromSearch makes
                    // OnGuildSearched read the searched set.
                    var input = temp["input"] = tf_input.PlainText = this._param.GuildNameToSearch;
                    FromSearch = true;
                    guildComponent?.SearchClan(temp, OnGuildSearched);
                }
                else
                {
                    // An empty dictionary sends no search term. FromSearch is set to false here, so
                    // the results are read from the non-search set.
                    FromSearch = false;
                    guildComponent?.SearchClan(temp, OnGuildSearchedAtStart);
                }
                this.IsDataUpToDate = true;
            }
        }

        protected override void OnFocusOut(object sender, EventArgs e)
        {
            base.OnFocusOut(sender, e);
            // Pairs with the SuspendNotifications call in OnFocusIn.
            this.Root.GetBridge<Bridges.NotificationBridge.NotificationBridge>().ResumeNotifications("joinGuild");
        }

        protected override void OnPush(object sender, Ixtarex.Engine.UI.Controls.MenuEventArgs e)
        {
            base.OnPush(sender, e);
            // Any other parameter type leaves _param as it was.
            if (e.Param != null && e.Param is JoinGuildParam)
            {
                this._param = e.Param as JoinGuildParam;
            }
            //Transitions IN
            Utilities.TweenMax.To(this.mc_searchHolder, 200, new {alpha = 1, y = 0, ease = new Ixtarex.Engine.UI.Animation.Tween.EaseDelegate(Ixtarex.Engine.UI.Animation.Easing.Linear.EaseNone)});
            // The list fades in and slides to x = 150 over 200 alongside the search controls.
            Utilities.TweenMax.To(this.list_guildItems, 200, new {alpha = 1, x = 150});
        }

        private void RefreshInputState()
        {
            // Whitespace counts as empty: "   " trims to length 0, which shows the placeholder and
            // disables the search button.
            this.tf_inputLabel.Visible = this.tf_input.PlainText.Trim().Length == 0;
            btn_search.MouseEnabled = btn_search.MouseChildren = !this.tf_inputLabel.Visible;
        }

        /// <summary>
        /// Handles typed searches and parameter-driven searches, since both set FromSearch to true
        /// before the request.
        /// </summary>
        private void OnGuildSearched(Game.ClanOperationRequestResponse obj)
        {
            if (guildComponent == null)
            {
                return;
            }
            Root.GetControl<UserInterface.Controls.Throbber.Throbber>().TransactionEnd("SearchGuild");
            switch (obj.Status)
            {
                case Game.UserInterfaceRequestResponse.RequestStatus.Success:
                    // With FromSearch true this counts the typed-search results.
                    int searchCount = guildComponent.GetSearchedClanCount(FromSearch);
                    if (searchCount > 0)
                    {
                        this.list_guildItems.ItemCount = searchCount;
                        this.list_guildItems.SelectedIndex = 0;
                    }
                    else
                    {
                        // A search with no matches raises an alert and then falls back to the
                        // non-search set. For example, if "abc" finds 0 guilds and the non-search
                        // set holds 8, the list shows those 8 and the empty message stays hidden.
                        Root.GetControl<UserInterface.Controls.GenericAlert.GenericAlert>().Alert("guild.search_guild_void",
                                                                                    "menu.social_addfriend_error_search_empty_title",
                                                                                    "menu.common_btn_ok",
                                                                                    "menu.common_btn_cancel");
                        FromSearch = false;
                        this.list_guildItems.ItemCount = guildComponent.GetSearchedClanCount(FromSearch);
                        this.list_guildItems.SelectedIndex = 0;
                    }
                    // The empty message appears only when the list is still empty after any
                    // fallback.
                    this.tf_emptyList.Visible = this.list_guildItems.ItemCount == 0;
                    break;
                case Game.UserInterfaceRequestResponse.RequestStatus.Timeout:
                    Root.TimeoutAlert(false, null, null, obj.TimeoutHandled);
                    // A timeout shows its alert and then takes the fallback path below.
                    goto default;
                // Any other status also falls back to the non-search set, a timeout after its
                // alert.
                default:
                    // Any other status also falls back to the non-search set, whether or not it
                    // holds results.
                    FromSearch = false;
                    this.list_guildItems.ItemCount = guildComponent.GetSearchedClanCount(FromSearch);
                    this.list_guildItems.SelectedIndex = 0;
                    this.tf_emptyList.Visible = this.list_guildItems.ItemCount == 0;
                    break;
            }

        }

        /// <summary>
        /// Handles the first load when no guild name was supplied; FromSearch is false when this
        /// runs.
        /// </summary>
        private void OnGuildSearchedAtStart(Game.ClanOperationRequestResponse obj)
        {
            if (guildComponent == null || Root == null)
            {
                return;
            }
            Root.GetControl<UserInterface.Controls.Throbber.Throbber>().TransactionEnd("SearchGuild");
            switch (obj.Status)
            {
                case Game.UserInterfaceRequestResponse.RequestStatus.Success:
                    int searchCount = guildComponent.GetSearchedClanCount(FromSearch);
                    if (searchCount > 0)
                    {
                        this.list_guildItems.ItemCount = searchCount;
                        this.list_guildItems.SelectedIndex = 0;
                        // With results, the empty message is hidden and the first row is selected,
                        // which fills the info panel.
                        this.tf_emptyList.Visible = false;
                    }
                    else
                    {
                        // With no results, the list is cleared and the info panel is shown with
                        // null data so it displays its empty state.
                        this.tf_emptyList.Visible = true;
                        FromSearch = false;
                        this.list_guildItems.ItemCount = 0;
                        this.mc_guildInfo.Data = null;
                        this.mc_guildInfo.Alpha = 1;
                        mc_guildInfo.RefreshDisplay();
                    }
                    break;
                case Game.UserInterfaceRequestResponse.RequestStatus.Timeout:
                    // Unlike OnGuildSearched, a timeout here only shows the alert and leaves the
                    // list unchanged.
                    Root.TimeoutAlert(false, null, null, obj.TimeoutHandled);
                    break;
                default:
                    FromSearch = false;
                    this.list_guildItems.ItemCount = guildComponent.GetSearchedClanCount(FromSearch);
                    this.list_guildItems.SelectedIndex = 0;
                    this.tf_emptyList.Visible = this.list_guildItems.ItemCount == 0;
                    break;
            }

        }

        /// <summary>
        /// Runs when the request from JoinGuildEndTouchHandler completes, and closes the
        /// "JoinGuild" transaction that handler opened. A status not handled below does nothing
        /// else.
        /// </summary>
        private void JoinClanCallack(Game.ClanOperationRequestResponse obj)
        {
            if (Root == null)
            {
                return;
            }
            Root.GetControl<UserInterface.Controls.Throbber.Throbber>().TransactionEnd("JoinGuild");
            switch (obj.Status)
            {
                case Game.UserInterfaceRequestResponse.RequestStatus.Success:
                    // After a successful join, dismissing this alert calls
                    // ShowResultScreenCallback, which opens the guild info screen; the profile is
                    // refreshed straight away.
                    Root.GetControl<UserInterface.Controls.GenericAlert.GenericAlert>().Alert("guild.join_guild_confirmation", "guild.join_guild_title", "menu.common_btn_ok", "menu.common_btn_cancel", this.ShowResultScreenCallback);
                    Root.UpdateExtraPlayerProfile();
                    break;
                case Game.UserInterfaceRequestResponse.RequestStatus.Timeout:
                    Root.GetControl<UserInterface.Controls.GenericAlert.GenericAlert>().Alert("guild.join_guild_fail_timeout_body", "guild.recently_kicked_title",
                                                                                "menu.common_btn_ok", "menu.common_btn_cancel");
                    break;
                case Game.UserInterfaceRequestResponse.RequestStatus.Failure:
                    if (obj.ClanOperationResult == Game.GameClanOperationResult.YouWereRecentlyKickedFromTheClan)
                    {
                        // The kick time comes from the selected guild's kicked-members JSON, keyed
                        // by the player's FedId; a missing entry gives DateTime.MinValue.
                        Newtonsoft.Json.Linq.JObject bannedTimestampOfPlayers = Game.ClanExtensions.GetClanKickedMembers(mc_guildInfo.Data);
                        DateTime timestamp = bannedTimestampOfPlayers[(string)Root.Profile.FedId] != null ? bannedTimestampOfPlayers[(string)Root.Profile.FedId].Value<DateTime>() : DateTime.MinValue;
                        // The remaining wait is kick time plus KickHours minus server time. For
                        // example, kicked at 10:00 with KickHours 24 and server time 08:00 the
                        // next day leaves 2 hours.
                        TimeSpan restrictPeriod = timestamp.AddHours(guildComponent.GetClanSpecs().KickHours) - Root.Profile.GetServerTime();
                        // The alert text is two localized strings joined by a line break, followed
                        // by the remaining time formatted from milliseconds.
                        string alertDescription = UserInterface.Managers.LocalizationManager.FromStringID("guild.recently_kicked_body") + "<br>" + UserInterface.Managers.LocalizationManager.FromStringID("menu.ultimateblitz_reset_label") + " " + Utilities.TextUtilities.FormatTime(restrictPeriod.TotalMilliseconds);
                        Root.GetControl<UserInterface.Controls.GenericAlert.GenericAlert>().Alert(alertDescription, "guild.recently_kicked_title", "menu.common_btn_ok", "menu.common_btn_cancel");
                    }
                    else if (obj.ClanOperationResult == Game.GameClanOperationResult.MaximumNumberOfMembersAttained)
                    {
                        Root.GetControl<UserInterface.Controls.GenericAlert.GenericAlert>().Alert("guild.join_guild_fail_full_body", "guild.recently_kicked_title", "menu.common_btn_ok", "menu.common_btn_cancel");
                    }
                    else if (obj.ClanOperationResult == Game.GameClanOperationResult.JoinInCooldown)
                    {
                        // For a join cooldown the wait is read from the profile's
                        // NextAvailableClanJoin rather than from guild data.
                        TimeSpan restrictPeriod = Root.Profile.NextAvailableClanJoin - Root.Profile.GetServerTime();
                        string alertDescription = UserInterface.Managers.LocalizationManager.FromStringID("guild.recently_kicked_body") + "<br>" + UserInterface.Managers.LocalizationManager.FromStringID("menu.ultimateblitz_reset_label") + " " + Utilities.TextUtilities.FormatTime(restrictPeriod.TotalMilliseconds);
                        Root.GetControl<UserInterface.Controls.GenericAlert.GenericAlert>().Alert(alertDescription, "guild.recently_kicked_title", "menu.common_btn_ok", "menu.common_btn_cancel");
                    }
                    else if (obj.ClanOperationResult == Game.GameClanOperationResult.WaitingRequestApproval)
                    {
                        // The request was recorded and now waits for approval, so this case gives
                        // a confirmation rather than an error.
                        Root.GetControl<UserInterface.Controls.GenericAlert.GenericAlert>().Alert("guild.join_guild_apply_confirm", "guild.join_guild_title", "menu.common_btn_ok", "menu.common_btn_cancel");
                    }
                    else
                    {
                        Root.GetControl<UserInterface.Controls.GenericAlert.GenericAlert>().Alert("guild.join_guild_error", "guild.recently_kicked_title", "menu.common_btn_ok", "menu.common_btn_cancel");
                    }
                    break;
            }
        }

        /// <summary>
        /// Pops every menu above the root menu class and then pushes GuildInfo.
        /// JoinGuildEndTouchHandler also calls it directly with null arguments when the player
        /// already has a clan.
        /// </summary>
        private void ShowResultScreenCallback(object sender, UserInterface.Controls.GenericAlert.PopUpAnswer args)
        {
            if (this.Root == null)
            {
                return;
            }
            Ixtarex.Engine.UI.Controls.MenuStack ms = this.MenuStack;
            if (ms != null)
            {
                ms.PopAllAbove(Root.RootClass);
            }
            if (ms == null)
            {
                return;
            }
            ms.Push(typeof(GuildInfo), null);
        }

        private void JoinGuildEndTouchHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            // Joining needs both the component and a guild shown in the info panel.
            if (guildComponent == null || mc_guildInfo.Data == null)
            {
                return;
            }
            // A player who already has a clan is taken straight to the guild info screen, and no
            // join request is sent.
            if (guildComponent.HasClan == true)
            {
                this.ShowResultScreenCallback(null, null);
                return;
            }
           
            object min_br;
            int min_BR = 0;
            // A missing or empty "_min_battle_rating" property leaves the requirement at 0, so any
            // rating passes.
            mc_guildInfo.Data.CustomProperties.TryGetValue("_min_battle_rating", out min_br);
            if (min_br != null && min_br.ToString() != "")
            {
                min_BR = Convert.ToInt32(min_br);
            }
            object min_lvl;
            int min_LVL = 0;
            // The "_min_level" property is read the same way, defaulting to 0.
            mc_guildInfo.Data.CustomProperties.TryGetValue("_min_level", out min_lvl);
            if (min_lvl != null && min_lvl.ToString() != "")
            {
                min_LVL = Convert.ToInt32(min_lvl);
            }
            // Failing either requirement blocks the request. For example, a minimum rating of 500
            // with a player rating of 480 shows the alert, even when the level is high enough.
            if ((Root.Profile.GetPlayerProfileBattleRating() < min_BR) || (Root.Profile.GetPlayerLevel() < min_LVL)) 
            {
                Root?.GetControl<UserInterface.Controls.GenericAlert.GenericAlert>().Alert("guild.not_meet_requirement_body", "guild.not_meet_requirement_title", "menu.common_btn_ok", "menu.common_btn_cancel");
                return;
            }
            
            // The throbber is tied to the join button until JoinClanCallack ends the transaction.
            Root.GetControl<UserInterface.Controls.Throbber.Throbber>().TransactionBegin("JoinGuild", mc_guildInfo.JoinButton, true);
            guildComponent.JoinClan(mc_guildInfo.Data.Id, this.JoinClanCallack);
            
        }

        /// <summary>
        /// Fills a row when the list needs it, reading the guild at that index from the result set
        /// chosen by FromSearch.
        /// </summary>
        private void GuildsItemDataHandler(object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
        {
            if (guildComponent == null)
                return;
            Controls.SearchGuildItem guildItem = e.DisplayItem as Controls.SearchGuildItem;
            guildItem.Data = guildComponent.GetSearchedClanAtIndex(e.ItemIndex, FromSearch);
            // Selection state is taken from the list's SelectedIndex, so reused rows show the
            // right highlight.
            guildItem.IsSelected = this.list_guildItems.SelectedIndex == e.ItemIndex;
            guildItem.RefreshDisplay();
        }

        private void GuildsItemSelectDataHandler(object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
        {
            // Rows that are not SearchGuildItem are ignored.
            Controls.SearchGuildItem guildItem = e.DisplayItem as Controls.SearchGuildItem;
            if (guildItem == null)
                return;
            guildItem.IsSelected = this.list_guildItems.SelectedIndex == e.ItemIndex;
            // The info panel takes the row's guild data, is reset to transparent at y = 340, and
            // then tweens to full alpha at y = 330 over 300.
            mc_guildInfo.Data = guildItem.Data;
            mc_guildInfo.RefreshDisplay();
            mc_guildInfo.Alpha = 0.0f;
            mc_guildInfo.Y = 340.0f;
            Utilities.TweenMax.To(mc_guildInfo, 300, new { alpha = 1, y = 330, ease = new Ixtarex.Engine.UI.Animation.Tween.EaseDelegate(Ixtarex.Engine.UI.Animation.Easing.Linear.EaseNone) });
        }

        private void GuildsItemTapHandler(object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
        {
            Controls.SearchGuildItem guildItem = e.DisplayItem as Controls.SearchGuildItem;
            // The tab sound plays only when the tapped row is not already selected.
            if (guildItem != null && (guildItem.IsSelected == false))
            {
                this.Root?.GetBridge<Bridges.Sound.SoundBridge>()?.PlaySFX("sfx_ui_tabs");
            }
        }

        private void InputTextFocusInHandler(object sender, Ixtarex.Engine.UI.Flash.Display.FocusEventArgs e)
        {
            // Only plays a sound; the placeholder and button state are updated through
            // TextChanged.
            this.Root.GetBridge<Bridges.Sound.SoundBridge>().PlaySFX("sfx_ui_generic_frame");
        }

        private void InputTextFocusOutHandler(object sender, Ixtarex.Engine.UI.Flash.Display.FocusEventArgs e)
        {
            // Updates the placeholder and search button state from the current text.
            RefreshInputState();
        }

        private void InputTextChangedHandler(object sender, EventArgs args)
        {
            // Runs on every edit, so the placeholder and search button follow the text as it is
            // typed.
            this.RefreshInputState();
        }

        private void SearchTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            if (guildComponent == null || Root == null)
            {
                return;
            }
            // The throbber is tied to the search button until OnGuildSearched ends the
            // "SearchGuild" transaction.
            Root.GetControl<UserInterface.Controls.Throbber.Throbber>().TransactionBegin("SearchGuild", btn_search, true);
            // Set before the request so OnGuildSearched counts the typed-search results.
            FromSearch = true;
            Dictionary<string, object> temp = new Dictionary<string, object>();
            // The trimmed input text is sent under the "input" key.
            var input = temp["input"] = tf_input.PlainText.Trim();
            guildComponent.SearchClan(temp, OnGuildSearched);
        }

        /// <summary>
        /// Sends no request; it shows again the non-search set already held by the component and
        /// clears the input field.
        /// </summary>
        private void RefreshTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            if (guildComponent == null)
            {
                return;
            }
            // Must be false before ItemCount is set, so the rows read the non-search set.
            FromSearch = false;
            this.list_guildItems.ItemCount = guildComponent.GetSearchedClanCount(FromSearch);
            this.list_guildItems.SelectedIndex = 0;
            this.tf_emptyList.Visible = this.list_guildItems.ItemCount == 0;
            tf_input.PlainText = " ";
            tf_input.Text = "";
        }
        }
    }
