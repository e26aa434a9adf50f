/*
 * Event handlers for the social hub HUD menu. They show the newest chat message as a one-line
 * ticker beside the chat button, and they keep world-anchored name labels and debug text in two
 * id-keyed dictionaries under mc_debugTextHolder. They also pass stage touches and joystick input
 * to the gamepad component, and they lay out controls again whenever the stage is resized. The
 * _isInTransition flag, set and cleared by the transition handlers, blocks new stage touches and
 * joystick taps. HintMenuKeyboard.toggleHint, stored as the string "True" or "False", is the
 * shared switch that RefreshKeyboardHint reads to show or hide the keyboard hint icons.
 */
namespace UserInterface.Menus.HUD
{
    using Assets;
    using Bridges.Chat;
    using Bridges.Chat.VO;
    using Bridges.Multiplayer;
    using Bridges.Tutorial;
    using Components;
    using Config;
    using Controls;
    using UserInterface.Controls.CommonButtons;
    using UserInterface.Controls.FreemiumBar;
    using UserInterface.Controls.GenericAlert;
    using Game;
    using static Game.HudComponent;
    using Game.KeyMapping;
    using Ixtarex.Aspects;
    using Ixtarex.Engine;
    using static Ixtarex.Engine.Keyboard;
    using Ixtarex.Engine.UI.Controls;
    using Ixtarex.Engine.UI.Flash.Display;
    using Ixtarex.Engine.UI.Flash.Geom;
    using Ixtarex.Engine.UI.Flash.Text;
    using Managers;
    using Menus.Chat.Controls;
    using Menus.Main.Controls;
    using Menus.Setting;
    using System;
    using Utilities;

