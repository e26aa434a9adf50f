/*
 * Confirmation pop-up shown before gear is equipped for a cost, with a checkbox that suppresses
 * the prompt for a number of later requests. The constructor builds and centers every control.
 * Show either resolves at once through OnClosed(true) or displays the pop-up, and the confirm and
 * cancel handlers report true or false, clear OnClosed so it fires once, and detach the pop-up.
 * The suppression count is kept in local storage under one key: confirming with the box ticked
 * writes _ignoreCnt, and each later Show decrements it.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;


using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;

namespace UserInterface.Menus.Inventory.Controls {
    public class EquipGearConfirmPopUp : ChampionInventoryWarningPopUp, IFastAccess {
        public int DisplayStar;
        public int Cost;

        /// <summary>
        /// Number of later Show calls the checkbox covers. It is written to storage on a ticked
        /// confirm and formatted into the checkbox label once, in the constructor.
        /// </summary>
        private int _ignoreCnt = 10;

        public EquipGearConfirmPopUp() : base() {
            mc_blocker.Alpha = BlockerAlpha = 0.9f;

            mc_background = new NineSliceBase(Assets.menuPopup.popup_strechable, 1095.0f, 630.0f, 2.0f) { Name = "mc_background" };
            mc_content.AddChild(mc_background);

            tf_title = new TextBase { Name = "tf_title" };
            tf_title.FontName = "BebasNeue";
            tf_title.FontSize = 80;
            tf_title.TextColor = 0xEAECF6u;
            tf_title.Filters = TextColors.DeepBlueShadowLarge;
            tf_title.MouseEnabled = false;
            tf_title.Y = 80.0f;
            tf_title.Width = mc_background.Width;
            mc_content.AddChild(tf_title);

            tf_desc = new TextBase { Name = "tf_desc" };
            tf_desc.FontName = "Roboto";
            tf_desc.FontSize = 35;
            tf_desc.TextColor = 0xD0D6F5u;
            tf_desc.MouseEnabled = false;
            tf_desc.X = 150.0f;
            tf_desc.Y = 165.0f;
            // With X at 150, subtracting 300 leaves the same 150 margin on both sides of the
            // background.
            tf_desc.Width = mc_background.Width - 300.0f;
            tf_desc.Height = 150.0f;
            tf_desc.AntiSpillType = Ixtarex.Engine.UI.Flash.Text.AntiSpillType.NONE;
            mc_content.AddChild(tf_desc);

            mc_checkBox = new Sprite { Name = "mc_checkBox" };

            BitmapBase empty = new BitmapBase(Assets.menuSettings.settings_checkbox_empty) { Name = "mc_empty" };
            mc_checkBox.AddChild(empty);

            BitmapBase full = new BitmapBase(Assets.menuSettings.settings_checkbox_full) { Name = "mc_full" };
            // The checkbox state lives only in this image's visibility, where hidden means
            // unticked, and the handlers below read and toggle it by the name mc_full.
            full.Visible = false;
            mc_checkBox.AddChild(full);

            TextBase tf_label = new TextBase {
                Name = "tf_label", X = 115.0f, Y = 40.0f, Width = 600.0f,
                TextColor = 0x9698F4u, FontName = "Roboto",
                IsUpperCase = false, Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.LEFT
            };
            mc_checkBox.AddChild(tf_label);

            tf_label.Text = LocalizationManager.ParseStringID("menu.champions_gear_equip_popup_confirm_checkbox", _ignoreCnt);

            // The touch area is the empty-box image's bounds in the checkbox's own coordinates.
            mc_checkBox.HitRect = empty.GetBounds(mc_checkBox);
            mc_checkBox.X = 164.0f;
            mc_checkBox.Y = 355.0f;
            mc_content.AddChild(mc_checkBox);

            btn_confirm = new SimpleButton(Assets.commonButton.btn_large) { Name = "btn_confirm" };
            btn_confirm.Textfield.Filters = TextColors.BasicShadow;
            btn_confirm.LabelID = "menu.common_btn_accept";
            btn_confirm.X = 580.0f;
            btn_confirm.Y = 480.0f;
            mc_content.AddChild(btn_confirm);

            btn_cancel = new SimpleButton(Assets.commonButton.btn_large_red) { Name = "btn_cancel" };
            // The red cancel button takes the confirm button's bitmap size so both large buttons
            // match, and its text display is refreshed after the resize.
            btn_cancel.AssetBackground.Bitmap.Width  = btn_confirm.AssetBackground.Bitmap.Width;
            btn_cancel.AssetBackground.Bitmap.Height = btn_confirm.AssetBackground.Bitmap.Height;
            
            btn_cancel.RefreshTextDisplay();

            btn_cancel.Textfield.Filters = TextColors.BasicShadow;
            btn_cancel.LabelID = "menu.common_btn_cancel";
            btn_cancel.X = 160.0f;
            btn_cancel.Y = 480.0f;
            mc_content.AddChild(btn_cancel);

            // Offsets by half the background's resized size so the background's middle lands on
            // the master center.
            mc_content.X = Global.Master.Center.X - mc_background.ResizedWidth * 0.5f;
            mc_content.Y = Global.Master.Center.Y - mc_background.ResizedHeight * 0.5f;
        }

        /// <summary>
        /// Base listeners are registered first, and each handler added here is removed in
        /// UnregisterEventListeners, so the two lists must stay in step.
        /// </summary>
        protected override void RegisterEventListeners() {
            base.RegisterEventListeners();
            btn_confirm.TouchEnd += ConfirmTouchEndHandler;
            btn_cancel.TouchEnd  += CancelTouchEndHandler;
            mc_checkBox.TouchEnd += CheckBoxTouchEndHandler;
        }

        protected override void UnregisterEventListeners() {
            base.UnregisterEventListeners();
            btn_confirm.TouchEnd -= ConfirmTouchEndHandler;
            btn_cancel.TouchEnd  -= CancelTouchEndHandler;
            mc_checkBox.TouchEnd -= CheckBoxTouchEndHandler;
        }

        public override void Show() {
            // A zero or negative cost needs no confirmation, so the callback gets true and the
            // pop-up removes itself without calling base.Show.
            if (Cost <= 0) {
                this.OnClosed?.Invoke(true);
                this.OnClosed = null;
                
                Parent?.RemoveChild(this);
                return;
            }

            tf_title.StringID = "menu.champions_gear_equip_popup_confirm_title";
            tf_desc.Text = LocalizationManager.ParseStringID("menu.champions_gear_equip_popup_confirm_body", DisplayStar, Cost);

            if (LocalStorageManager.HasData("HISTORY.NUM_IGNORE_EQUIP_GEAR_CONFIRM")) {
                int ignoreCnt = LocalStorageManager.GetData<int>("HISTORY.NUM_IGNORE_EQUIP_GEAR_CONFIRM");
                // Worked count: after a ticked confirm stores 10, the next nine Show calls
                // decrement it to 9 through 1 and confirm silently. The tenth reaches 0, deletes
                // the key and shows the pop-up again.
                if (--ignoreCnt > 0) {
                    LocalStorageManager.SetData("HISTORY.NUM_IGNORE_EQUIP_GEAR_CONFIRM", ignoreCnt);
                    
                    this.OnClosed?.Invoke(true);
                    this.OnClosed = null;

                    Parent?.RemoveChild(this);
                    return;
                }
                else {
                    LocalStorageManager.Remove("HISTORY.NUM_IGNORE_EQUIP_GEAR_CONFIRM");
                    base.Show();
                }
            }
            else {
                base.Show();
            }
        }

        private void ConfirmTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent) {
            // The callback is cleared right after invoking so a later touch or Show cannot fire it
            // a second time.
            this.OnClosed?.Invoke(true);
            this.OnClosed = null;
            Parent?.RemoveChild(this);

            // A ticked box restarts suppression at _ignoreCnt. An unticked confirm deletes any
            // leftover count so the next Show displays the pop-up.
            if (mc_checkBox.GetChildByName("mc_full").Visible) {
                LocalStorageManager.SetData("HISTORY.NUM_IGNORE_EQUIP_GEAR_CONFIRM", _ignoreCnt);
            }
            else if (LocalStorageManager.HasData("HISTORY.NUM_IGNORE_EQUIP_GEAR_CONFIRM")){
                LocalStorageManager.Remove("HISTORY.NUM_IGNORE_EQUIP_GEAR_CONFIRM");
            }
        }

        private void CancelTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent) {
            // Cancel reports false and never touches the stored suppression count.
            this.OnClosed?.Invoke(false);
            this.OnClosed = null;
            Parent?.RemoveChild(this);
        }

        private void CheckBoxTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent) {
            // The sound plays only when a root and its SoundBridge are available, and the toggle
            // happens either way.
            Root?.GetBridge<SoundBridge>()?.PlaySFX("sfx_ui_move");

            var fullbox = mc_checkBox.GetChildByName("mc_full");
            fullbox.Visible = !fullbox.Visible;
        }

        /// <summary>
        /// Level-0 tokens 1 to 3 map to _ignoreCnt, DisplayStar and Cost. The same numbers name
        /// other members in ChampionInventoryWarningPopUp's table, so callers must pair each token
        /// with its level.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value) {
            if (level != 0) {
                __SetFastValue(token, level - 1, value);
                return;
            }

            switch (token) {
                case 1: this._ignoreCnt = (int)value; break;
                case 2: this.DisplayStar = (int)value; break;
                case 3: this.Cost = (int)value; break;

                default: throw new FastAccessException(token);
            }
        }

        /// <summary>
        /// Mirrors the setter's level forwarding and token numbers, and values come back boxed as
        /// object.
        /// </summary>
        object IFastAccess.GetFastValue(int token, int level) {
            if (level != 0) 
                return __GetFastValue(token, level - 1);

            switch (token) {
                case 1: return _ignoreCnt;
                case 2: return DisplayStar;
                case 3: return Cost;

                default: throw new FastAccessException(token);
            }
        }
    }
}
