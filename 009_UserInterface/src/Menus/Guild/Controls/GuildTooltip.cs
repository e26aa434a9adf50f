/*
 * Shows a pop-up action menu for one guild member, with buttons to view their profile, send a
 * friend request, promote, demote or kick them. Show checks that the clan, the local member and
 * the stage are all available, keeps only the buttons allowed for the target, stacks them from the
 * top and fades the panel in. An outside touch, the optional timer or Destroy all close it through
 * StageTouchBeginHandler. Each member action goes from a button touch to a yes/no alert, then a
 * confirm handler, a GuildComponent request and a callback that ends the throbber, shows the
 * result and raises GuildRefresh. IFastAccess reads and writes the same members by integer token.
 */
using System;
using System.Collections.Generic;

using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;

using Game;

using UserInterface.Assets;
using UserInterface.Bridges.Sound;
using UserInterface.Bridges.Social;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Utilities;
using UserInterface.Bridges.PlayerProfile;

using Ixtarex.Aspects;

namespace UserInterface.Menus.Guild.Controls
{
    internal class GuildTooltip : ContainerBase, IFastAccess
    {
        /// <summary>
        /// Raised only after a successful friend request, promotion, demotion or kick, so the owner
        /// can reload guild data.
        /// </summary>
        public delegate void GuildRefreshDelegate(object sender, EventArgs args);
        public event GuildRefreshDelegate GuildRefresh;
        // Raised once the tooltip is hidden (GuildInfo clears its member selection on it).
        public event EventHandler HideHandler;

        /// <summary>
        /// Backing store for PlayerData. Token 1 writes it directly and skips the name extraction
        /// that the PlayerData setter does.
        /// </summary>
        private Dictionary<string, Object> _playerData = null;
        /// <summary>
        /// Holds the auto-close delayed call, created only when AutoDispose is true.
        /// StageTouchBeginHandler kills it and clears it so it cannot fire after the tooltip has
        /// already closed.
        /// </summary>
        private Tween tween_delayCall = null;
        /// <summary>
        /// Replaced inside Show when AutoSize is true; otherwise the fixed-size panel built in the
        /// constructor stays.
        /// </summary>
        private NineSliceBase mc_background = null;
        private SimpleButton btn_viewProfile = null;
        private SimpleButton btn_addFriend = null;
        private SimpleButton btn_promote = null;
        private SimpleButton btn_demote = null;
        private SimpleButton btn_kick = null;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        /// <summary>
        /// When true, Show rebuilds the background so its height matches the buttons actually
        /// shown.
        /// </summary>
        public bool AutoSize { get; internal set; }
        /// <summary>
        /// Set by the constructor, or through fast-access token 11.
        /// </summary>
        public bool AutoDispose { get; private set; }
        public string PlayerName { get; set; }
        /// <summary>
        /// Compared with the local player's id to hide self-only actions, searched for in
        /// Clan.Members before each guild action, and passed to the social and profile bridges.
        /// </summary>
        public string PlayerFedid { get; set; }
        /// <summary>
        /// The target member's rank. It feeds CanPromote, CanDemote and CanKick, and it picks the
        /// prompt text for promotion.
        /// </summary>
        public ClanHierarchy Rank { get; set; }

        /// <summary>
        /// The setter stores the dictionary. PlayerName changes only when the "name" entry is a
        /// non-empty string; a missing key, a non-string value or a null dictionary leaves the
        /// previous PlayerName in place.
        /// </summary>
        public Dictionary<string, Object> PlayerData
        {
            get { return _playerData; }
            set
            {
                _playerData = value;

                if (_playerData != null)
                {
                    Object nameValue;

                    // TryGetValue leaves nameValue null when the key is absent, and the "as" cast
                    // gives null for a non-string value, so both cases fall through the
                    // IsNullOrEmpty check.
                    _playerData.TryGetValue("name", out nameValue);

                    String name = nameValue as String;

                    if (!string.IsNullOrEmpty(name))
                    {
                        // Replace changes every occurrence of the substring, for example
                        // "aLatinTitleb" becomes "aLatinRegularb".
                        PlayerName = name.Replace("LatinTitle", "LatinRegular");
                    }
                }
            }
        }

