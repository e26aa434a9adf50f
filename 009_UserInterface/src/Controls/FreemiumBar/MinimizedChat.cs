/*
 * Shows the newest chat line from the active chat tab as a short ticker beside a chat icon. The
 * ticker fades in, holds, and fades out again. Init builds the faded frame, the icon button, the
 * username and message fields inside mc_content, and a VFX holder placed over the icon. The
 * listeners registered afterwards use _chatBridge and mc_chatIcon, so they rely on Init having run
 * first. Each message raised by the chat bridge goes to OnChatHandler, which filters it, trims it
 * to fit, lays it out and restarts the fade tweens. PlayVFX tracks the effects it adds so
 * ReleaseVFX can hand them back.
 */
using System.Collections.Generic;
using UserInterface.Utilities;
namespace UserInterface.Controls.FreemiumBar
{
    using Game;
    using KeyMapping = Game.KeyMapping;
    using Ixtarex.Engine;
    using Ixtarex.Engine.UI.Controls;
    using Ixtarex.Engine.UI.Flash.Display;
    using Ixtarex.Engine.UI.Flash.Events;
    using Ixtarex.Engine.UI.Flash.Media;
    using Ixtarex.Engine.UI.Flash.Text;
    using Ixtarex.Engine.UI.VFX;
    using System;
    using System.Runtime.CompilerServices;
    using UserInterface.Assets;
    using UserInterface.Bridges.Chat;
    using UserInterface.Bridges.Chat.VO;
    using UserInterface.Bridges.Tutorial;
    using UserInterface.Components;
    using UserInterface.Components.Interfaces;
    using UserInterface.Controls.CommonButtons;
    using UserInterface.Managers;
    using UserInterface.Menus.Chat;
    using UserInterface.Menus.Chat.Controls;
    using UserInterface.Menus.HUD;
    using UserInterface.Menus.SOLO.Adventure;

    public class MinimizedChat : ContainerBase, IVFXPlayable
    {
        private ChatBridge _chatBridge;
        /// <summary>
        /// Holds only the content fade tween, so a newer message can kill it. The frame tween is
        /// never stored.
        /// </summary>
        private TweenMax tween_chat;
        protected VFXManager _vfxManager;
        private TextBase tf_username;
        private TextBase tf_chat;
        private Sprite mc_chatFrame;
        private SimpleButton mc_chatIcon;
        private WorldDisplay mc_vfxHolder;
        /// <summary>
        /// Every VFX added by PlayVFX is kept here until ReleaseVFX returns it and clears the list.
        /// </summary>
        private List<VFX> list_vfxInstances = new List<VFX>();

        public VFXManager VfxManager
        {
            get
            {
                return this._vfxManager;
            }
            set
            {
                this._vfxManager = value;
            }
        }

        public SimpleButton ChatIconAsset
        {
            get
            {
                return this.mc_chatIcon;
            }
            set
            {
                this.mc_chatIcon = value;
            }
        }

        public WorldDisplay VFXHolder
        {
            get
            {
                return this.mc_vfxHolder;
            }
            set
            {
                this.mc_vfxHolder = value;
            }
        }

        public MinimizedChat()
        {
        }

