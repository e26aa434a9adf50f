/*
 * A popup that lets the user pick the game language from a horizontal scrolling list of buttons
 * and apply it. Init builds the background, the cancel and confirm buttons and the list inside the
 * content clip. Handlers are attached only while the popup has focus. On focus the list is sized
 * to the known languages and preselects the current one. The data handler labels each button and
 * the select handler records the choice. Confirm passes that choice to the localization component
 * before closing the popup, while cancel closes it without change.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using System;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;

namespace UserInterface.Menus.Debug
{
    public class ChangeLanguage : PopUpMenu, IFastAccess
    {

        private ScrollableListBase list_langugages;
        private SimpleButton btn_confirm;
        private SimpleButton btn_cancel;
        private NineSliceBase mc_background;

        /// <summary>
        /// Set by the list's select handler to the entry at the chosen index and read by the
        /// confirm handler.
        /// </summary>
        public LanguageInfo SelectedLanguage { get; set; }

        public ChangeLanguage()
        {
            Name = "menu_language";
        }

        protected override void Init()
        {
            base.Init();

            mc_background = new NineSliceBase(menuPopup.popup_strechable, 1320, 1065, 2);
            mc_background.Name = "mc_background";
            mc_content.AddChild(mc_background);

            btn_cancel = new SimpleButton(commonButton.btn_large_red);
            btn_cancel.AssetBackground.ScaleX = btn_cancel.AssetBackground.ScaleY = 0.8f;
            btn_cancel.RefreshTextDisplay();

            btn_cancel.Name = "btn_cancel";
            btn_cancel.X = 200;
            btn_cancel.Y = 848;
            btn_cancel.LabelID = "menu.common_btn_cancel";
            mc_content.AddChild(btn_cancel);


            btn_confirm = new SimpleButton(commonButton.btn_large);
            btn_confirm.Name = "btn_confirm";
            btn_confirm.X = 600;
            btn_confirm.Y = 848;
            btn_confirm.LabelID = "menu.common_btn_accept";
            mc_content.AddChild(btn_confirm);


            // A 1000 by 600 area placed at (160, 200) spans y 200 to 800, so the list ends above
            // the buttons at y 848.
            Rectangle boundsRectangle = new Rectangle(0, 0, 1000, 600);
            list_langugages = new ScrollableListBase(ListStrategies.Horizontal, typeof(SimpleButton), boundsRectangle, boundsRectangle);
            list_langugages.Name = "list_langugages";
            list_langugages.X = 160;
            list_langugages.Y = 200;
            list_langugages.AddMask();
            mc_content.AddChild(list_langugages);


            Center();
        }

        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();
            btn_confirm.TouchEnd += new TouchEventHandler(this.ConfirmTouchEndHandler);
            btn_cancel.TouchEnd += new TouchEventHandler(this.CancelTouchEndHandler);

            list_langugages.ItemData += LanguageItemDataHandler;
            list_langugages.ItemSelect += LanguageItemSelectHandler;
            list_langugages.ItemDeselect += LanguageItemDeselectHandler;
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();
            // Removing with fresh delegate instances works because C# delegates compare equal by
            // target and method.
            btn_confirm.TouchEnd -= new TouchEventHandler(this.ConfirmTouchEndHandler);
            btn_cancel.TouchEnd -= new TouchEventHandler(this.CancelTouchEndHandler);

            list_langugages.ItemData -= LanguageItemDataHandler;
            list_langugages.ItemSelect -= LanguageItemSelectHandler;
            list_langugages.ItemDeselect -= LanguageItemDeselectHandler;
        }

        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);

            list_langugages.ItemCount = LanguageInfo.Languages.Count;
            // Uses the current language's position in the same list that the item handlers index
            // into, so the preselected row matches the active language.
            list_langugages.SelectedIndex = LanguageInfo.Languages.IndexOf(LocalizationManager.CurrentLanguage);
        }

        private void ConfirmTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            LocalizationManager.LocalizationComponent.SetLanguage(SelectedLanguage);
            MenuStack.Pop();
        }

        private void CancelTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            MenuStack.Pop();
        }

        private void LanguageItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            SimpleButton listButton = e.DisplayItem as SimpleButton;
            // Each row shows the language's exonym followed by its code in parentheses; for
            // example, exonym Deutsch and code de give "Deutsch (de)".
            listButton.Label = string.Format("{0} ({1})", LanguageInfo.Languages[e.ItemIndex].Exonym, LanguageInfo.Languages[e.ItemIndex].LanguageCode);
            listButton.AddBackground(commonButton.btn_large, false, true);
        }

        /// <summary>
        /// Swaps in the blue background to mark the chosen row and stores its language. The
        /// deselect handler restores the plain large background, so only the current selection
        /// stays blue.
        /// </summary>
        private void LanguageItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
            (e.DisplayItem as SimpleButton).AddBackground(commonButton.btn_large_blue, false, true);
            SelectedLanguage = LanguageInfo.Languages[e.ItemIndex];
        }

        private void LanguageItemDeselectHandler(object sender, ListViewItemEventArgs e)
        {
            (e.DisplayItem as SimpleButton).AddBackground(commonButton.btn_large, false, true);
        }
    }
}
