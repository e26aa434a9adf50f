/*
 * Lays out a title, a body and two buttons in the constructor, so Param can fill the texts as soon
 * as it is set. RegisterEventListeners wires the answer buttons and UnregisterEventListeners
 * removes them. Either answer hides the pop-up and takes it off its parent, and only then reports
 * the chosen action together with the param's item VO.
 */
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.GenericAlert;

namespace UserInterface.Menus.Shop.Controls
{
    /// <summary>
    /// Asks to confirm a purchase in soft or hard currency: the param's title and text, with a
    /// confirm and a cancel button. Either answer closes the pop-up and goes to OnClosed.
    /// </summary>
    public class ShopPurchaseConfirmPopUp : PopUp
    {
        private ShopWarningPopUpParam _param;

        private TextBase tf_title;
        private TextBase tf_body;
        private SimpleButton btn_confirm;
        private SimpleButton btn_cancel;

        /// <summary>
        /// Called with the answer (Confirm or Cancel) once the pop-up is closed.
        /// </summary>
        public PopUpAnswerHandler OnClosed { get; set; }

        /// <summary>
        /// Setting it rewrites both texts at once. A null param, or a null title or body, shows
        /// empty text.
        /// </summary>
        public ShopWarningPopUpParam Param
        {
            get { return _param; }
            set
            {
                _param = value;
                tf_title.Text = value?.Title ?? "";
                tf_body.Text = value?.Body ?? "";
            }
        }

        public ShopPurchaseConfirmPopUp()
        {
            tf_title = new TextBase();
            tf_title.Name = "tf_title";
            tf_title.X = 460;
            tf_title.Y = 300;
            tf_title.Width = 1000;
            tf_title.FontName = "BebasNeue";
            tf_title.FontSize = 80;
            AddChild(tf_title);

            tf_body = new TextBase();
            tf_body.Name = "tf_body";
            tf_body.X = 460;
            tf_body.Y = 420;
            tf_body.Width = 1000;
            tf_body.FontName = "Roboto";
            tf_body.FontSize = 40;
            tf_body.Multiline = true;
            AddChild(tf_body);

            btn_confirm = new SimpleButton(commonButton.btn_large_orange, true);
            btn_confirm.Name = "btn_confirm";
            btn_confirm.X = 1160;
            btn_confirm.Y = 760;
            btn_confirm.LabelID = "menu.common_btn_ok";
            AddChild(btn_confirm);

            btn_cancel = new SimpleButton(commonButton.btn_large, true);
            btn_cancel.Name = "btn_cancel";
            btn_cancel.X = 760;
            btn_cancel.Y = 760;
            btn_cancel.LabelID = "menu.common_btn_cancel";
            AddChild(btn_cancel);
        }

        protected override void RegisterEventListeners()
        {
            base.RegisterEventListeners();
            btn_confirm.TouchEnd += ConfirmTouchEndHandler;
            btn_cancel.TouchEnd += CancelTouchEndHandler;
        }

        protected override void UnregisterEventListeners()
        {
            base.UnregisterEventListeners();
            btn_confirm.TouchEnd -= ConfirmTouchEndHandler;
            btn_cancel.TouchEnd -= CancelTouchEndHandler;
        }

        private void ConfirmTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Close(PopUpAnswer.PopUpAction.Confirm);
        }

        private void CancelTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Close(PopUpAnswer.PopUpAction.Cancel);
        }

        /// <summary>
        /// The pop-up is hidden and detached before OnClosed runs, so the handler finds it already
        /// off the display list. The answer carries the param's ItemVO, or null when no param was
        /// set.
        /// </summary>
        private void Close(PopUpAnswer.PopUpAction action)
        {
            Hide();
            // Parent is null when the pop-up was never added; then only the callback follows.
            Parent?.RemoveChild(this);
            OnClosed?.Invoke(this, new PopUpAnswer { Action = action, Params = _param?.ItemVO });
        }
    }
}