        /// <summary>
        /// These button setters only swap the field. They do not add the new button as a child or
        /// remove the old one. Show and Hide attach and detach handlers on whatever the fields hold
        /// at that moment.
        /// </summary>
        public SimpleButton ViewProfileButton
        {
            get { return btn_viewProfile; }
            set { btn_viewProfile = value; }
        }

        public SimpleButton AddFriendButton
        {
            get { return btn_addFriend; }
            set { btn_addFriend = value; }
        }

        public SimpleButton PromoteButton
        {
            get { return btn_promote; }
            set { btn_promote = value; }
        }

        public SimpleButton DemoteButton
        {
            get { return btn_demote; }
            set { btn_demote = value; }
        }

        public SimpleButton KickButton
        {
            get { return btn_kick; }
            set { btn_kick = value; }
        }

        public GameClanComponent GuildComponent { get; set; }

        /// <summary>
        /// Builds the background and all five buttons, each scaled to 0.85 at x = 80. No vertical
        /// position is set here; Show gives each visible button its Y.
        /// </summary>
        public GuildTooltip(bool autoDispose = false)
        {
            AutoDispose = autoDispose;

            // This fixed-size background is the one used when AutoSize is false.
            mc_background = new NineSliceBase(menuGuild.guild_contextualMenu, 475, 500, 2);
            Name = "mc_background";
            AddChild(mc_background);

            btn_viewProfile = new SimpleButton(commonButton.btn_large);
            btn_viewProfile.Name = "btn_viewProfile";
            btn_viewProfile.ScaleX = btn_viewProfile.ScaleY = 0.85f;
            btn_viewProfile.X = 80;
            btn_viewProfile.LabelID = "guild.view_profile_button";
            AddChild(btn_viewProfile);


            btn_addFriend = new SimpleButton(commonButton.btn_large);
            btn_addFriend.Name = "btn_addFriend";
            btn_addFriend.ScaleX = btn_addFriend.ScaleY = 0.85f;
            btn_addFriend.X = 80;
            btn_addFriend.LabelID = "menu.playerprofile_friend_invite";
            AddChild(btn_addFriend);


            btn_promote = new SimpleButton(commonButton.btn_large);
            btn_promote.Name = "btn_promote";
            btn_promote.ScaleX = btn_promote.ScaleY = 0.85f;
            btn_promote.X = 80;
            btn_promote.LabelID = "guild.promote_button";
            AddChild(btn_promote);


            btn_demote = new SimpleButton(commonButton.btn_large);
            btn_demote.Name = "btn_demote";
            btn_demote.ScaleX = btn_demote.ScaleY = 0.85f;

            btn_demote.X = 80;
            btn_demote.LabelID = "guild.demote_button";
            AddChild(btn_demote);


            btn_kick = new SimpleButton(commonButton.btn_large);
            btn_kick.Name = "btn_kick";
            btn_kick.ScaleX = btn_kick.ScaleY = 0.85f;

            btn_kick.X = 80;
            btn_kick.LabelID = "guild.kick_button";
            AddChild(btn_kick);
        }

