/*
 * Shows a pop-up where the player types a new name, checks it locally, and submits it through a
 * replaceable rename delegate. Init builds the layout and stores the content's resting Y in
 * ContentY, which the keyboard handlers offset from and return to. The focus-registered listeners
 * route taps, text edits and keyboard events; RefreshDisplay keeps the placeholder and confirm
 * button in step with the field. Confirming rejects space or ASCII punctuation and out-of-range
 * lengths, opens a throbber, then passes ChangeNameCallback to TransactionFunction. That callback
 * closes the throbber, forwards the response to Callback, and then alerts, pops the menu, or shows
 * a legal-restriction alert that pops it.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Util;

using Game;
using static Game.PlayerProfileComponent;

using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.Throbber;
using UserInterface.Controls.GenericAlert;
using UserInterface.Managers;
using UserInterface.Utilities;
using UserInterface.Bridges.Sound;
using UserInterface.Bridges.PlayerProfile;

namespace UserInterface.Menus.Shop
{
    /// <summary>
    /// Keeps the menu below visible and overrides the back key, so the player leaves only through a
    /// response that pops it.
    /// </summary>
    public class ChangeName:PopUpMenu
    {
        // UI elements
        private TextBase tf_title;
        private TextBase tf_input;
        private TextBase tf_empty;
        private TextBase tf_instructions;

        private SimpleButton btn_confirm;

        private Sprite mc_inputHitzone;

        /// <summary>
        /// MinLength and MaxLength are read in Init for the instruction text and the field's
        /// MaxChars, so later changes affect only the length check in ConfirmTouchEndHandler.
        /// </summary>
        public int MinLength { get; set; } = 4;
        public int MaxLength { get; set; } = 12;

        /// <summary>
        /// Init assigns the profile bridge's rename call here, replacing any value set before Init
        /// ran.
        /// </summary>
        public ChangePlayerNameDelegate TransactionFunction { get; set; }
        /// <summary>
        /// Receives every response before this menu handles it, including errors; Destroy clears
        /// it.
        /// </summary>
        public Action<ChangePlayerNameResponse> Callback { get; set; }

        public ChangeName()
        {
            this.Name = "menu_changeName";
            this.IsKeepingBelowVisible = true;
            this.ViewId = "menu_changeName";
        }

        protected override void Init()
        {
            base.Init();

            BitmapBase mc_background = new BitmapBase(menuPopup.popup_strechable);
            mc_background.Name = "mc_background";
            mc_content.AddChild(mc_background);

            Sprite mc_inputBg = Utilities.Draw.DrawRoundRectangle(894.0f, 88.0f, 30.0f, 0xffffff);
            mc_inputBg.Name = "mc_inputBg";
            mc_inputBg.X = 52.0f;
            mc_inputBg.Y = 194.0f;
            mc_content.AddChild(mc_inputBg);

            btn_confirm = new SimpleButton(commonButton.btn_large);
            btn_confirm.Name = "btn_confirm";
            btn_confirm.X = (mc_background.Width - btn_confirm.Width) * 0.5f;
            btn_confirm.Y = 379.0f;
            btn_confirm.LabelID = "menu.common_btn_ok";
            btn_confirm.SfxTouchEnd = "sfx_ui_confirm";
            mc_content.AddChild(btn_confirm);

            tf_instructions = new TextBase();
            tf_instructions.Name = "tf_instructions";
            tf_instructions.X = 52.0f;
            tf_instructions.Y = 330.0f;
            tf_instructions.Width = 894.0f;
            tf_instructions.FontName = "Roboto";
            tf_instructions.FontSize = 30;
            tf_instructions.TextColor = 0x9698F4;
            tf_instructions.Text = LocalizationManager.ParseStringID("menu.changeName_instructions", new object[] { MinLength.ToString(), MaxLength.ToString() });
            mc_content.AddChild(tf_instructions);

            tf_empty = new TextBase();
            tf_empty.Name = "tf_empty";
            tf_empty.X = 72.0f;
            tf_empty.Y = 236.0f;
            tf_empty.Width = 795.0f;
            tf_empty.FontName = "Roboto";
            tf_empty.FontSize = 30;
            tf_empty.TextColor = 0x9698F4;
            tf_empty.Align = TextFormatAlign.LEFT;
            tf_empty.StringID = "menu.changeName_empty";
            mc_content.AddChild(tf_empty);

            tf_input = new TextBase();
            tf_input.Name = "tf_input";
            tf_input.X = 72.0f;
            tf_input.Y = 218.0f;
            tf_input.Height = 39.0f; // approximate INPUT size to compensate being called after all the other text boxes on device
            tf_input.Width = 800.0f;
            tf_input.FontName = "Roboto";
            tf_input.FontSize = 30;
            tf_input.TextColor = 0x3A3532;
            tf_input.TextfieldType = TextfieldType.Input;
            tf_input.Align = TextFormatAlign.LEFT;
            tf_input.MaxChars = MaxLength;
            mc_content.AddChild(tf_input);

            // Nearly transparent (alpha .001) so it stays hit-testable while invisible; it covers
            // the input background's bounds and is added above the text field, so taps on the
            // field reach this sprite first.
            mc_inputHitzone = new Sprite();
            mc_inputHitzone.Name = "mc_inputHitzone";
            mc_inputHitzone.Graphics.BeginFill(0xFF0000);
            mc_inputHitzone.Graphics.DrawRect(mc_inputBg.GetBounds(this));
            mc_inputHitzone.Graphics.EndFill();
            mc_inputHitzone.Alpha = .001f;
            mc_content.AddChild(mc_inputHitzone);

            tf_title = new TextBase();
            tf_title.Name = "tf_title";
            tf_title.X = 62.0f;
            tf_title.Y = 77.0f;
            tf_title.Width = 874.0f;
            tf_title.FontName = "BebasNeue";
            tf_title.FontSize = 50;
            tf_title.TextColor = 0xEAECF6;
            tf_title.StringID = "menu.changeName_title";
            mc_content.AddChild(tf_title);

            // The bitmap is shifted left by its own width and the sprite placed at the screen
            // width, so the portrait's right edge sits on the right screen edge; the small HitRect
            // limits how much of it receives touches.
            BitmapBase mc_portrait = new BitmapBase(Game.PlayerProfileWorldExt.IsChina(Stage.World, false) ? menuPopup.popup_boonSister_chinese : menuPopup.popup_boonSister);
            mc_portrait.Name = "mc_portrait";
            mc_portrait.Bitmap.X = mc_portrait.Width * -1.0f;
            mc_portrait.X = Global.Master.Width;
            mc_portrait.Y = 31.0f;
            mc_portrait.HitRect = new Rectangle(0.0f, 0.0f, 10.0f, 10.0f);
            AddChild(mc_portrait);

            // Centres the content; ContentY becomes the resting position the keyboard handlers
            // return to.
            mc_content.X = (Global.Master.Width - mc_content.Width) * 0.5f;
            ContentY = (Global.Master.Height - mc_content.Height) * 0.5f;

            BlockerAlpha = 0.95f;

            // Replaces any earlier TransactionFunction; to substitute another rename path, set it
            // after Init.
            TransactionFunction = Root.GetBridge<PlayerProfileBridge>().ChangePlayerName;
        }

        protected override void Destroy()
        {
            // Dropping the owner's callback here means a response arriving later is not forwarded
            // to it.
            Callback = null;

            base.Destroy();
        }

        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();
            btn_confirm.TouchEnd += ConfirmTouchEndHandler;
            // Capture listener on the stage: any touch that starts outside the hit zone takes
            // focus away from the field.
            Stage.CaptureTouchBegin += HitzoneTouchBeginHandler;
            mc_inputHitzone.TouchEnd += HitzoneTouchEndHandler;
            tf_input.TextChanged += TextChangedHandler;
            tf_input.FocusIn += InputFocusInHandler;
            InputManager.KeyboardWillShow += DeviceKeyboardWillShow;
            InputManager.KeyboardWillHide += DeviceKeyboardWillHide;
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();
            btn_confirm.TouchEnd -= ConfirmTouchEndHandler;
            Stage.CaptureTouchBegin -= HitzoneTouchBeginHandler;
            mc_inputHitzone.TouchEnd -= HitzoneTouchEndHandler;
            tf_input.TextChanged -= TextChangedHandler;
            tf_input.FocusIn -= InputFocusInHandler;
            InputManager.KeyboardWillShow -= DeviceKeyboardWillShow;
            InputManager.KeyboardWillHide -= DeviceKeyboardWillHide;
        }

        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);
            RefreshDisplay();
        }

        #region device
        /// <summary>
        /// On Android the keyboard height is scaled from device pixels to master units and the
        /// content rises just enough, plus 20, to clear the field: a 800-pixel keyboard on a
        /// 2000-pixel screen with master height 1080 is 432 units, and if the field bottom is at
        /// 800 only 280 remain, so the content moves up by 152 + 20 = 172. On other platforms an
        /// overlap shifts the content by a fixed 100.
        /// </summary>
        private void DeviceKeyboardWillShow(object sender, KeyboardEventArgs e)
        {
            Rectangle inputBounds = mc_inputHitzone.GetBounds(this);
            if (PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.ANDROID)
            {
                float remaining = Global.Master.Height - inputBounds.Bottom;
                float keyboardHeight = (e.KeyboardHeight / (float)e.ScreenHeight) * Global.Master.Height;
                if (keyboardHeight > remaining)
                {
                    mc_content.Y = (float)ContentY - (keyboardHeight - remaining) - 20.0f;
                }
            }
            else if (((e.KeyboardHeight / (float)e.ScreenHeight) * Global.Master.Height) > (Global.Master.Height - inputBounds.Bottom))
            {
                mc_content.Y = (float)ContentY - 100.0f;
            }
        }

        private void DeviceKeyboardWillHide(object sender, KeyboardEventArgs e)
        {
            mc_content.Y = (float)ContentY;
        }
        #endregion

        #region local
        /// <summary>
        /// Touches on the hit zone are left to HitzoneTouchEndHandler so they do not immediately
        /// unfocus the field.
        /// </summary>
        private void HitzoneTouchBeginHandler(object sender, TouchEventArgs touchEvent)
        {
            if (touchEvent != null && touchEvent.Target as Sprite == mc_inputHitzone)
            {
                return;
            }

            tf_input.DispatchFocusOut(new FocusEventArgs(true, false));
        }

        /// <summary>
        /// Android forwards a cancel-type touch end to the field; other platforms give it focus
        /// directly.
        /// </summary>
        private void HitzoneTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.ANDROID)
            {
                tf_input.DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.CANCEL));
            }
            else
            {
                tf_input.DispatchFocusIn(new FocusEventArgs(true, false));
            }
        }

        private void TextChangedHandler(object sender, EventArgs args)
        {
            RefreshDisplay();
        }

        private void InputFocusInHandler(object sender, FocusEventArgs e)
        {
            Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_generic_frame");
        }

        private void InputFocusOutHandler(object sender, FocusEventArgs e)
        {
            RefreshDisplay();
        }

        private void ConfirmTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // check characters
            string inputStr = tf_input.PlainText;
            // A character class of space and ASCII punctuation; one such character anywhere
            // rejects the name, so "Bo b" or "Bob!" fail while letters, digits and non-ASCII
            // characters pass.
            string incorrectCharactersRegex = "[ " + "!\"#$%&'()*+,-./:;<=>?@[\\]^_`{|}~" + "]+";
            var regEx = new Regex(incorrectCharactersRegex);
            if (regEx.IsMatch(inputStr))
            {
                // The body lists the same characters the pattern rejects, so keep the two strings
                // in step.
                Root.GetControl<GenericAlert>().Alert(LocalizationManager.ParseStringID("menu.error_changeName_bad_character_body", new object[] { " !\"#$%&'()*+,-./:;<=>?@[\\]^_`{|}~" }), "menu.error_changeName_profanity_title", "menu.common_btn_ok", "menu.common_btn_cancel");
                return;
            }

            // check length
            if (inputStr.Length < MinLength || inputStr.Length > MaxLength)
            {
                // Length failures only recolour the instructions red, with no alert: with the
                // defaults, "Bob" (3) and a 13-character name are rejected, "Bobby" passes.
                tf_instructions.TextColor = 0xFF6F75;
                return;
            }
            else
            {
                tf_instructions.TextColor = 0x9698F4;
            }

            // open throbber
            Root.GetControl<Throbber>().TransactionBegin("ChangeName");

            // transaction
            if (TransactionFunction != null)
            {
                // The delegate must eventually invoke ChangeNameCallback, which is what ends the
                // "ChangeName" throbber transaction opened above.
                TransactionFunction(inputStr, ChangeNameCallback);
            }
            else
            {
                Root.GetControl<GenericAlert>().Alert("Unspecified Transaction Function", "", "menu.common_btn_ok", "menu.common_btn_cancel");
            }
        }

        /// <summary>
        /// Root can be null when the response arrives after the menu has left the stage; then
        /// nothing, not even the throbber end, runs.
        /// </summary>
        private void ChangeNameCallback(ChangePlayerNameResponse obj)
        {
            if (Root == null)
            {
                return;
            }

            // close throbber
            Root.GetControl<Throbber>().TransactionEnd("ChangeName");

            // callback
            if (Callback != null)
            {
                // Runs before the status checks, so the owner sees error and failure responses
                // too.
                Callback(obj);
            }

            if (obj.Status == ChangePlayerNameResponse.RequestStatus.ERROR)
            {
                // ERROR responses go to the timeout alert and stop here.
                Root.TimeoutAlert(false, null, null, obj.TimeoutHandled);
                return;
            }

            if (obj.Status == ChangePlayerNameResponse.RequestStatus.SUCCEED)
            {
                // After a successful rename, the top bar's name is re-read from the profile
                // bridge.
                Root.GetControl<UserInterface.Controls.FreemiumBar.FreemiumBar>().PlayerName = Root.GetBridge<PlayerProfileBridge>().GetPlayerName();

                // pop menu
                LocalStorageManager.SetData("HISTORY.COPPA_CHANGE_NAME_PASSED", true);
                // Restricted players first see an alert with their alias, and the menu pops only
                // when CoppaAlertLegal handles the answer; others get a profile refresh and an
                // immediate pop.
                if (Root.Profile.IsUnderLegalRestrictions)
                {
                    Root.GetControl<GenericAlert>().Alert(LocalizationManager.ParseStringID("menu.ageGating_coppa_popup_playername_body", new Dictionary<string, object>{{ "name", Root.Profile?.Alias ?? "" }}), "", "menu.common_btn_ok", "menu.common_btn_cancel", CoppaAlertLegal);
                }
                else
                {
                    Root.UpdateExtraPlayerProfile();

                    MenuStack?.Pop();
                }
                return;
            }

            // Any other failure shows the generic unknown alert unless the sub-status marks the
            // name as inappropriate, which shows nothing here.
            if (obj.SubStatus != ChangePlayerNameResponse.ResultStatus.FAILED_INAPPROPRIATE)
            {
                Root.UnknownAlert();
            }
        }

        void CoppaAlertLegal(object sender, PopUpAnswer args)
        {
            // Pops regardless of which alert button was chosen.
            MenuStack.Pop();
        }

        public override void OnBackKeyPress()
        {
            // Back is refused; the menu closes only through a successful rename.
            MenuManager.ShowCannotGoBack();
        }

        /// <summary>
        /// The placeholder shows only for an empty field, while confirm needs non-whitespace text,
        /// so "   " hides the placeholder yet leaves confirm disabled.
        /// </summary>
        private void RefreshDisplay()
        {
            bool isEmpty = tf_input.PlainText.Length == 0;
            tf_empty.Visible = isEmpty;
            btn_confirm.MouseEnabled = tf_input.PlainText.Trim().Length > 0;
        }
        #endregion

        /// <summary>
        /// Implementations get the raw typed name and report the outcome through the callback.
        /// </summary>
        public delegate void ChangePlayerNameDelegate(string playerName, Action<ChangePlayerNameResponse> callback);
    }
}