    public partial class SocialHub : MenuBase, IFastAccess
    {
        private void OnChatHandler(ChatBridge sender, ChatMessageVO message, ChatTab tab)
        {
            // Messages are dropped with no display when the menu has no root, the profile is
            // legally restricted, the message belongs to a tab other than the active one, or chat
            // is still locked.
            if (this.Root == null)
            {
                return;
            }
            if (_chatBridge.Profile.IsUnderLegalRestrictions)
            {
                return;
            }
            if (tab != this.Root.GetBridge<ChatBridge>().GetActiveTab())
            {
                return;
            }
            if (!this.Root.Profile.IsChatUnlocked())
            {
                return;
            }
            switch (message.ChatType)
            {
                case ChatType.RegularChat:
                    {
                        string senderName = message.OriginalSenderName;
                        string chatText = message.OriginalMessage;
                        // The message is first assigned to tf_chat so that TextWidth and NumLines
                        // can be measured. The font face is then swapped in the encoded markup.
                        this.tf_chat.Text = LocalizationManager.ApplyFontAsLengthEncode(chatText);
                        chatText = this.tf_chat.Text;
                        chatText = chatText.Replace("face='LatinTitle'", "face='LatinRegular'");
                        string ellipsis = "...";
                        bool isTrimmed = false;
                        int trimPasses = 0;
                        // Each pass takes the plain text, drops its last three characters,
                        // re-encodes it and measures again. It stops once the text fits in 630
                        // width on one line, or after 100 passes. For example, a message that is
                        // 12 characters too long takes four passes.
                        while (((this.tf_chat.TextWidth > 630) || (this.tf_chat.NumLines > 1)) && (trimPasses < 100))
                        {
                            chatText = this.tf_chat.PlainText;
                            chatText = chatText.Substring(0, chatText.Length - 3);
                            chatText = LocalizationManager.ApplyFontAsLengthEncode(chatText);
                            chatText = chatText.Replace("face='LatinTitle'", "face='LatinRegular'");
                            this.tf_chat.Text = chatText;
                            isTrimmed = true;
                            trimPasses++;
                        }
                        // The ellipsis is added only after the loop, so the trimming measurements
                        // never include it.
                        if (isTrimmed)
                        {
                            chatText = chatText + ellipsis;
                        }
                        // The sender name is wrapped in a colored Font tag with a trailing colon,
                        // then encoded like the message text.
                        senderName = LocalizationManager.ApplyFontAsLengthEncode(string.Format("<Font color='#{0}'> {1}: </Font>", 0xA1BFFEu.ToString("X6"), senderName));
                        this.tf_chat.Text = chatText;
                        this.tf_username.Text = senderName;
                        // The message starts 5 units after the name's measured width. The frame
                        // spans both text widths plus a fixed 145.
                        this.tf_chat.X = this.tf_username.X + this.tf_username.TextWidth + 5f;
                        this.mc_chatFrame.Width = this.tf_chat.TextWidth + this.tf_username.TextWidth + 0x91;
                        break;
                    }
                case ChatType.ClanInfo:
                    return;
                default:
                {
                    // Other chat types are rendered through a ChatItem, and its prepared text is
                    // copied. The username field is cleared, so the frame width only covers the
                    // message plus 145.
                    ChatItem item = new ChatItem {
                        ItemVO = message
                    };
                    item.RefreshDisplay(false);
                    this.tf_username.Text = "";
                    this.tf_chat.Text = item.AssetChatText.Text;
                    this.tf_chat.X = this.tf_username.X + 10f;
                    this.mc_chatFrame.Width = this.tf_chat.TextWidth + 0x91;
                    break;
                }
            }
            // Both the holder and the frame start fully transparent, then fade in over 1500 ms
            // after a 1500 ms delay.
            this.mc_chatHolder.Alpha = 0f;
            this.mc_chatHolder.Visible = true;
            this.mc_chatFrame.Alpha = 0f;
            // When the holder's tween completes, it hides the ticker and narrows the chat button's
            // hit area back to 92 wide.
            TweenDelegate method = new TweenDelegate((tween, param) => {
                this.mc_chatHolder.Visible = false;
                this.btn_chat.HitRect = new Rectangle(this.btn_chat.LocalBounds.X, this.btn_chat.LocalBounds.X, 0x5c, this.btn_chat.LocalBounds.Height);
            });
            // Killing the previous tween stops an older message's completion callback from hiding
            // this newer message early.
            if (this.tween_chat != null)
            {
                this.tween_chat.Kill();
            }
            this.tween_chat = null;
            // While the ticker is shown, the chat button's hit area is widened to 880, so a tap on
            // the message area also opens chat.
            this.btn_chat.HitRect = new Rectangle(this.btn_chat.LocalBounds.X, this.btn_chat.LocalBounds.X, 880f, this.btn_chat.LocalBounds.Height);
            this.tween_chat = TweenMax.To(this.mc_chatHolder, 1500, new { delay = 1500, alpha = 1, repeat = 1, visible = true, OnComplete = method });
            TweenMax.To(this.mc_chatFrame, 1500, new { delay = 1500, alpha = 1, repeat = 1, visible = true });
            // The red dot is only refreshed for messages on the private tab.
            if (tab == ChatTab.Private)
            {
                this.btn_chat.ShowRedDot = this._chatBridge.HasNewPrivateMessages();
            }
        }

        private void TouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // The HUD component is told first, when present, before the Chat menu is pushed onto
            // the menu stack.
            this.hudComponent?.DispatchSocialHubPushMenu();
            this.Root.MenuStack.Push(typeof(Menus.Chat.Chat), null);
        }

        /// <summary>
        /// Each id gets one container the first time it is seen, faded in over 1000 ms. Later calls
        /// only move it, so a changed playerName is not applied to an existing label.
        /// </summary>
        private bool UpdateSocialHUBLeaderboardHandler(object id, string playerName, Vector2 screenPosition)
        {
            if (!this._podiumNameById.TryGetValue(id, out var container))
            {
                container = new Sprite();
                container.Name = "name_" + id;
                container.Alpha = 0f;
                TweenMax.To(container, 1000, new { alpha = 1, scope = this });
                BitmapBase textBackground = new BitmapBase(menuSocialHub.socialHub_frame_text);
                textBackground.Name = "textBackground";
                container.AddChild(textBackground);
                TextBase nameText = new TextBase();
                nameText.Name = "tf_name" + id;
                nameText.Width = 400f;
                nameText.AntiSpillType = AntiSpillType.NoAntiSpill;
                nameText.Multiline = false;
                nameText.FontSize = 0x37;
                nameText.TextColor = 0xccff;
                nameText.UseDefaultShadow = true;
                nameText.Text = playerName;
                container.AddChild(nameText);
                textBackground.Width = nameText.TextWidth + 50f;
                textBackground.Height = nameText.TextHeight;
                // This centers the background under the text inside the 400-wide field. For
                // example, a text width of 200 gives a background 250 wide at X = (400 - 200) / 2
                // - 25 = 75, which spans 75 to 325 and is centered on 200.
                textBackground.X = ((nameText.Width - nameText.TextWidth) / 2f) - 25f;
                textBackground.Y = -30f;
                this.mc_debugTextHolder.AddChild(container);
                this._podiumNameById.Add(id, container);
            }
            // screenPosition is a fraction of the stage, so it is scaled by the stage size into
            // pixels, then converted into the holder's coordinates. The -200 offset centers the
            // 400-wide field on that point, and the -40 offset raises it.
            Vector2 localPosition = this.mc_debugTextHolder.GlobalToLocal(screenPosition * new Vector2(base.Stage.StageWidth, base.Stage.StageHeight));
            container.X = localPosition.X - 200f;
            container.Y = localPosition.Y - 40f;
            return true;
        }