        public override void Show()
        {
            // Returns before showing anything when there is no clan, no local member record, or no
            // Root or Stage. Every later step depends on these.
            if (GuildComponent == null ||
                !GuildComponent.HasClan ||
                (GuildComponent.Clan.Me == null) ||
                Root == null ||
                Stage == null)
                return;

            base.Show();

            // Each handler is removed before it is added, so calling Show again does not stack
            // duplicate subscriptions. Hide removes them all.
            btn_viewProfile.TouchEnd -= OnViewProfileTouchEndHandler;
            btn_viewProfile.TouchEnd += OnViewProfileTouchEndHandler;
            btn_addFriend.TouchEnd -= OnAddFriendTouchEndHandler;
            btn_addFriend.TouchEnd += OnAddFriendTouchEndHandler;
            btn_promote.TouchEnd -= OnPromoteTouchEndHandler;
            btn_promote.TouchEnd += OnPromoteTouchEndHandler;
            btn_demote.TouchEnd -= OnDemoteTouchEndHandler;
            btn_demote.TouchEnd += OnDemoteTouchEndHandler;
            btn_kick.TouchEnd -= OnKickTouchEndHandler;
            btn_kick.TouchEnd += OnKickTouchEndHandler;

            // Starts fully transparent so the tween below can fade the tooltip in over 250.
            Alpha = 0;

            // Layout cursor. Each visible button is placed at the cursor, which then moves down by
            // 100. Example: for another member who is already a friend and may be promoted and
            // kicked, view profile sits at 80, promote at 180, kick at 280, and the cursor ends at
            // 380.
            int currentButtonY = 80;

            // Hidden when the target is the local player. Add friend below depends on this check
            // as well.
            btn_viewProfile.Visible = ((string)GuildComponent.Clan.Me.FedId != PlayerFedid);

            if (btn_viewProfile.Visible)
            {
                btn_viewProfile.Y = currentButtonY;
                currentButtonY += 100;
            }

            // Needs a target other than self who is not already a friend, and a friend list that
            // is not full.
            btn_addFriend.Visible = btn_viewProfile.Visible &&
                                    !GuildComponent.IsFriend(PlayerFedid) &&
                                    !Root.GetBridge<SocialBridge>().HasMaximumFriends();

            if (btn_addFriend.Visible)
            {
                // When a request has already been sent, the button stays visible and keeps its
                // slot but ignores touches.
                btn_addFriend.MouseEnabled = !Root.GetBridge<SocialBridge>().HasFriendRequestSent(PlayerFedid);
                btn_addFriend.Y = currentButtonY;
                currentButtonY += 100;
            }

            // The clan component decides from the clan and the target's rank whether each rank
            // action is offered.
            btn_promote.Visible = GuildComponent.CanPromote(GuildComponent.Clan, Rank);

            if (btn_promote.Visible)
            {
                btn_promote.Y = currentButtonY;
                currentButtonY += 100;
            }

            btn_demote.Visible = GuildComponent.CanDemote(GuildComponent.Clan, Rank);

            if (btn_demote.Visible)
            {
                btn_demote.Y = currentButtonY;
                currentButtonY += 100;
            }

            btn_kick.Visible = GuildComponent.CanKick(GuildComponent.Clan, Rank);

            if (btn_kick.Visible)
            {
                btn_kick.Y = currentButtonY;
                currentButtonY += 100;
            }

            // If the cursor never moved, no button is visible. The tooltip then closes at once
            // through the normal dismissal path, which also raises HideHandler, instead of staying
            // open as an empty panel.
            if (currentButtonY == 80)
            {
                removeToolTip();
                return;
            }

            if (AutoSize)
            {
                RemoveChild(mc_background);
                // The height leaves 70 below the last button's slot. For the example above, 380 +
                // 70 = 450.
                mc_background = new NineSliceBase(commonMisc.frame_tooltip, 475, currentButtonY + 70, 2);
                mc_background.Name = "mc_background";
                // Inserted at index 0 so the new background sits behind the buttons that were
                // already added.
                AddChildAt(mc_background, 0);
            }

            Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_pop-up_opening");

            TweenLite.To(this, 250, new TweenLiteArgs { alpha = 1 });

            // Listens for stage-wide touch starts to notice touches outside the tooltip. It is
            // removed first so repeated Show calls subscribe only once.
            Stage.CaptureTouchBegin -= StageTouchBeginHandler;
            Stage.CaptureTouchBegin += StageTouchBeginHandler;

            if (AutoDispose)
            {
                // Calls removeToolTip after 4000 using the inherited cancellation token. The
                // handle is kept so an earlier dismissal can kill it.
                tween_delayCall = Tween.DelayedCall(4000, removeToolTip, null, _cancellationToken);
            }
        }

        protected override void Destroy()
        {
            // Runs the dismissal path first so the stage listener, the pending delayed call and
            // the button handlers are released before the base teardown.
            StageTouchBeginHandler();

            GuildComponent = null;

            base.Destroy();

        }

        /// <summary>
        /// Its optional parameter fits the delayed-call callback; the value is ignored.
        /// </summary>
        private void removeToolTip(object param = null)
        {
            StageTouchBeginHandler();
        }

