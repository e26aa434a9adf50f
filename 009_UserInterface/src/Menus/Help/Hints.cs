/*
 * Shows a pop-up that lists localized hints for one hint type. The type arrives in the HintParams
 * passed on push and is kept until the menu gains focus. At that point RefreshDisplay fetches the
 * type's string IDs from LocalizationManager, sets the title and sizes the scrolling list.
 * HintsItemDataHandler then fills each list row by its index. Closing with either the button or
 * the back key plays a sound and pops the menu stack.
 */
using Game;
using System;
using System.Linq;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Controls.List;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Menus.Help.Controls;
using UserInterface.Utilities;

namespace UserInterface.Menus.Help
{
    internal class Hints : PopUpMenu
    {
        /// <summary>
        /// Set in OnPush and read on each focus-in, so it stays available across focus changes
        /// while the menu is pushed.
        /// </summary>
        private string _hintType;

        /// <summary>
        /// Title and description string IDs for the current hint type; null until the first refresh
        /// and replaced on each later one.
        /// </summary>
        private QuestionMarkData ListStrings;

        private Sprite mc_background;

        private BitmapBase mc_glow;

        private SimpleButton btn_close;

        private TextBase tf_title;

        private ScrollableListBase list_hints;

        public Hints()
        {
            this.TitleStrId = "!Hints";
            base.Name = "menu_hints";
            this.ViewId = "menu_hints";
        }

        protected override void Init()
        {
            base.Init();
            Colorize.Tint(this.mc_blocker, 0x1E2136u, 100);
            base.BlockerAlpha = 0.9f;
            this.mc_background = new Sprite();
            mc_background.AddChild(new NineSliceBase(Assets.menuPopup.popup_strechable, width: 1340f, height: 850f, topLeft: 2f));
            mc_background.AddChild(new NineSliceBase(Assets.menuPopup.popup_strechable, width: 1340f, height: 850f, topLeft: 2f));
            this.mc_background.Name = "mc_background";
            this.mc_background.X = 357f;
            this.mc_background.Y = 154f;
            this.mc_content.AddChild(this.mc_background);
            this.mc_glow = new BitmapBase(Assets.commonMisc.line_glow);
            this.mc_glow.Name = "mc_glow";
            this.mc_glow.X = 560f;
            this.mc_glow.Y = 912f;
            this.mc_glow.ScaleX = 1f;
            this.mc_glow.ScaleY = 1f;
            Colorize.Tint(this.mc_glow, 0xC890CAu, 100);
            this.mc_glow.Alpha = 0.5f;
            this.mc_content.AddChild(this.mc_glow);
            this.tf_title = new TextBase();
            this.tf_title.Name = "tf_title";
            this.tf_title.X = 632f;
            this.tf_title.Y = 230f;
            this.tf_title.Width = 800f;
            this.tf_title.TextColor = 0xEAECF6u;
            this.tf_title.FontName = "BebasNeue";
            this.tf_title.FontSize = 60;
            // Placeholder ID only; RefreshDisplay replaces it with the hint type's title on
            // focus-in.
            this.tf_title.StringID = "menu.inbox_tab_reports";
            this.mc_content.AddChild(this.tf_title);
            // The list shows an 830 by 630 window, while the mask starts 100 units to its left and
            // is 1300 wide, reaching 370 units past its right edge.
            Rectangle itemRectangle = new Rectangle(0f, -1024f, 830f, 2048f);
            Rectangle visibleRectangle = new Rectangle(0f, 0f, 830f, 630f);
            Rectangle maskRectangle = new Rectangle(-100f, 0f, 1300f, 630f);
            this.list_hints = new ScrollableListBase(ListStrategies.Vertical, typeof(HintListItem), itemRectangle, new Rectangle?(visibleRectangle));
            this.list_hints.Name = "list_hints";
            this.list_hints.X = 450f;
            this.list_hints.Y = 350f;
            this.list_hints.AddMask(maskRectangle);
            this.mc_content.AddChild(this.list_hints);
            this.btn_close = new SimpleButton(Assets.commonButton.button_close);
            this.btn_close.Name = "btn_close";
            this.btn_close.X = 1560f;
            this.btn_close.Y = 190f;
            // Cleared because CloseBtnTouchEndHandler plays its own back sound.
            this.btn_close.SfxTouchEnd = null;
            this.mc_content.AddChild(this.btn_close);
        }

        protected override void Destroy()
        {
            base.Destroy();
        }

        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();
            // Both handlers are attached only while the menu has focus and are removed again in
            // UnregisterFocusedListeners.
            this.btn_close.TouchEnd += new TouchEventHandler(this.CloseBtnTouchEndHandler);
            this.list_hints.ItemData += new ItemDataDelegate(this.HintsItemDataHandler);
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();
            this.btn_close.TouchEnd -= new TouchEventHandler(this.CloseBtnTouchEndHandler);
            this.list_hints.ItemData -= new ItemDataDelegate(this.HintsItemDataHandler);
        }

        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);
            // Expects e.Param to be a HintParams; only its HintType is kept here, and the display
            // is built later on focus-in.
            HintParams hintParams = e.Param as HintParams;
            this._hintType = hintParams.HintType;
            Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_pop-up_opening");
        }

        protected override void OnPop(object sender, System.EventArgs e)
        {
            base.OnPop(sender, e);
        }

        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);
            // Runs on every focus-in, so the title and row count are rebuilt each time this menu
            // gains focus.
            this.RefreshDisplay(this._hintType);
        }

        protected override void OnFocusOut(object sender, EventArgs e)
        {
            base.OnFocusOut(sender, e);
        }

        private void CloseBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_back");
            base.MenuStack.Pop();
        }

        private void HintsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            HintListItem hintListItem = e.DisplayItem as HintListItem;
            // Rows of any other display type are left untouched.
            if (hintListItem == null)
            {
                return;
            }
            // ItemIndex runs from 0 to one less than the ItemCount set in RefreshDisplay, for
            // example 0 to 4 for five description IDs, so it stays within DescID.
            hintListItem.SetText(this.ListStrings.DescID[e.ItemIndex], 1200);
        }

        public override void OnBackKeyPress()
        {
            // Both arguments are null, which is fine because the handler does not read them.
            this.CloseBtnTouchEndHandler(null, null);
        }

        private void RefreshDisplay(string hintType)
        {
            this.ListStrings = LocalizationManager.GetHintStringIdsList(hintType);
            // A null result means there are no strings for this hint type, so the menu removes
            // itself instead of showing an empty pop-up.
            if (this.ListStrings == null)
            {
                base.MenuStack.Pop();
                return;
            }
            tf_title.StringID = ListStrings.TitleID;
            // ListStrings is assigned above first because HintsItemDataHandler, which fills rows
            // up to this count, reads it.
            this.list_hints.ItemCount = this.ListStrings.DescID.Count();
        }
    }
}
