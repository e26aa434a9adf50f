/*
 * Builds a pop-up that asks for a parent's name and phone number, checks both locally, and passes
 * a valid pair to CompliancyBridge.RequestParentalConsent. Init lays out the whole view once.
 * RegisterFocusedListeners wires the input, confirm and keyboard handlers only while the pop-up
 * has focus. OnPush must run before confirming, because it fetches the bridge the confirm handler
 * uses. The keyboard handlers move mc_content up so the focused field stays above the soft
 * keyboard, then restore it to ContentY. OnInvalidParentName and OnInvalidParentPhone let outside
 * callers mark a field invalid through the same SetDisplayState repaint.
 */
using System;
using System.Text.RegularExpressions;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Game;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.OnlinePlatform;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using static UserInterface.Config.Global;
using UserInterface.Controls.CommonButtons;
using UserInterface.Utilities;
using UserInterface.Assets;
using UserInterface.Controls.GenericAlert;

namespace UserInterface.Menus.Settings
{

    public class ParentalApproval : PopUpMenu, IFastAccess
    {
		/// <summary>
		/// Assigned in OnPush, not Init, and ConfirmTouchEndHandler dereferences it, so a confirm
		/// before the first push would fail.
		/// </summary>
		private CompliancyBridge compliancyBridge;
        /// <summary>
        /// Holds the last input field that gained focus. DeviceKeyboardWillShow reads it once and
        /// clears it, so a later keyboard-show with no new focus does nothing.
        /// </summary>
        private TextBase currentInput;

        #region UI Elements

        /// <summary>
        /// Shared by both input rows for the rectangle, header and input widths, and by
        /// SetDisplayState when it redraws, so changing it resizes all of them together.
        /// </summary>
        private const int INPUT_BOX_WIDTH = 775;
        private const int INPUT_BOX_HIGHT = 86;
        private TextBase tf_title;
        private SimpleButton btn_confirm;
        private NineSliceBase mc_background;
        private TextBase tf_subText;
        private TextBase tf_text;
        private TextBase tf_text2;

        private Sprite mc_holder_Name;
        private TextBase tf_header_Name;
        private TextBase tf_input_Name;
        private Sprite mc_inputBg_Name;
        private BitmapBase mc_inputGlowEdge_Name;
        private TweenMax tween1;
        private Sprite mc_holder_Phone;
        private TextBase tf_header_Phone;
        private TextBase tf_input_Phone;
        private Sprite mc_inputBg_Phone;
        private BitmapBase mc_inputGlowEdge_Phone;

        private TweenMax tween2;

        #endregion

        public ParentalApproval()
        {
            Name = "menu_parentalApproval";
        }