        private void FriendRequestConfirm(object sender, PopUpAnswer args)
        {
            // Acts only on a confirmed answer that carries a parameter. OnAddFriendTouchEndHandler
            // passes PlayerFedid as that parameter.
            if (args == null || args.Action != PopUpAnswer.PopUpAction.Confirm || args.Params == null)
                return;

            // The transaction name must match the TransactionEnd call in FriendRequestCallback.
            // The null-conditional skips the call when the tooltip is no longer attached to a
            // root.
            Root?.GetControl<Throbber>()
              .TransactionBegin("GuildMemberFriendRequest", null, true);

            Root?.GetBridge<SocialBridge>()
                .SendFriendRequest(
                    args.Params as string,
                    FriendRequestCallback, Name);
        }

        private void FriendRequestCallback(GameSocialComponent.SocialRequestResponse obj)
        {
            if (Root == null)
                return;

            Root.GetControl<Throbber>()
                .TransactionEnd("GuildMemberFriendRequest");

            // On timeout, shows the timeout alert and clears the sent-request record for this
            // player.
            if (obj.Status == UserInterfaceRequestResponse.RequestStatus.Timeout)
            {
                Root.TimeoutAlert(false, null, null, obj.TimeoutHandled);

                Root?.GetBridge<SocialBridge>()
                    .RemoveSentFriendRequestId(PlayerFedid);

                return;
            }

            // On error, clears the sent-request record as well. A message appears only for the
            // AlreadyFriend and TooManyFriends substatuses; any other substatus ends without
            // feedback.
            if (obj.Status == UserInterfaceRequestResponse.RequestStatus.ERROR)
            {
                Root?.GetBridge<SocialBridge>()
                .RemoveSentFriendRequestId(PlayerFedid);

                if (obj.SubStatus == FriendRequestStatus.AlreadyFriend)
                {
                    Root.GetControl<GenericAlert>()
                    .Alert("menu.error_friends_request_already_sent",
                        "menu.error_friend_request_title",
                        "menu.common_btn_ok",
                        "menu.common_btn_cancel", null, false, false,
                        null, null, true, true);
                }
                else if (obj.SubStatus == FriendRequestStatus.TooManyFriends)
                {
                    Root.GetControl<GenericAlert>()
                        .Alert("menu.error_friends_too_many_friends",
                            "menu.error_friend_request_title",
                            "menu.common_btn_ok",
                            "menu.common_btn_cancel", null, false, false,
                            null, null, true, true);
                }
            }
            else if (obj.Status == UserInterfaceRequestResponse.RequestStatus.SUCCESS)
            {
                Root.GetControl<GenericAlert>()
                    .Alert("menu.social_friend_request_sent_body",
                        "menu.social_friend_request_sent_title",
                        "menu.common_btn_ok",
                        "menu.common_btn_cancel", null, false, false,
                        null, null, true, true);

                if (GuildRefresh != null)
                    GuildRefresh(this, new EventArgs());
            }
        }

        /// <summary>
        /// Ends the "PromoteMember" transaction begun in PromoteConfirm. Success shows an alert
        /// with PlayerName substituted and raises GuildRefresh, a timeout shows the timeout alert,
        /// and any other status shows nothing.
        /// </summary>
        private void PromoteCallBack(ClanOperationRequestResponse obj)
        {
            if (Root == null)
                return;

            Root.GetControl<Throbber>()
                .TransactionEnd("PromoteMember");

            switch (obj.Status)
            {
                case UserInterfaceRequestResponse.RequestStatus.SUCCESS:
                    Root.GetControl<GenericAlert>()
                        .Alert(LocalizationManager.ParseStringID("guild.promote_success", new Dictionary<string, object>
                            {
                            {"name", PlayerName}
                            }),
                            "guild.promote_success_title",
                            "menu.common_btn_ok",
                            "menu.common_btn_cancel", null, false, false,
                            null, null, true, true);

                    if (GuildRefresh != null)
                        GuildRefresh(this, new EventArgs());
                    break;
                case UserInterfaceRequestResponse.RequestStatus.Timeout:
                    Root.TimeoutAlert(false, null, null, obj.TimeoutHandled);
                    break;
            }
        }