        private void RemoveSocialHUBLeaderboardhandler(object id)
        {
            // Unknown ids are ignored. The dictionary entry is removed together with the display
            // child, so a later update for the same id builds a new label.
            if (this._podiumNameById.TryGetValue(id, out var child))
            {
                this.mc_debugTextHolder.RemoveChild(child);
                this._podiumNameById.Remove(id);
            }
        }

        private void JoysticTapHandler(object sender, TouchEventArgs touchEvent)
        {
            // Taps are ignored during transitions and inside the corner region where local X is
            // below 200 and Y is above -200. Any other tap releases the joystick handle and sends
            // a single release touch at the normalized stage position.
            if (this._isInTransition || ((touchEvent.LocalPos.X < 200f) && (touchEvent.LocalPos.Y > -200f)))
            {
                return;
            }
            this.btn_move.ReleaseHandle();
            this._gamepadComponent.ScreenTouch(touchEvent.StagePos / base.Stage.StageSize, false);
        }

        private void MoveJoystickMoveHandler(object sender, JoystickEventArgs e)
        {
            // The joystick's ratio and drag state are forwarded unchanged to the gamepad
            // component.
            this._gamepadComponent.UpdateJoystickButton(e.Ratio, e.IsDragging);
        }

        protected void StageResizedHandler(object sender, EventArgs e)
        {
            // The steps run in order because later positions depend on earlier ones. The chat
            // frame, chat holder and leaderboard title take their Y from btn_chat, leftFrame takes
            // its Y from list_tabs, and the feed height depends on btn_solo's anchored Y.
            this.Root.UpdateLayoutByRequest();
            if (this.Visible)
            {
                this.Root.GetControl<FreemiumBar>().UpdateAnchor();
            }
            this.btn_move.X = 280f;
            this.btn_move.Anchor(VAnchorType.BOTTOM, 60f);
            this.btn_cheat.Anchor(VAnchorType.BOTTOM, 250f);
            this.btn_chat.Anchor(VAnchorType.TOP, 129f);
            this.mc_chatFrame.Y = this.btn_chat.Y - 61f;
            this.mc_chatHolder.Y = this.btn_chat.Y - 39f;
            this.mc_leaderBoardTitleHolder.Y = this.btn_chat.Y + 60f;
            this.btn_promo.X = Config.Global.Master.Width - 0x1e7;
            this.btn_promo.Anchor(VAnchorType.TOP, 124f);
            // The four bottom buttons sit symmetrically about the screen center at offsets of ±279
            // and ±92. Their bottom margin grows from 14 to 39 on iPhone X devices.
            this.btn_mission.X = (Config.Global.Master.Width * 0.5f) - 279f;
            this.btn_mission.Anchor(VAnchorType.BOTTOM, 14 + (this.Root.IsDeviceIphoneX ? 0x19 : 0));
            this.btn_champions.X = (Config.Global.Master.Width * 0.5f) - 92f;
            this.btn_champions.Anchor(VAnchorType.BOTTOM, 14 + (this.Root.IsDeviceIphoneX ? 0x19 : 0));
            this.btn_summons.X = (Config.Global.Master.Width * 0.5f) + 92f;
            this.btn_summons.Anchor(VAnchorType.BOTTOM, 14 + (this.Root.IsDeviceIphoneX ? 0x19 : 0));
            this.btn_shop.X = (Config.Global.Master.Width * 0.5f) + 279f;
            this.btn_shop.Anchor(VAnchorType.BOTTOM, 14 + (this.Root.IsDeviceIphoneX ? 0x19 : 0));
            this.btn_solo.X = 1917f;
            this.btn_solo.Anchor(VAnchorType.BOTTOM, 30f);
            this.btn_moba.X = 1685f;
            this.btn_moba.Anchor(VAnchorType.BOTTOM, 30f);
            this.btn_debug.X = Config.Global.Master.Width - this.btn_debug.Width - 30f;
            this.btn_debug.Anchor(VAnchorType.TOP, 380f);
            this.btn_main.X = Config.Global.Master.Width - this.btn_main.Width - 200f;
            this.btn_main.Anchor(VAnchorType.TOP, 380f);
            this.list_tabs.Anchor(VAnchorType.TOP, 143f);
            this.leftFrame.Y = this.list_tabs.Y - 44f;
            // On iPhone only the guidance holder follows the tabs. On other platforms the
            // challenge and roadmap buttons are stacked below the tabs, 250 apart.
            if (PlatformId.iPhone == GameApplication.Instance.PlatformId)
                this.mc_guidanceHolder.Y = this.list_tabs.Y - 14f;
            else
            {
                this.btn_challenge.Y = this.list_tabs.Y;
                this.btn_roadmap.Y = this.btn_challenge.Y + 250f;
            }
            // The feed fills the space from its top down to 150 above btn_solo. Both feeds share
            // the same bounds, and each mask is 40 shorter than the feed. For example, a gap of
            // 800 gives a feed height of 650 and a mask height of 610.
            float feedHeight = (this.btn_solo.Y - this.list_liveOpsFeed_0.Y) - 150f;
            Rectangle feedBounds = new Rectangle(0f, 20f, 300f, feedHeight);
            this.list_liveOpsFeed_0.ViewBounds = feedBounds;
            this.list_liveOpsFeed_0.ListBounds = feedBounds;
            this.list_liveOpsFeed_0.ListMask.Height = feedHeight - 40f;
            this.list_liveOpsFeed_1.ViewBounds = feedBounds;
            this.list_liveOpsFeed_1.ListBounds = feedBounds;
            this.list_liveOpsFeed_1.ListMask.Height = feedHeight - 40f;
        }