        protected override void Init()
        {
            base.Init();
            //Init background

            mc_background = new NineSliceBase(Assets.menuPopup.popup_socialHUB, 1792f,1007f,2f);
            mc_background.Name = "mc_background";
            mc_content.AddChild(mc_background);

            //Init button
            btn_confirm = new SimpleButton(Assets.commonButton.btn_large_grey, false, 0.74f);
			btn_confirm.Name = "btn_confirm";
            btn_confirm.Scale = new Vector3(0.75f,0.75f,1f);
            // Centring reads mc_content.Width at this point in Init, so it reflects only the
            // children added so far, including the background.
            btn_confirm.X = (mc_content.Width - btn_confirm.Width) * 0.5f;
            // Anchors the button 75 units above the background's bottom edge.
            btn_confirm.Y = mc_background.Height - btn_confirm.Height - 75f;
            btn_confirm.Textfield.Y = 65;
            btn_confirm.LabelID = "menu.parentalapproval_enter";
            mc_content.AddChild(btn_confirm);

            //Init title
            tf_title = new TextBase();
			tf_title.Name = "tf_title";
            tf_title.Width = 440f;
            tf_title.Height = 84f;
            tf_title.X = (mc_background.Width - tf_title.Width) * 0.5f;
            tf_title.Y = 15f;
            tf_title.FontName = "BebasNeue";
            tf_title.FontSize = 70;
            tf_title.TextColor = 0xEAECF6;
            tf_title.StringID = "menu.parentalapproval_title";
            tf_title.Filters = new Filter[] {
            new GlowFilter(Color32.FromARGB(0xBB808CFE),36f,28f,3f,false)};
            mc_content.AddChild(tf_title);

            //Set main content
            mc_content.X = (UserInterface.Config.Global.Master.Width - mc_background.Width) * 0.5f;
            ContentY = (UserInterface.Config.Global.Master.Height - mc_background.Height) * 0.5f;
            BlockerAlpha = 0.95f;


            //Init subtext
            tf_subText = new TextBase();
            tf_subText.Name = "tf_subText";
            tf_subText.Width = mc_background.Width - 60;
            tf_subText.Height = 120f;
            tf_subText.FontName = "Roboto";
            tf_subText.FontSize = 50;
            tf_subText.TextColor = 0xEAECF6;
            tf_subText.Multiline = false;
            tf_subText.StringID = "menu.parentalConsent_text1";
            tf_subText.X = 30f; ;
            tf_subText.Y = 110;
            mc_content.AddChild(tf_subText);

            //Init text
            tf_text = new TextBase();
            tf_text.Name = "tf_text";
            tf_text.X = 80f;
            // The text blocks stack downward: the subtext at Y 110 with height 120 puts tf_text at
            // 230, and its height of 100 puts tf_text2 at 330.
            tf_text.Y = tf_subText.Y + tf_subText.Height;
            tf_text.Width = mc_background.Width - 160;
            tf_text.Height = 100f;
            tf_text.FontName = "Roboto";
            tf_text.FontSize = 35;
            tf_text.TextColor = 0xEAECF6;
            tf_text.Multiline = true;
            tf_text.StringID = "menu.parentalapproval_text";
            mc_content.AddChild(tf_text);

            tf_text2 = new TextBase();
            tf_text2.Name = " tf_text2";
            tf_text2.X = 80f;
            tf_text2.Y = tf_text.Y + tf_text.Height;
            tf_text2.Width = mc_background.Width - 160;
            tf_text2.Height = 100f;
            tf_text2.FontName = "Roboto";
            tf_text2.FontSize = 30;
            tf_text2.TextColor = 0xEAECF6;
            tf_text2.Multiline = true;
            tf_text2.StringID = "menu.parentalapproval_text2";
            mc_content.AddChild(tf_text2);

            mc_holder_Name = new Sprite();
            mc_holder_Name.Name = "mc_holder_Name";
            // INPUT_BOX_WIDTH/2 is integer division, giving 387, so a 1792-wide background puts
            // the row at X 896 - 387 = 509.
            mc_holder_Name.X = (mc_background.Width/2) - INPUT_BOX_WIDTH/2;
            mc_holder_Name.Y = 420f;
            mc_content.AddChild(mc_holder_Name);

            tf_header_Name = new TextBase();
            tf_header_Name.Name = "tf_header_Name";
            tf_header_Name.Align = TextFormatAlign.Left;
            tf_header_Name.X = 0f;
            tf_header_Name.Y = 0f;
            tf_header_Name.Width = INPUT_BOX_WIDTH;
            tf_header_Name.Height = 54f;
            tf_header_Name.FontName = "Roboto";
            tf_header_Name.FontSize = 35;
            tf_header_Name.TextColor = 0xEAECF6;
            tf_header_Name.StringID = "menu.parentalapproval_name";
            mc_holder_Name.AddChild(tf_header_Name);


            mc_inputBg_Name = UserInterface.Utilities.Draw.DrawRectangle(INPUT_BOX_WIDTH, INPUT_BOX_HIGHT, 0x1F2F62, null);
            mc_inputBg_Name.Name = "mc_inputBg_Name";
            mc_inputBg_Name.X = 0;
            // The input rectangle sits 15 units below the 54-high header, at Y 69 inside the
            // holder.
            mc_inputBg_Name.Y = tf_header_Name.Y + tf_header_Name.Height + 15f;
            mc_holder_Name.AddChild(mc_inputBg_Name);

            mc_inputGlowEdge_Name = new BitmapBase(Assets.menuPopup.popup_glow_compliancy);
            mc_inputGlowEdge_Name.Name = "mc_inputGlowEdge_Name";
            // The glow is 60 units wider than the rectangle and starts 30 units left and above it,
            // leaving a 30-unit margin on each side horizontally.
            mc_inputGlowEdge_Name.Width = INPUT_BOX_WIDTH + 60;
            mc_inputGlowEdge_Name.X = mc_inputBg_Name.X - 30;
            mc_inputGlowEdge_Name.Y = mc_inputBg_Name.Y - 30;
            mc_holder_Name.AddChild(mc_inputGlowEdge_Name);

            tf_input_Name = new TextBase();
            tf_input_Name.Name = "tf_input_Name";
            tf_input_Name.TextfieldType = TextfieldType.Input;
            tf_input_Name.KeyboardType = SoftKeyboardType.NORMAL;
            // Inset by 10 on the left and 20 narrower, so the text stays 10 units inside each edge
            // of the rectangle.
            tf_input_Name.X = mc_inputBg_Name.X + 10;
            tf_input_Name.Y = mc_inputBg_Name.Y;
            tf_input_Name.Width = INPUT_BOX_WIDTH - 20;
            tf_input_Name.Height = INPUT_BOX_HIGHT;
            tf_input_Name.FontName = "Roboto";
            tf_input_Name.FontSize = 30;
            tf_input_Name.TextColor = 0xEAECF6;
            tf_input_Name.Align = TextFormatAlign.Left;
            // Caps the length; the name rule in ConfirmTouchEndHandler sets only a minimum of two
            // characters.
            tf_input_Name.MaxChars = 99;
            mc_holder_Name.AddChild(tf_input_Name);

            mc_holder_Phone = new Sprite();
            mc_holder_Phone.Name = "mc_holder_Phone";
            mc_holder_Phone.X = mc_holder_Name.X;
            // The phone row uses the same X as the name row and sits 220 units below it.
            mc_holder_Phone.Y = mc_holder_Name.Y + 220f;
            mc_content.AddChild(mc_holder_Phone);

            tf_header_Phone = new TextBase();
            tf_header_Phone.Name = "tf_header_Phone";
            tf_header_Phone.Align = TextFormatAlign.Left;
            tf_header_Phone.X = 0f;
            tf_header_Phone.Y = 0f;
            tf_header_Phone.Width = INPUT_BOX_WIDTH;
            tf_header_Phone.Height = 54f;
            tf_header_Phone.FontName = "Roboto";
            tf_header_Phone.FontSize = 35;
            tf_header_Phone.TextColor = 0xEAECF6;
            tf_header_Phone.StringID = "menu.parentalapproval_phone";
            mc_holder_Phone.AddChild(tf_header_Phone);

            mc_inputBg_Phone = UserInterface.Utilities.Draw.DrawRectangle(INPUT_BOX_WIDTH, INPUT_BOX_HIGHT, 0x1F2F62, null);
            mc_inputBg_Phone.Name = "mc_inputBg_Phone";
            mc_inputBg_Phone.X = 0;
            mc_inputBg_Phone.Y = tf_header_Phone.Y + tf_header_Phone.Height + 15f;
            mc_holder_Phone.AddChild(mc_inputBg_Phone);

            mc_inputGlowEdge_Phone = new BitmapBase(Assets.menuPopup.popup_glow_compliancy);
            mc_inputGlowEdge_Phone.Name = "mc_inputGlowEdge_Phone";
            mc_inputGlowEdge_Phone.Width = INPUT_BOX_WIDTH + 60;
            mc_inputGlowEdge_Phone.X = mc_inputBg_Phone.X - 30;
            mc_inputGlowEdge_Phone.Y = mc_inputBg_Phone.Y - 30;
            mc_holder_Phone.AddChild(mc_inputGlowEdge_Phone);

            tf_input_Phone = new TextBase();
            tf_input_Phone.Name = "tf_input_Phone";
            tf_input_Phone.TextfieldType = TextfieldType.Input;
            tf_input_Phone.KeyboardType = SoftKeyboardType.NUMERIC;
            tf_input_Phone.X = mc_inputBg_Phone.X + 10;
            tf_input_Phone.Y = mc_inputBg_Phone.Y;
            tf_input_Phone.Width = INPUT_BOX_WIDTH - 20;
            tf_input_Phone.Height = INPUT_BOX_HIGHT;
            tf_input_Phone.FontName = "Roboto";
            tf_input_Phone.FontSize = 30;
            // Starts in the colour SetDisplayState uses for valid input. The name field starts in
            // 0xEAECF6 and changes only after the first confirm.
            tf_input_Phone.TextColor = 0x8AAEEA;
            // Twelve characters match the longest number the phone pattern in
            // ConfirmTouchEndHandler accepts, and Restrict limits typing to digits.
            tf_input_Phone.MaxChars = 12;
            tf_input_Phone.Restrict = "0-9";
            tf_input_Phone.Align = TextFormatAlign.Left;
            mc_holder_Phone.AddChild(tf_input_Phone);

            // Subscribed in Init rather than with the focused listeners, so it stays attached
            // whether or not the pop-up has focus.
            Stage.StageResized += OnStageResized;
        }