        private void DemoteCallBack(ClanOperationRequestResponse obj)
        {
            // Same pattern as PromoteCallBack for the "DemoteMember" transaction. It also returns
            // early when PlayerData is null.
            if (Root == null || PlayerData == null)
                return;

            Root.GetControl<Throbber>()
                .TransactionEnd("DemoteMember");

            switch (obj.Status)
            {
                case UserInterfaceRequestResponse.RequestStatus.SUCCESS:
                    Root.GetControl<GenericAlert>()
                        .Alert(LocalizationManager.ParseStringID("guild.demote_success", new Dictionary<string, object>
                            {
                            {"name", PlayerName}
                            }),
                            "guild.demote_success_title",
                            "menu.common_btn_ok",
                            "menu.common_btn_cancel", null, false, false,
                            null, null, true, true);

                    if (GuildRefresh != null)
                        GuildRefresh(this, new EventArgs());
                    break;
                case UserInterfaceRequestResponse.RequestStatus.Timeout:
                    Root.TimeoutAlert(false, null, null, obj.TimeoutHandled);
                    break;
            }
        }

        /// <summary>
        /// Same pattern for the "KickMember" transaction begun in KickConfirm.
        /// </summary>
        private void KickCallBack(ClanOperationRequestResponse obj)
        {
            if (Root == null)
                return;

            Root.GetControl<Throbber>()
                .TransactionEnd("KickMember");

            switch (obj.Status)
            {
                case UserInterfaceRequestResponse.RequestStatus.SUCCESS:
                    Root.GetControl<GenericAlert>()
                        .Alert(LocalizationManager.ParseStringID("guild.kick_success_body", new Dictionary<string, object>
                            {
                            {"name", PlayerName}
                            }),
                            "guild.kick_success_title", "menu.common_btn_ok",
                            "menu.common_btn_cancel", null, false, false,
                            null, null, true, true);

                    if (GuildRefresh != null)
                        GuildRefresh(this, new EventArgs());
                    break;
                case UserInterfaceRequestResponse.RequestStatus.Timeout:
                    Root.TimeoutAlert(false, null, null, obj.TimeoutHandled);
                    break;
            }
        }

        /// <summary>
        /// The single dismissal path, reached from the stage capture, from removeToolTip and from
        /// Destroy. Calls made directly pass no event, so they always dismiss. A touch whose target
        /// is inside the tooltip is ignored, so its own buttons still work.
        /// </summary>
        private void StageTouchBeginHandler(object sender = null, TouchEventArgs touchEvent = null)
        {
            // Without a stage nothing was attached, and Hide is not reached.
            if (Stage == null)
                return;

            if (touchEvent != null && touchEvent.Target.IsDisplayObjectChildOf(this))
                return;

            if (tween_delayCall != null)
            {
                // Kills the pending auto-close so removeToolTip cannot run a second time after
                // this dismissal.
                tween_delayCall.Kill(false);
                tween_delayCall = null;
            }

            Stage.CaptureTouchBegin -= StageTouchBeginHandler;

            Hide();
        }

        /// <summary>
        /// After the base hide, detaches every button handler so the hidden buttons cannot start
        /// actions, then notifies HideHandler subscribers.
        /// </summary>
        public override void Hide()
        {
            base.Hide();

            btn_viewProfile.TouchEnd -= OnViewProfileTouchEndHandler;
            btn_addFriend.TouchEnd -= OnAddFriendTouchEndHandler;
            btn_promote.TouchEnd -= OnPromoteTouchEndHandler;
            btn_demote.TouchEnd -= OnDemoteTouchEndHandler;
            btn_kick.TouchEnd -= OnKickTouchEndHandler;
            HideHandler?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Needs PlayerData to be set. The prompt uses the raw "name" entry from it rather than
        /// PlayerName. A yes answer goes to KickConfirm.
        /// </summary>
        private void OnKickTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Object value;

            PlayerData.TryGetValue("name", out value);

            Root.GetControl<GenericAlert>()
                .Alert(LocalizationManager.ParseStringID("guild.kick_approval", new Dictionary<string, object>
                {
                    {"name", value}
                }),
                    "guild.kick_button", "menu.common_btn_yes", "menu.common_btn_no",
                    KickConfirm, true, false, null, null, true, true);
        }

