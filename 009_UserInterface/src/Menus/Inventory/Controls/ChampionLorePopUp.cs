/*
 * Shows a champion's lore in a pop-up that slides in from the left over a fading backdrop. Init
 * lays out the backdrop, the frame, the title, a scrolling text pane with two arrow markers and a
 * close button. It then fills the pane from localized strings found by numbered key. Show and Hide
 * run paired tweens on the content and the backdrop. The public IsOpening, IsClosing and IsClosed
 * flags follow those tweens, so callers can tell which phase the pop-up is in. Hide, reached from
 * the close button, ends by detaching the pop-up from its parent.
 */
namespace UserInterface.Menus.Inventory.Controls
{
    using System;
    using System.Collections.Generic;
    using Bridges.PlayerProfile.VO;
    using Components;
    using Config;
    using Api = Ixtarex.Engine.UI.Flash;
    using Assets = UserInterface.Assets;
    using Aspects = Ixtarex.Aspects;
    using Utilities;
    using Managers;

    using Display = Ixtarex.Engine.UI.Flash.Display;
    using Text = Ixtarex.Engine.UI.Flash.Text;
    using List = Ixtarex.Engine.UI.Controls.List;

    using UserInterface.Controls.CommonButtons;

    public class ChampionLorePopUp : PopUp
    {
        /// <summary>
        /// Set once by the constructor; GenerateParagraph reads its HeroID to build lore keys.
        /// </summary>
        private ChampionVO _championVo;

        private Display.Sprite mc_mask;

        private BitmapBase mc_background;
        private TextBase tf_title;
        private TextPaneBase list_text;

        private CloseButton btn_close;
        private BitmapBase mc_arrowTop;
        private BitmapBase mc_arrowBottom;



        /// <summary>
        /// Set true by Show and cleared in OnShownHandler when the backdrop fade ends.
        /// </summary>
        public bool IsOpening { get; set; }

        /// <summary>
        /// Set true by Hide and cleared in OnHiddenHandler, which also sets IsClosed.
        /// </summary>
        public bool IsClosing { get; set; }

        /// <summary>
        /// Set true only by OnHiddenHandler; Show does not clear it.
        /// </summary>
        public bool IsClosed { get; set; }




        public ChampionLorePopUp(ChampionVO championVo) : base()
        {
            this.Name = "mc_championLorePopUp";
            _championVo = championVo;
        }



        /// <summary>
        /// Builds the children in stacking order: the backdrop goes first so it sits under the
        /// frame, then the text and arrows, and the close button goes last, on top.
        /// GenerateParagraph must run after list_text exists, because it writes list_text.Lines.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            
            #region Background + Blocker

            // The inherited blocker is cleared and redrawn as one flat rectangle, then moved into
            // mc_content so it slides with the content. Mouse input is turned off on the blocker
            // and its children.
            this.mc_blocker.Graphics.Clear();
            Draw.DrawRectangle(-102, -100, 1074, 1110, 0x202642, mc_blocker);
            this.mc_blocker.MouseEnabled = false;
            this.mc_blocker.MouseChildren = false;
            this.mc_content.AddChild(this.mc_blocker);

            #endregion

            #region Outer Frame
            mc_background = new BitmapBase(Assets.menuCollectionBook.collectionBook_frame_lore);
            mc_background.Name = "mc_background";
            mc_background.MouseChildren = false;
            mc_background.MouseEnabled = false;
            mc_content.AddChild(mc_background);
            #endregion

            #region Champion Name
            tf_title = new TextBase();
            tf_title.Name = "tf_title";
            tf_title.MouseEnabled = false;
            // Reads the frame bitmap's width, so the frame must already be built; the title then
            // spans the frame's width.
            tf_title.Width = mc_background.Width;
            tf_title.Y = 70;
            tf_title.FontName = "BebasNeue";
            tf_title.FontSize = 80;
            tf_title.TextColor = 0xEAECF6;
            tf_title.Filters = TextColors.DeepBlueShadowLarge;
            tf_title.StringID = "menu.collection_book_lore_title";
            mc_content.AddChild(tf_title);

            #endregion

       #region Description

            Api.Geom.Rectangle scrollRect = new Api.Geom.Rectangle(30, 0, 800, 775);
            Ixtarex.Engine.UI.Controls.ListSettings listSettings = new Ixtarex.Engine.UI.Controls.ListSettings(new List.TopAlignedList(), typeof(TextBase), scrollRect,
                scrollRect, 1f, 1, 0f, 0f, false, 0.1f, 0.1f, 0.75f, 20f);
            list_text = new TextPaneBase(listSettings);           
            list_text.Name = "list_text";
            list_text.Y = 160;
            list_text.LineSpacing = 10;

