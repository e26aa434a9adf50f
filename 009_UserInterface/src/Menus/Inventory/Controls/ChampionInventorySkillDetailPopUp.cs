/*
 * Builds a modal pop-up showing one skill's extended details: a stretchable background, a
 * localized title, a close button, a non-interactive skill item and a multiline description. The
 * constructor lays everything out, sizes the background's height to the rendered description, and
 * then centres the content on screen. The close button's touch handler is attached and detached
 * through the base class's register and unregister hooks, and tapping it detaches the pop-up from
 * its parent.
 */
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using Ixtarex.Aspects;

namespace UserInterface.Menus.Inventory.Controls {
    [FastAccess]
    public class ChampionInventorySkillDetailPopUp : PopUp {
        private NineSliceBase mc_background;
        private TextBase tf_title;
        private TextBase tf_skillDetail;
        private SimpleButton btn_close;
        private ChampionSkillDetailItem mc_skillItem;

        public ChampionInventorySkillDetailPopUp(SkillVO skillVo) {
            BlockerAlpha = 0.9f;

            mc_background = new NineSliceBase(menuPopup.popup_strechable);
            mc_background.Name = "mc_background";
            mc_content.AddChild(mc_background);

            // Title
            tf_title = new TextBase();
            tf_title.Name = "tf_title";
            tf_title.FontName = "BebasNeue";
            tf_title.FontSize = 60;
            // The title spans the background's width as it is now; the background is later resized
            // only in height, so this width stays in step.
            tf_title.Width = mc_background.Width;
            tf_title.Y = 78;
            tf_title.TextColor = 0xEAECF6;
            tf_title.Filters = TextColors.DeepBlueShadowLarge;
            tf_title.StringID = "menu.popup_skill_advanced_title";
            mc_content.AddChild(tf_title);

            // Button close
            btn_close = new SimpleButton(commonButton.button_close, true);
            btn_close.Name = "btn_close";
            btn_close.ScaleX = 0.75f;
            btn_close.ScaleY = 0.75f;
            // Keeps the close button 80 units in from the background's right edge.
            btn_close.X = mc_background.Width - 80;
            btn_close.Y = 80;
            btn_close.SfxTouchEnd = "sfx_ui_back";
            mc_content.AddChild(btn_close);

            mc_skillItem = new ChampionSkillDetailItem(skillVo);
            mc_skillItem.Name = "mc_skillItem";
            // Turning off mouse input on the item and its children keeps it from catching touches
            // meant for the pop-up.
            mc_skillItem.MouseChildren = false;
            mc_skillItem.MouseEnabled = false;
            mc_skillItem.X = 250;
            mc_skillItem.Y = 190;
            mc_content.AddChild(mc_skillItem);

            // Skill name and description
            tf_skillDetail = new TextBase();
            tf_skillDetail.Name = "tf_skillDescription";
            tf_skillDetail.X = 70;
            tf_skillDetail.Y = 405;
            tf_skillDetail.Width = 860;
            tf_skillDetail.FontName = "Roboto";
            tf_skillDetail.FontSize = 30;
            tf_skillDetail.TextColor = 0x9698F4;
            tf_skillDetail.Align = TextFormatAlign.Center;
            tf_skillDetail.VAlign = TextFormatVAlign.Top;
            tf_skillDetail.AntiSpillType = AntiSpillType.NoAntiSpill;
            tf_skillDetail.Multiline = true;
            tf_skillDetail.UseDefaultShadow = false;

            mc_content.AddChild(tf_skillDetail);
            // string.Replace swaps every "_desc" in the id, not only a trailing one.
            string detailLocId = skillVo.DescriptionLocId.Replace("_desc", "_details"); //Ex: "htl_sk_stones_at3_areaDamage_desc" to  "htl_sk_stones_at3_areaDamage_details"
            tf_skillDetail.Text = LocalizationManager.ParseStringID(detailLocId, skillVo.DescVariables);

            // This has to run after Text is set so TextHeight reflects the parsed description;
            // with a TextHeight of 200, the height becomes 405 + 200 + 60 = 665.
            mc_background.ResizedHeight = tf_skillDetail.Y + tf_skillDetail.TextHeight + 60;
            // Centring has to come after the resize, because mc_content's Width and Height include
            // the resized background; the Y position is then pushed 20 units below centre.
            mc_content.X = Global.Master.Center.X - mc_content.Width * 0.5f;
            mc_content.Y = Global.Master.Center.Y - mc_content.Height * 0.5f + 20;
        }

        public override void Show() {
            base.Show();
        }

        protected override void RegisterEventListeners() {
            base.RegisterEventListeners();
            // Each subscription here is paired with the removal in UnregisterEventListeners, so
            // the handler is not attached twice.
            btn_close.TouchEnd += CloseBtnTouchEndHandler;
        }

        protected override void UnregisterEventListeners() {
            base.UnregisterEventListeners();
            btn_close.TouchEnd -= CloseBtnTouchEndHandler;
        }

        private void CloseBtnTouchEndHandler(object sender, TouchEventArgs touchEvent) {

            // If the pop-up has already been detached, a tap does nothing.
            if (Parent != null) {
                Parent.RemoveChild(this);
            }

        }
    }
}