        /// <summary>
        /// Checks again that the target is still in Clan.Members, because the roster may have
        /// changed since Show. If the target is missing, an alert is shown instead. A null or
        /// declined answer does nothing.
        /// </summary>
        private void KickConfirm(object sender, PopUpAnswer args)
        {
            if (Root != null && GuildComponent != null && GuildComponent.HasClan == true)
            {
                if (GuildComponent.Clan.Members != null && args != null && args.Action == PopUpAnswer.PopUpAction.Confirm)
                {
                    if (GuildComponent.Clan.Members.FindIndex(x => (string)x.FedId == PlayerFedid) > -1)
                    {
                        // The throbber is tied to the kick button, and its transaction name
                        // matches KickCallBack.
                        Root.GetControl<Throbber>()
                            .TransactionBegin("KickMember", btn_kick, true);

                        // Kick looks up the member object by converting the id to a credential.
                        // Promote and demote pass the id string instead.
                        GuildComponent.KickMember(GuildComponent.Clan.GetMember((Ixtarex.OnlinePlatform.Credential)PlayerFedid), KickCallBack);
                    }
                    else
                    {
                        Root.GetControl<GenericAlert>()
                        .Alert("guild.action_fail_not_in_guild_body",
                            "guild.action_fail_not_in_guild_title", "menu.common_btn_ok",
                            "menu.common_btn_cancel", null, false, false,
                            null, null, true, true);
                    }
                }
            }
        }

        /// <summary>
        /// Needs PlayerData to be set. The prompt text uses PlayerName, and a yes answer goes to
        /// DemoteConfirm.
        /// </summary>
        private void OnDemoteTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Object value;

            PlayerData.TryGetValue("name", out value);

            Root.GetControl<GenericAlert>()
                .Alert(LocalizationManager.ParseStringID("guild.demote_approval", new Dictionary<string, object>
                {
                    {"name", PlayerName}
                }),
                    "guild.demote_button", "menu.common_btn_yes", "menu.common_btn_no",
                    DemoteConfirm, true, false, null, null, true, true);
        }

        /// <summary>
        /// Same membership re-check as KickConfirm before the demote request. Its transaction name
        /// matches DemoteCallBack.
        /// </summary>
        private void DemoteConfirm(object sender, PopUpAnswer args)
        {
            if (Root != null && GuildComponent != null && GuildComponent.HasClan == true)
            {
                if (args != null && args.Action == PopUpAnswer.PopUpAction.Confirm)
                {
                    if (GuildComponent.Clan.Members.FindIndex(x => (string)x.FedId == PlayerFedid) > -1)
                    {
                        Root.GetControl<Throbber>()
                          .TransactionBegin("DemoteMember", btn_demote, true);

                        GuildComponent.DemoteMember(PlayerFedid, DemoteCallBack);
                    }
                    else
                    {
                        Root.GetControl<GenericAlert>()
                        .Alert("guild.action_fail_not_in_guild_body",
                            "guild.action_fail_not_in_guild_title", "menu.common_btn_ok",
                            "menu.common_btn_cancel", null, false, false,
                            null, null, true, true);
                    }
                }
            }
        }