            list_text.PreventsTouchEndPropagation = true;
            list_text.AddMask();
            list_text.AutoScrollSpeed = 0f;
            list_text.Setting.ToNearestMultiplier = 0f;
            mc_content.AddChild(list_text);


            mc_arrowTop = new BitmapBase(Assets.menuGacha.gacha_separator);
            mc_arrowTop.Name = "mc_arrowTop";
            mc_arrowTop.X = 425;
            mc_arrowTop.Y = 150;
            mc_arrowTop.Center(0.5f);
            // Both arrows use the same separator bitmap; turning the top one by 180 makes it face
            // the opposite way from the bottom one, marking the upper and lower ends of the text
            // pane.
            mc_arrowTop.RotationZ = 180;
            mc_content.AddChild(mc_arrowTop);


            mc_arrowBottom = new BitmapBase(Assets.menuGacha.gacha_separator);
            mc_arrowBottom.Name = "mc_arrowBottom";
            mc_arrowBottom.Center(0.5f);
            mc_arrowBottom.X = 425;
            mc_arrowBottom.Y = 945;
            mc_content.AddChild(mc_arrowBottom);

            GenerateParagraph();

            #endregion


            #region Close Button

            btn_close = new CloseButton(Assets.commonButton.button_close, 0.85f);
            btn_close.Name = "btn_close";
            btn_close.X = 790;
            btn_close.Y = 75;
            mc_content.AddChild(btn_close);

            #endregion            

            mc_content.Y = 144;



            this.btn_close.TouchEnd += this.CloseTouchEndHandler;
        }



        /// <summary>
        /// Collects lore lines by probing numbered keys until one is missing. The hero prefix is
        /// the HeroID text before its first underscore, or the whole ID when there is no
        /// underscore. The counter is padded to at least two digits, so HeroID "knight_red" yields
        /// lore.knight_lore01, lore.knight_lore02 and so on, and the tenth key ends in lore10.
        /// </summary>
        private void GenerateParagraph()
        {

            List<string> loreParts = new List<string>();
            int keyID = 1;            

            while (true)
            {
                string loreKey = string.Format("lore.{0}_lore{1}", _championVo.HeroID.Split('_')[0], keyID.ToString("D2"));
                string loreValue = LocalizationManager.FromStringID(loreKey);

                // LocalizationManager returning the key unchanged is taken as a missing entry and
                // ends the loop. If the very first key is missing, the pane gets an empty array.
                if (loreKey == loreValue)
                {
                    break;              
                }

                loreParts.Add(loreValue);
                // Two empty lines after each part leave a visible gap between paragraphs.
                loreParts.Add("");
                loreParts.Add("");

                keyID++;
                
            }
            list_text.Lines = loreParts.ToArray();
        }



        protected override void Destroy()
        {
            // The close handler subscribed in Init is removed before the base teardown runs.
            this.btn_close.TouchEnd -= this.CloseTouchEndHandler;
            base.Destroy();
        }

        private void CloseTouchEndHandler(object sender, Api.Display.TouchEventArgs touchEvent)
        {
            this.Hide();
        }

        private void OnShownHandler(ITween tween, object param)
        {
            this.IsOpening = false;
        }

        /// <summary>
        /// Runs when the backdrop fade-out ends; the parent check allows for the pop-up having been
        /// detached already.
        /// </summary>
        private void OnHiddenHandler(ITween tween, object param)
        {
            if (this.Parent != null)
            {
                this.Parent.RemoveChild(this);
            }
            this.IsClosing = false;
            this.IsClosed = true;
        }


        /// <summary>
        /// Places the content its own width plus 300 to the left of zero, so it starts off-screen,
        /// then tweens it to x 102 while the backdrop fades from 0 to 1. The backdrop tween is
        /// twice as long and carries the completion callback, so IsOpening clears only after both
        /// tweens have had time to finish.
        /// </summary>
        public override void Show()
        {
            this.mc_blocker.Alpha = 0;
            this.mc_content.X = -this.mc_content.Width - 300;

            TweenLite.To(this.mc_content, 150,
                new TweenLiteArgs(x: 102
                    ));

            TweenLite.To(this.mc_blocker, 300, new TweenLiteArgs(alpha: 1, onComplete: this.OnShownHandler));

            this.Visible = true;
            this.IsOpening = true;
        }

        /// <summary>
        /// Mirrors Show: the content slides back to its off-screen x and the backdrop fades out.
        /// OnHiddenHandler, fired by the longer backdrop tween, then removes the pop-up and sets
        /// the closed flags. Visible is left as it is.
        /// </summary>
        public override void Hide()
        {
            TweenLite.To(this.mc_content, 150,
                new TweenLiteArgs(x: -this.mc_content.Width - 300
                    ));

            TweenLite.To(this.mc_blocker, 300, new TweenLiteArgs(alpha: 0, onComplete: this.OnHiddenHandler));

            this.IsClosing = true;
        }

    }
}