        /// <summary>
        /// Keep this set in step with UnregisterFocusedListeners, so that each focus cycle adds and
        /// removes the same handlers and none gets subscribed twice.
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();
            tf_input_Name.FocusIn += InputFocusInHandler;
            tf_input_Phone.FocusIn += InputFocusInHandler;
            btn_confirm.TouchEnd += ConfirmTouchEndHandler;

            InputManager.KeyboardWillShow += DeviceKeyboardWillShow;
            InputManager.KeyboardWillHide += DeviceKeyboardWillHide;

        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();
            tf_input_Name.FocusIn -= InputFocusInHandler;
            tf_input_Phone.FocusIn -= InputFocusInHandler;
            btn_confirm.TouchEnd -= ConfirmTouchEndHandler;

            InputManager.KeyboardWillShow -= DeviceKeyboardWillShow;
            InputManager.KeyboardWillHide -= DeviceKeyboardWillHide;
        }

        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);
        }

        protected override void OnPush(object sender, Ixtarex.Engine.UI.Controls.MenuEventArgs e)
        {
            base.OnPush(sender, e);
            // When the gameplay component is missing, the null-conditional yields false, so the
            // filler is shown. It is skipped only during an active action phase.
            if (!(GameApplication.Instance.World.GetGlobalComponent<GameplayComponent>()?.IsActionPhase ?? false))
            {
                Root.ShowFiller();
            }
            compliancyBridge = Root.GetBridge<CompliancyBridge>();
            // Runs on every push, so each time the pop-up opens it triggers a fresh play-time
            // check.
            compliancyBridge.CheckPlayTime();
        }

        private void InputFocusInHandler(object sender, FocusEventArgs e)
        {
            // The cast holds because only the two TextBase inputs subscribe this handler.
            this.currentInput = (TextBase)sender;
        }

        private void DeviceKeyboardWillShow(object sender, KeyboardEventArgs e) {
            if (currentInput == null) {
                return;
            }

            // Convert down to our coords
            float inputBottom = currentInput.GetBounds(this).Bottom + ((float)ContentY.Value - mc_content.Y) + 100f;

            // Scales the keyboard from device pixels to canvas units. A 600-pixel keyboard on an
            // 1800-pixel screen with a 1080 canvas is 360, leaving globalSpaceTop at 720.
            float keyboardHeight = (e.KeyboardHeight / (float)e.ScreenHeight) * UserInterface.Config.Global.Master.Height;

            float globalSpaceTop = UserInterface.Config.Global.Master.Height - keyboardHeight;
            // Content moves only when the field would be covered. An inputBottom of 800 against
            // 720 lifts it 80 units above ContentY.
            if (inputBottom > globalSpaceTop) {
                mc_content.Y = (float)ContentY.Value - (inputBottom - globalSpaceTop);
            }

            currentInput = null;
        }

        private void DeviceKeyboardWillHide(object sender, KeyboardEventArgs e)
        {
            // Returns to the resting position whether or not the show handler moved anything.
            mc_content.Y =(float) ContentY.Value;
        }

        private void ConfirmTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            string nameStr = tf_input_Name.PlainText;
            // Requires two or more characters, each in the range U+4E00 to U+9FA5 and nothing
            // else, so empty input, spaces, Latin letters or a single character all fail.
            Regex rName = new Regex(@"^[\u4e00-\u9fa5]{2,}$");
            bool nameValid = rName.IsMatch(nameStr);

            string phoneStr = tf_input_Phone.PlainText;
            // Needs a leading 1 followed by 10 or 11 digits, so 11 or 12 digits in total. A string
            // of only 10 digits fails.
            Regex rPhone = new Regex(@"^1\d{10,11}$");
            bool phoneValid =rPhone.IsMatch(phoneStr);


            // Both fields are repainted on each press, so a field that was marked invalid goes
            // back to the normal colours once it passes.
            SetDisplayState(nameValid, mc_inputBg_Name, tf_input_Name);
            SetDisplayState(phoneValid,mc_inputBg_Phone, tf_input_Phone);
            if(nameValid && phoneValid)
            {
                //validate ok, request info!
                Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_confirm");
                // This is the only path to the bridge request, and it runs only when both local
                // checks pass.
                compliancyBridge.RequestParentalConsent(nameStr,phoneStr);
            }
            else
            {
                Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_slab_reduced");
                // One alert covers either failure; the red field colouring shows which input was
                // rejected.
                Root.GetControl<GenericAlert>().Alert("menu.realinfo_popuperror_body",
                    "menu.ageGating_coppa_error_title_2", "menu.realinfo_popuperror_back", "menu.common_btn_cancel");
            }
        }

        private void OnStageResized(object sender, EventArgs e)
        {
            //when the device is screen rotates and the keyboard is switches between alpha an numeric then the screen is trying to scale and it will never stop
            //if we show filler will cover all screen and then that action that is not ending will be revealed but the input part will no further ye in the correct orientation 
            Root.ShowFiller();
        }

        public override void OnBackKeyPress()
        {
            // The back key never closes this pop-up.
            Ixtarex.Engine.MenuManager.ShowCannotGoBack();
        }


        #region interface from bridge
        public void OnInvalidParentName()
        {
            // Marks the name field red and plays the error sound, without the alert that
            // ConfirmTouchEndHandler shows.
            SetDisplayState(false, mc_inputBg_Name, tf_input_Name);
            Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_slab_reduced");
        }

        public void OnInvalidParentPhone()
        {
            // Same as the name case, but for the phone row.
            SetDisplayState(false, mc_inputBg_Phone, tf_input_Phone);
            Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_slab_reduced");
        }
        #endregion

        private void SetDisplayState(bool valid, Sprite inputBg, TextBase input)
        {
            // Clears and redraws the full rectangle at its original size, in dark blue when valid
            // or dark red when not.
            inputBg.Graphics.Clear();
            inputBg.Graphics.BeginFill(valid?0x1F2F62u:0x5E1D21u);
            inputBg.Graphics.DrawRect(0, 0, INPUT_BOX_WIDTH, INPUT_BOX_HIGHT);
            inputBg.Graphics.EndFill();

            // Saves the text before changing TextColor and assigns it back afterwards, so the
            // existing content is set again under the new colour: light blue when valid, light red
            // when not.
            string plainText = input.PlainText;
            input.TextColor = Convert.ToUInt32(valid ? 0x8AAEEA : 0xFF6F75);
            input.PlainText = plainText;
        }
    }

}