        protected override void Init()
        {
            base.Init();
            // The rectangle is moved left by its own width, so it spans -600..0 in its parent.
            // Setting mc_chatFrame.Width later then widens it leftward from the right-hand origin.
            Sprite child = Draw.DrawRectangle(0.0f, 0.0f, 600f, 80f, 0U, null);
            child.Name = "frame";
            child.Alpha = 0.3f;
            child.X = -child.Width;
            this.mc_chatFrame = new Sprite();
            this.mc_chatFrame.AddChild(child);
            this.mc_chatFrame.Name = "mc_chatFrame";
            // The frame takes no input; it is only a translucent backing.
            this.mc_chatFrame.MouseChildren = this.mc_chatFrame.MouseEnabled = false;
            // The frame starts fully transparent and is faded in per message by OnChatHandler.
            this.mc_chatFrame.Alpha = 0.0f;
            this.mc_chatFrame.X = Config.Global.Master.Right - 90f;
            this.mc_chatFrame.Y = 14f;
            this.AddChild(this.mc_chatFrame);
            this.mc_chatIcon = new SimpleButton(menuSocialHub.socialHub_icon_chat);
            this.mc_chatIcon.Name = "icon_chat";
            this.mc_chatIcon.ScaleX = 0.99f;
            this.mc_chatIcon.ScaleY = 0.99f;
            this.mc_chatIcon.Center();
            this.mc_chatIcon.X = Config.Global.Master.Right - 130f;
            this.mc_chatIcon.Y = 54f;
            this.AddChild(this.mc_chatIcon);
            this.tf_chat = new TextBase();
            this.tf_chat.Name = "tf_chat";
            this.tf_chat.FontName = "Roboto";
            this.tf_chat.FontSize = 25;
            this.tf_chat.TextColor = 15396086U;
            this.tf_chat.Multiline = true;
            this.tf_chat.IsUpperCase = false;
            this.tf_chat.Width = 650f;
            this.tf_chat.Height = 80f;
            this.tf_chat.X = 1224f;
            this.tf_chat.Y = 14f;
            // Arabic text is right-aligned; every other language is left-aligned.
            this.tf_chat.Align = LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.ArabicModernStandard.LanguageCode ? TextFormatAlign.RIGHT : TextFormatAlign.LEFT;
            this.tf_chat.AntiSpillType = AntiSpillType.NORMAL;
            // Both text fields live in mc_content, so one tween fades them together.
            this.mc_content.AddChild(this.tf_chat);
            this.tf_username = new TextBase();
            this.tf_username.Name = "tf_username";
            this.tf_username.FontName = "Roboto";
            this.tf_username.FontSize = 25;
            this.tf_username.Align = TextFormatAlign.LEFT;
            this.tf_username.TextColor = 15396086U;
            this.tf_username.IsUpperCase = false;
            this.tf_username.Width = 200f;
            this.tf_username.Height = 80f;
            this.tf_username.X = 0.0f;
            this.tf_username.Y = 14f;
            this.mc_content.AddChild(this.tf_username);
            this.mc_vfxHolder = new WorldDisplay();
            this.mc_vfxHolder.Name = "mc_vfxHolder";
            this.mc_vfxHolder.X = Config.Global.Master.Right - 130f;
            this.mc_vfxHolder.Y = 54f;
            this.AddChild(this.mc_vfxHolder);
            // mc_content is added last so it draws above the frame, icon and VFX holder, and it
            // stays hidden until the first shown message.
            this.AddChild(this.mc_content);
            this.mc_content.Visible = false;
            // The default placement is top-anchored with Y at 110.
            this.SetPosition(false, 110f);
            this._chatBridge = Root.GetBridge<ChatBridge>();
            // The control is hidden while the video-capture display flag is set.
            // DebugChangedHandler re-evaluates this whenever the flag may have changed.
            this.Alpha = RootManager.VideoCaptureDisplay ? 0.0f : 1f;
        }

        protected override void Destroy()
        {
            this._chatBridge = null;
            base.Destroy();
        }

        protected override void RegisterEventListeners()
        {
            base.RegisterEventListeners();
            // Each subscription here is undone in UnregisterEventListeners with a delegate to the
            // same method, which C# delegate equality lets -= remove.
            this._chatBridge.ChatMessageReceived += new ChatBridge.ChatMessageHandler(this.OnChatHandler);
            this.mc_chatIcon.TouchEnd += new TouchEventHandler(this.TouchEndHandler);
            if (RootManager.IsKeyboardSupport)
                InputBindingHelper.BindKey(this.mc_chatIcon, KeyMapping.KeyMapHelper.GetKey(KeyMapping.KBFUNC.CHAT), null, 1);
            this.Root.GlobalEventDispatcher.DebugChanged += new GlobalEventDispatcher.GenericEventHandler(this.DebugChangedHandler);
        }

        protected override void UnregisterEventListeners()
        {
            base.UnregisterEventListeners();
            this._chatBridge.ChatMessageReceived -= new ChatBridge.ChatMessageHandler(this.OnChatHandler);
            this.mc_chatIcon.TouchEnd -= new TouchEventHandler(this.TouchEndHandler);
            if (RootManager.IsKeyboardSupport)
                InputBindingHelper.UnbindKey(this.mc_chatIcon, KeyMapping.KeyMapHelper.GetKey(KeyMapping.KBFUNC.CHAT), null);
            this.Root.GlobalEventDispatcher.DebugChanged -= new GlobalEventDispatcher.GenericEventHandler(this.DebugChangedHandler);
        }