        /// <summary>
        /// A target of Member rank gets the officer-promotion prompt and every other rank gets the
        /// generic approval text. Both answers go to PromoteConfirm.
        /// </summary>
        private void OnPromoteTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (Rank == ClanHierarchy.Member)
            {
                Root.GetControl<GenericAlert>()
                    .Alert(LocalizationManager.ParseStringID("guild.promote_officer", new Dictionary<string, object>
                    {
                        {"name", PlayerName}
                    }),
                        "guild.promote_button", "menu.common_btn_yes", "menu.common_btn_no",
                        PromoteConfirm, true, false, null, null, true, true);

            }
            else
            {
                Root.GetControl<GenericAlert>()
                  .Alert(LocalizationManager.ParseStringID("guild.promote_approval", new Dictionary<string, object>
                  {
                        {"name", PlayerName}
                  }),
                      "guild.promote_button", "menu.common_btn_yes", "menu.common_btn_no",
                      PromoteConfirm, true, false, null, null, true, true);
            }

        }

        /// <summary>
        /// Same membership re-check before the promote request. Its transaction name matches
        /// PromoteCallBack.
        /// </summary>
        private void PromoteConfirm(object sender, PopUpAnswer args)
        {
            if (Root != null && GuildComponent != null && GuildComponent.HasClan == true)
            {
                if (args != null && args.Action == PopUpAnswer.PopUpAction.Confirm)
                {
                    if (GuildComponent.Clan.Members.FindIndex(x => (string)x.FedId == PlayerFedid) > -1)
                    {
                        Root.GetControl<Throbber>()
                            .TransactionBegin("PromoteMember", btn_promote, true);

                        GuildComponent.PromoteMember(PlayerFedid, PromoteCallBack);
                    }
                    else
                    {
                        Root.GetControl<GenericAlert>()
                        .Alert("guild.action_fail_not_in_guild_body",
                            "guild.action_fail_not_in_guild_title", "menu.common_btn_ok",
                            "menu.common_btn_cancel", null, false, false,
                            null, null, true, true);
                    }
                }
            }
        }

        /// <summary>
        /// Needs PlayerData to be set. PlayerFedid is passed as the alert's parameter and comes
        /// back as args.Params in FriendRequestConfirm.
        /// </summary>
        private void OnAddFriendTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Object value;

            PlayerData.TryGetValue("name", out value);

            Root.GetControl<GenericAlert>()
                .Alert(LocalizationManager.ParseStringID("menu.social_friend_request_body", new Dictionary<string, object>
                {
                    {"name", PlayerName}
                }),
                    "menu.social_tab_add_friend", "menu.common_btn_yes", "menu.common_btn_no",
                    FriendRequestConfirm, true, false, null, PlayerFedid, true, true);
        }

        /// <summary>
        /// Opens the profile at once, with no confirmation. The null-conditional skips the call
        /// when the bridge is missing.
        /// </summary>
        private void OnViewProfileTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.GetBridge<PlayerProfileBridge>()?.ShowPlayerProfile(PlayerFedid);
        }

        #region IFastAccess implementation

        /// <summary>
        /// Level counts steps up the class chain. Any non-zero level goes to the base with level -
        /// 1. At level 0, tokens 1 to 9 write fields directly and 10 to 21 go through the
        /// properties, so token 15 runs the PlayerData name logic and token 1 does not. Token 3
        /// replaces the whole GuildRefresh handler list. An unknown token throws
        /// FastAccessException.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level != 0)
            {
                base.SetBaseFastValue(token, level - 1, value);
                return;
            }

            switch (token)
            {
                case 1:
                    _playerData = (Dictionary<string, object>)value;
                    return;
                case 2:
                    tween_delayCall = (Tween)value;
                    return;
                case 3:
                    GuildRefresh = (GuildTooltip.GuildRefreshDelegate)value;
                    return;
                case 4:
                    mc_background = (NineSliceBase)value;
                    return;
                case 5:
                    btn_viewProfile = (SimpleButton)value;
                    return;
                case 6:
                    btn_addFriend = (SimpleButton)value;
                    return;
                case 7:
                    btn_promote = (SimpleButton)value;
                    return;
                case 8:
                    btn_demote = (SimpleButton)value;
                    return;
                case 9:
                    btn_kick = (SimpleButton)value;
                    return;
                case 10:
                    this.AutoSize = (bool)value;
                    return;
                case 11:
                    this.AutoDispose = (bool)value;
                    return;
                case 12:
                    this.PlayerName = (string)value;
                    return;
                case 13:
                    this.PlayerFedid = (string)value;
                    return;
                case 14:
                    this.Rank = (ClanHierarchy)value;
                    return;
                case 15:
                    this.PlayerData = (Dictionary<string, object>)value;
                    return;
                case 16:
                    this.ViewProfileButton = (SimpleButton)value;
                    return;
                case 17:
                    this.AddFriendButton = (SimpleButton)value;
                    return;
                case 18:
                    this.PromoteButton = (SimpleButton)value;
                    return;
                case 19:
                    this.DemoteButton = (SimpleButton)value;
                    return;
                case 20:
                    this.KickButton = (SimpleButton)value;
                    return;
                case 21:
                    this.GuildComponent = (GameClanComponent)value;
                    return;
            }
            throw new FastAccessException(token);
        }

        /// <summary>
        /// Mirrors SetFastValue: non-zero levels go to the base with level - 1, and level 0 returns
        /// the member chosen by the same token numbering.
        /// </summary>
        object IFastAccess.GetFastValue(int token, int level)
        {
            object result;
            if (level != 0)
            {
                result = base.GetBaseFastValue(token, level - 1);
            }
            else
            {
                switch (token)
                {
                    case 1:
                        return _playerData;
                    case 2:
                        return tween_delayCall;
                    case 3:
                        return GuildRefresh;
                    case 4:
                        return mc_background;
                    case 5:
                        return btn_viewProfile;
                    case 6:
                        return btn_addFriend;
                    case 7:
                        return btn_promote;
                    case 8:
                        return btn_demote;
                    case 9:
                        return btn_kick;
                    case 10:
                        return this.AutoSize;
                    case 11:
                        return this.AutoDispose;
                    case 12:
                        return this.PlayerName;
                    case 13:
                        return this.PlayerFedid;
                    case 14:
                        return this.Rank;
                    case 15:
                        return this.PlayerData;
                    case 16:
                        return this.ViewProfileButton;
                    case 17:
                        return this.AddFriendButton;
                    case 18:
                        return this.PromoteButton;
                    case 19:
                        return this.DemoteButton;
                    case 20:
                        return this.KickButton;
                    case 21:
                        return this.GuildComponent;
                }
                throw new FastAccessException(token);
            }
            return result;
        }


        /// <summary>
        /// Synchronized on the type, so concurrent first calls build the map only once. A member
        /// found here gets its token with the level in bits 24 and up; for example "Rank" at level
        /// 2 gives 14 | (2 &lt;&lt; 24) = 33554446. A name not found is looked up in ContainerBase
        /// at level + 1.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        protected new static int GetFastToken(FastTokenKey fastTokenKey, int level)
        {
            if (GuildTooltip.__FastAccessMap == null)
            {
                // The capacity of 21 equals the number of entries, and each entry's token matches
                // the case numbers in SetFastValue and GetFastValue.
                GuildTooltip.__FastAccessMap = new Dictionary<FastTokenKey, int>(21)
                        {
                          {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.Controls.GuildTooltip", "_playerData"), 1},
                          {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.Controls.GuildTooltip", "tween_delayCall"), 2},
                          {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.Controls.GuildTooltip", "GuildRefresh"), 3},
                          {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.Controls.GuildTooltip", "mc_background"), 4},
                          {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.Controls.GuildTooltip", "btn_viewProfile"), 5},
                          {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.Controls.GuildTooltip", "btn_addFriend"), 6},
                          {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.Controls.GuildTooltip", "btn_promote"), 7},
                          {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.Controls.GuildTooltip", "btn_demote"), 8},
                          {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.Controls.GuildTooltip", "btn_kick"), 9},
                          {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.Controls.GuildTooltip", "AutoSize"), 10},
                          {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.Controls.GuildTooltip", "AutoDispose"), 11},
                          {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.Controls.GuildTooltip", "PlayerName"), 12},
                          {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.Controls.GuildTooltip", "PlayerFedid"), 13},
                          {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.Controls.GuildTooltip", "Rank"), 14},
                          {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.Controls.GuildTooltip", "PlayerData"), 15},
                          {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.Controls.GuildTooltip", "ViewProfileButton"), 16},
                          {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.Controls.GuildTooltip", "AddFriendButton"), 17},
                          {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.Controls.GuildTooltip", "PromoteButton"), 18},
                          {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.Controls.GuildTooltip", "DemoteButton"), 19},
                          {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.Controls.GuildTooltip", "KickButton"), 20},
                          {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.Controls.GuildTooltip", "GuildComponent"), 21}
                        };
            }
            int result;
            if (!GuildTooltip.__FastAccessMap.TryGetValue(fastTokenKey, out result))
            {
                result = ContainerBase.GetFastToken(fastTokenKey, level + 1);
            }
            else
            {
                result |= level << 24;
            }
            return result;
        }
        #endregion
    }
}