        public override void OnBackKeyPress()
        {
            // This relies on the order of the MobaStates values. Every state from
            // QueueStart through QueueEnd counts as being in
            // queue, and in that case back cancels the queue instead of asking to exit.
            if ((this.Root.GetBridge<MultiplayerBridge>().CurrentMobaState >= MobaStates.QueueStart) && (this.Root.GetBridge<MultiplayerBridge>().CurrentMobaState <= MobaStates.QueueEnd))
            {
                this.Root.GetBridge<MultiplayerBridge>()?.CancelQueueRequest(true, null);
            }
            else
            {
                // Outside the queue, the back key asks for confirmation before exiting, and
                // PopUpConfirmationHandler receives the answer.
                this.Root.GetControl<GenericAlert>().Alert("android.STR_EXIT_GAME_AND", "android.EXIT_CONFIRMATION_AND", "menu.common_btn_ok", "menu.common_btn_cancel", new PopUpAnswerHandler(this.PopUpConfirmationHandler), true, false, null, null, true, true, false, false);
            }
        }

        private void PopUpConfirmationHandler(object sender, PopUpAnswer args)
        {
            // Only action 0 exits the app. Any other answer closes the alert and does nothing
            // else.
            if (0 == args.Action)
            {
                Ixtarex.Engine.MenuManager.ExitAppAndroid();
            }
        }

        private void StageTouchBeginHandler(object sender, TouchEventArgs touchEvent)
        {
            // Only touches that land on the bare stage start gamepad input, not touches on a
            // control, and none start during a transition. The touch ID is remembered so that
            // other fingers are ignored.
            if ((touchEvent.Target != base.Stage) || this._isInTransition)
            {
                return;
            }
            this._touchMoveTouchID = touchEvent.TouchID;
            // The move and end handlers are only attached while a tracked touch is active.
            base.Stage.TouchMove += new TouchEventHandler(this.StageTouchMoveHandler);
            base.Stage.TouchEnd += new TouchEventHandler(this.StageTouchEndHandler);
            this._gamepadComponent.ScreenTouch(touchEvent.StagePos / base.Stage.StageSize, true);
        }