        private void OnChatHandler(ChatBridge sender, ChatMessageVO message, ChatTab tab)
        {
            // Messages are dropped while the control is hidden or when they belong to a tab other
            // than the active one.
            if (!this.Visible || tab != this._chatBridge.GetActiveTab())
                return;
            switch (message.ChatType)
            {
                // These types return before the tweens, so the ticker keeps whatever it showed
                // last.
                case ChatType.Enter:
                case ChatType.Leave:
                case ChatType.ClanInfo:
                case ChatType.Warning:
                    return;
                case ChatType.RegularChat:
                    string rhsVal = message.OriginalSenderName;
                    string originalMessage = message.OriginalMessage;
                    // The encoded text is assigned first so the field can report TextWidth and
                    // NumLines for the fit check below.
                    this.tf_chat.Text = LocalizationManager.ApplyFontAsLengthEncode(originalMessage);
                    string str1 = this.tf_chat.Text;
                    // str2 is the text used when no trimming happens, with the LatinTitle face
                    // swapped for LatinRegular.
                    string str2 = str1.Replace("face='LatinTitle'", "face='LatinRegular'");
                    bool flag = false;
                    // Each pass cuts three characters off the plain text, re-encodes it and
                    // measures again. This repeats while it is wider than 600 or wraps, for at
                    // most 100 passes (300 characters). For example, a 90-character line that fits
                    // at 84 characters takes two passes.
                    for (int index = 0; (this.tf_chat.TextWidth > 600 || this.tf_chat.NumLines > 1) && index < 100; ++index)
                    {
                        string plainText = this.tf_chat.PlainText;
                        str2 = plainText.Substring(0, plainText.Length - 3);
                        str2 = LocalizationManager.ApplyFontAsLengthEncode(str2);
                        str2 = str2.Replace("face='LatinTitle'", "face='LatinRegular'");
                        this.tf_chat.Text = str2;
                        flag = true;
                    }
                    // The ellipsis is added only when at least one trim happened.
                    if (flag)
                        str2 += "...";
                    // The sender name is wrapped in a font tag whose colour is the constant
                    // written as six hex digits, with a leading space and a trailing colon.
                    string rhsVal2 = LocalizationManager.ApplyFontAsLengthEncode(string.Format("<Font color='#{0}'> {1}: </Font>", 10600446U.ToString("X6"), rhsVal));
                    this.tf_chat.Text = str2;
                    this.tf_username.Text = rhsVal2;
                    // This positions the name so its right edge sits 5 before where the message
                    // text would start if it hugged tf_chat's right edge. With TextWidth 400: 1224
                    // + (650 - 400) - 200 - 5 = 1269.
                    this.tf_username.X = this.tf_chat.X + (this.tf_chat.Width - (float)this.tf_chat.TextWidth) - this.tf_username.Width - 5f;
                    // The frame covers both texts plus a 150 margin for the icon area. For
                    // example, 400 + 120 + 150 = 670.
                    this.mc_chatFrame.Width = (float)(this.tf_chat.TextWidth + this.tf_username.TextWidth + 150);
                    break;
                default:
                    // Other message types are formatted by a ChatItem, and only its rendered text
                    // is borrowed. The username is cleared so no stale sender remains.
                    ChatItem chatItem = new ChatItem();
                    chatItem.ItemVO = message;
                    chatItem.RefreshDisplay(false);
                    this.tf_username.Text = "";
                    this.tf_chat.Text = chatItem.AssetChatText.Text;
                    this.mc_chatFrame.Width = (float)(this.tf_chat.TextWidth + 150);
                    break;
            }
            // Both alphas reset to zero so every message fades in from nothing, even mid-fade.
            this.mc_chatFrame.Alpha = 0.0f;
            this.mc_content.Alpha = 0.0f;
            this.mc_content.Visible = true;
            // Killing the previous content tween stops an older fade-out from overriding the new
            // fade-in.
            if (this.tween_chat != null)
                this.tween_chat.Kill();
            this.tween_chat = null;
            // Fades to alpha 1 over 1500, waits 1500, then yoyo plays the fade back to 0.
            // mc_content stays Visible afterwards, only transparent.
            this.tween_chat = TweenMax.To(mc_content, 1500L, new
            {
                alpha = 1,
                yoyo = true,
                repeat = 1,
                repeatDelay = 1500
            }, int.MinValue, null);
            // The same fade runs on the frame but is not kept in tween_chat, so it is never killed
            // here.
            TweenMax.To(mc_chatFrame, 1500L, new
            {
                alpha = 1,
                yoyo = true,
                repeat = 1,
                repeatDelay = 1500
            }, int.MinValue, null);
        }