        private void StageTouchMoveHandler(object sender, TouchEventArgs touchEvent)
        {
            if (this._touchMoveTouchID != touchEvent.TouchID)
            {
                return;
            }
            // While the tracked finger is down, its normalized stage position is sent as a held
            // touch.
            this._gamepadComponent.ScreenTouch(touchEvent.StagePos / base.Stage.StageSize, true);
        }

        private void StageTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (this._touchMoveTouchID != touchEvent.TouchID)
            {
                return;
            }
            // Resetting the ID to -1 and detaching both handlers ends tracking. The final position
            // is then sent as a release.
            this._touchMoveTouchID = -1;
            base.Stage.TouchMove -= new TouchEventHandler(this.StageTouchMoveHandler);
            base.Stage.TouchEnd -= new TouchEventHandler(this.StageTouchEndHandler);
            this._gamepadComponent.ScreenTouch(touchEvent.StagePos / base.Stage.StageSize, false);
        }

        private void TransitionBeginHandler(object sender, SkipTransitionEventArgs e)
        {
            // The flag is set before the visibility refresh, so SetInterfaceVisibility sees the
            // transition as already active.
            this._isInTransition = true;
            this.TransitionID = e.TransitionID;
            this.SetInterfaceVisibility();
        }

        private void TransitionEndHandler(object sender, EventArgs e)
        {
            // Clearing the flag lets stage touches and joystick taps through again.
            this._isInTransition = false;
            this.SetInterfaceVisibility();
        }

        /// <summary>
        /// Debug labels are created once per id. Font size, color and text are reassigned only when
        /// one of them differs, while the position is updated on every call. Like the leaderboard
        /// labels, the 400-wide field is centered on the point, but without a vertical offset.
        /// </summary>
        private bool UpdateDebugTextHandler(string id, string text, Vector2 screenPosition, Color textColor, int fontSize, bool glow)
        {
            if (!this._debugTextByID.TryGetValue(id, out var child))
            {
                child = new TextBase();
                child.Name = "debugText_" + id;
                child.Width = 400f;
                child.AntiSpillType = AntiSpillType.NoAntiSpill;
                child.Multiline = true;
                this.mc_debugTextHolder.AddChild(child);
                this._debugTextByID.Add(id, child);
            }
            // The incoming color is converted to the packed ARGB form that TextColor holds, so the
            // comparison below uses the same representation.
            uint argbColor = textColor.ToColor32().ToARGB();
            if(child.FontSize != fontSize || child.TextColor != argbColor || child.Text != text)
            {
                child.FontSize = fontSize;
                child.TextColor = argbColor;
                child.Text = LocalizationManager.ApplyFontAsLengthEncode(text);
            }
            Vector2 localPosition = this.mc_debugTextHolder.GlobalToLocal(screenPosition * new Vector2(base.Stage.StageWidth, base.Stage.StageHeight));
            child.X = localPosition.X - 200f;
            child.Y = localPosition.Y;
            return true;
        }

        private void RemoveDebugTextHandler(string id)
        {
            // Unknown ids are ignored. Removing the entry lets the same id be recreated later.
            if (this._debugTextByID.TryGetValue(id, out var child))
            {
                this.mc_debugTextHolder.RemoveChild(child);
                this._debugTextByID.Remove(id);
            }
        }

        private void ControlChangeEventHandler(object sender, ControlChangeEventArgs e)
        {
            // The move joystick is hidden only in touch-drag control mode.
            this.btn_move.Visible = ControlModeManager.ControlMode.TOUCH_DRAG != e.ControlMode;
        }

        private void DebugTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            this.Root.PushDebugMenu(null);
        }

        private void AppFocusLostHandler()
        {
            // The joystick handle is released only when this hub or the Chat menu is at the top of
            // the menu stack.
            if ((base.MenuStack.Top != this) && (!(base.MenuStack.Top is Menus.Chat.Chat)))
            {
                return;
            }
            this.btn_move.ReleaseHandle();
        }

        private void TutorialStartedHandler(object sender, UITutorialEventArgs args)
        {
            // A cached flag is set before the main menu is initialized again and the minimized
            // chat's visibility is refreshed.
            this.Root.SetCachedData<bool>("HackTutorialFailsafe_FirstLogin", true);
            this.InitializeMainMenu(null);
            this.SetMinimizedChatVisibility();
        }

        private void ScreenFadeHandler(object sender, FadeInFadeOutEventArgs e)
        {
            // Any earlier overlay is removed first, so only one fade rectangle exists at a time.
            if (this.mc_fade != null)
            {
                base.RemoveChild(this.mc_fade);
            }
            // The overlay covers the whole stage, converted into this menu's coordinates.
            this.mc_fade = Draw.DrawRectangle(base.GlobalToLocal(base.Stage.StageRect), e.Color.ToColor32().ToARGB(), null);
            TweenDelegate callback = new TweenDelegate(this.FadeCompleteHandler);
            this.mc_fade.Name = "mc_fade";
            // A fade-in starts opaque and tweens to clear, and a fade-out starts clear and tweens
            // to opaque. The far-off 10×10 hit rectangle and disabled mouse input keep the overlay
            // from catching touches.
            this.mc_fade.Alpha = e.FadeIn ? 1 : 0;
            this.mc_fade.HitRect = new Rectangle(-2000f, -2000f, 10f, 10f);
            this.mc_fade.MouseEnabled = false;
            base.AddChild(this.mc_fade);
			// The duration arrives in seconds and is converted to milliseconds. The event's end
			// callback is passed through as the tween's completion parameter.
			this._fadeTween = TweenMax.To(this.mc_fade, ((int) (e.Duration * 1000f)), new { alpha = 1f - this.mc_fade.Alpha, OnComplete = callback, OnCompleteParams = e.EndCallback });
        }

        /// <summary>
        /// The fade's end: the callback given with it runs, and a fade that ended clear takes its
        /// overlay away (as the HUD's does).
        /// </summary>
        private void FadeCompleteHandler(ITween tween, object param)
        {
            this._fadeTween = null;
            (param as System.Action)?.Invoke();
            if (this.mc_fade != null && this.mc_fade.Alpha == 0)
            {
                base.RemoveChild(this.mc_fade);
                this.mc_fade = null;
            }
        }

        private void SetKeyboardHintButtuon(SocialHubRoundButton item, string hintKey, bool isHintOn)
        {
            if (item == null)
            {
                return;
            }
            // The moba and solo buttons, matched by name, get a larger hint icon at 0.4 scale with
            // a wider offset. Every other button uses 0.3 scale.
            if ((item.Name == "btn_moba") || (item.Name == "btn_solo"))
            {
                HintIconManager.AddHintIcon(item, -120f, -100f, 0.4f, 0.4f, hintKey, isHintOn);
            }
            else
            {
                HintIconManager.AddHintIcon(item, -90f, -80f, 0.3f, 0.3f, hintKey, isHintOn);
            }
        }

        private void SetKeyboardHintIDTab(MainTabButton item, int itemIndex, bool isHintOn)
        {
            if (item == null)
            {
                return;
            }
            // Tab indexes map onto consecutive KBFUNC values starting at 18, so tabs 0 through 4
            // use values 18 through 22.
            KBFUNC kbfunc = (KBFUNC) (18 + itemIndex);
            string name = Enum.GetName(typeof(Key), KeyMapHelper.GetKey(kbfunc));
            // An unbound key has the name "NONE", and its tab gets no hint icon.
            if (name == "NONE")
            {
                return;
            }
            // Number key names lose their first six characters, so for example "Number3" is shown
            // as "3".
            if (name.Contains("Number"))
            {
                name = name.Substring(6);
            }
            HintIconManager.AddHintIcon(item, -10f, -22f, 0.3f, 0.3f, name, isHintOn);
        }

        private void GotoCenterArea(object sender, TouchEventArgs touchEvent)
        {
            // The first press while the camera has moved asks the HUD to go to the center area. A
            // second press, or a press while the camera has not moved, only clears the flag.
            if (!this.isGotoCenterPress && this.socialHubRoomComponent.CamChange)
            {
                this.isGotoCenterPress = true;
                this.hudComponent.OnPressSocialHUBFeature("center_area");
            }
            else
            {
                this.isGotoCenterPress = false;
            }
        }

        private void Update(object sender, EventArgs e)
        {
            // Runs on each ticker tick while a hardware keyboard is connected. The center button
            // and its background are shown only while the camera has moved, and the press flag is
            // cleared once the camera is back, so the next press acts again.
            if (!this.socialHubRoomComponent.CamChange)
            {
                if (this.isGotoCenterPress)
                {
                    this.isGotoCenterPress = false;
                }
                this.btn_goToCenter.Visible = this._BtnCenterBackground.Visible = false;
            }
            else
            {
                this.btn_goToCenter.Visible = this._BtnCenterBackground.Visible = true;
            }
        }

		private void RefreshKeyboardHint()
		{
			bool isHintOn;
			// The string is compared with "True", which matches the bool.ToString output written
			// by OnKeyPressShowHint. isHintKeyPress is kept in step with the string so the next
			// toggle starts from the right state.
			if (HintMenuKeyboard.toggleHint == "True")
			{
				isHintOn = true;
				this.isHintKeyPress = true;
			}
			else
			{
				isHintOn = false;
				this.isHintKeyPress = false;
			}
			// Hints are refreshed for the first five tab items by data index, then for the six
			// bottom and mode buttons with their mapped key names.
			for (int i = 0; i < 5; i++)
			{
				MainTabButton item = (MainTabButton)this.list_tabs.GetItemByDataIndex(i);
				this.SetKeyboardHintIDTab(item, i, isHintOn);
			}

            SetKeyboardHintButtuon(btn_mission, Game.KeyMapping.KeyMapHelper.GetKeyName(KBFUNC.KBF_FIRST_TAB), isHintOn);
            SetKeyboardHintButtuon(btn_champions, Game.KeyMapping.KeyMapHelper.GetKeyName(KBFUNC.KBF_SECOND_TAB), isHintOn);
            SetKeyboardHintButtuon(btn_summons, Game.KeyMapping.KeyMapHelper.GetKeyName(KBFUNC.KBF_THIRD_TAB), isHintOn);
            SetKeyboardHintButtuon(btn_shop, Game.KeyMapping.KeyMapHelper.GetKeyName(KBFUNC.KBF_FOURTH_TAB), isHintOn);
            SetKeyboardHintButtuon(btn_solo, Game.KeyMapping.KeyMapHelper.GetKeyName(KBFUNC.ADVENTURE), isHintOn);
            SetKeyboardHintButtuon(btn_moba, Game.KeyMapping.KeyMapHelper.GetKeyName(KBFUNC.BATTLE_FIELD), isHintOn);
		}

		private void OnKeyPressShowHint()
		{
			// Flips the hint state and stores it as "True" or "False" before the icons are
			// redrawn.
			this.isHintKeyPress = !this.isHintKeyPress;
			HintMenuKeyboard.toggleHint = this.isHintKeyPress.ToString();
			this.RefreshKeyboardHint();
		}

		private void OnKeyReleaseShowHint()
		{
		}

		private void OnHardKeyboardConnected(bool isConnect)
		{
			// With a supported keyboard connected, hints are turned on, the joystick is hidden,
			// touch control mode is used, and the center button and per-tick Update are hooked up.
			if (isConnect && RootManager.IsKeyboardSupport)
			{
				HintMenuKeyboard.toggleHint = "True";
				this.btn_move.Visible = false;
				ControlModeManager.ControlMode_Touch();
				this.btn_goToCenter.TouchEnd += this.GotoCenterArea;
				this.ticker.Tick += this.Update;
			}
			else
			{
				// On disconnect, hints are turned off and the joystick returns. Control mode goes
				// back to default unless a gamepad is in use. The center-button hooks are removed
				// and the button is hidden.
				HintMenuKeyboard.toggleHint = "False";
				this.btn_move.Visible = true;
				if (!ControlModeManager.IsGamePadMode())
				{
					ControlModeManager.ControlMode_Default();
				}
				this.btn_goToCenter.TouchEnd -= this.GotoCenterArea;
				this.ticker.Tick -= this.Update;
				this.btn_goToCenter.Visible = false;
				this._BtnCenterBackground.Visible = false;
			}
			// The icons are redrawn in both cases so that they match the new toggleHint value.
			this.RefreshKeyboardHint();
		}
    }
}