        private void TouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Outside a tutorial, a RootAction root hands the touch to its HUD and any other root
            // opens the Chat menu. During a tutorial, Chat opens only when Adventure is the top
            // menu.
            if (!this.Root.GetBridge<TutorialBridge>().IsTutorialRunning)
            {
                if (this.Root is RootAction)
                {
                    HUD menuByType = this.Root.MenuStack.GetMenuByType<HUD>();
                    // With no HUD on the menu stack the touch does nothing.
                    if (menuByType != null)
                    {
                        menuByType.OnMinimizedChatTouchEnd();
                        return;
                    }
                }
                else
                {
                    this.Root.MenuStack.Push(typeof(Chat), null);
                    return;
                }
            }
            else
            {
                if (!(this.Root.MenuStack.Top is Adventure))
                    return;
                this.Root.MenuStack.Push(typeof(Chat), null);
            }
        }

        private void DebugChangedHandler(EventDispatcher sender, Event e)
        {
            this.Alpha = RootManager.VideoCaptureDisplay ? 0.0f : 1f;
        }

        /// <summary>
        /// With anchorToViewport, the control is anchored to the bottom with the given padding.
        /// Otherwise it is top-anchored and Y is set directly to padding.
        /// </summary>
        public void SetPosition(bool anchorToViewport = false, float padding = 110f)
        {
            if (anchorToViewport)
            {
                this.Anchor(Control.VAnchorType.BOTTOM_P, padding);
            }
            else
            {
                this.VAnchor = Control.VAnchorType.TOP_P;
                this.Y = padding;
            }
        }

        public void PlayVFX(string filename, float posX = 0.0f, float posY = 0.0f, float scale = 100f, float rotationX = 0.0f, float rotationY = 0.0f, VFXManager vfxManager = null)
        {
            // The manager is resolved once: an existing one is kept, else the argument, else the
            // root's. Later vfxManager arguments are ignored once one is set.
            if (this._vfxManager == null)
            {
                if (vfxManager == null)
                {
                    this._vfxManager = this.Root?.VfxManager;
                }
                else
                {
                    this._vfxManager = vfxManager;
                }
                
            }
            
            if (this._vfxManager != null)
            {
                // Each call adds another looping instance to the holder at the given offset and
                // records it for release. If no manager can be found, nothing is added.
                VFX instance = this._vfxManager.GetInstance(filename);
                instance.Name = "mc_instance";
                instance.UniformScale = scale;
                instance.Loop = true;
                instance.X = posX;
                instance.Y = posY;
                instance.RotationX = rotationX;
                instance.RotationY = rotationY;
                DisplayObjectContainer mcVfxHolder = mc_vfxHolder;
                mcVfxHolder.AddChild(instance);
                list_vfxInstances.Add(instance);
            }
        }

        public void ReleaseVFX()
        {
            // The root is looked up through the stage, so off-stage nothing is released and the
            // tracked list is kept.
            if (this.Stage == null)
                return;
            RootManager childByName = (RootManager) this.Stage.GetChildByName(Config.Global.RootName);
            if (childByName == null)
                return;
            foreach (VFX listVfxInstance in this.list_vfxInstances)
                childByName.VfxManager.ReleaseInstance(listVfxInstance);
            this.list_vfxInstances.Clear();
            this.mc_vfxHolder.RemoveAllChildren();
        }
    }
}
