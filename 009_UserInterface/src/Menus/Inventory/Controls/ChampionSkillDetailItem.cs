/*
 * Builds one skill entry for a champion's detail view from a SkillVO. The entry is a content
 * sprite holding the skill's name text, an empty holder sprite, a skill icon item and a tinted
 * glow ring placed behind the icon. Everything is set up in the constructor, and the class has no
 * other behavior.
 */
using UserInterface.Bridges.PlayerProfile.VO;
using Api = Ixtarex.Engine.UI.Flash;
using Assets = UserInterface.Assets;
using Utilities = UserInterface.Utilities;

using Display = Ixtarex.Engine.UI.Flash.Display;
using Text = Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Aspects;
using UserInterface.Components;

namespace UserInterface.Menus.Inventory.Controls
{
    class ChampionSkillDetailItem : Display.Sprite
    {

        private Display.Sprite mc_content;
        private TextBase tf_skillName;
        private Display.Sprite mc_amountHolder;
        private ChampionInventorySkillItem mc_skillItem;
        private BitmapBase mc_ring;

        public ChampionSkillDetailItem(SkillVO skillVo)
        {
            mc_content = new Display.Sprite();
            mc_content.Name = "mc_content";
            this.AddChild(mc_content);

            tf_skillName = new TextBase();
            tf_skillName.Name = "tf_skillName";


            // The name box is 450 wide and starts at x 215, so the centered text sits around x
            // 440.
            tf_skillName.Width = 450f;
            tf_skillName.X = 215f;
            tf_skillName.Y = 90;
            tf_skillName.FontName = "BebasNeue";
            tf_skillName.FontSize = 50;
            tf_skillName.TextColor = 0xEAECF6;
            tf_skillName.Align = Text.TextFormatAlign.Center;
            tf_skillName.UseDefaultShadow = false;
            tf_skillName.IsUpperCase = true;
            mc_content.AddChild(tf_skillName);


            mc_amountHolder = new Display.Sprite();
            mc_amountHolder.Name = "mc_amountHolder";

            mc_amountHolder.X = 235f;
            mc_amountHolder.Y = 100;
            mc_content.AddChild(mc_amountHolder);


            mc_skillItem = new ChampionInventorySkillItem();
            mc_skillItem.Name = "mc_skillItem";
            mc_skillItem.SkillVO = skillVo;

            // The ring is added before the skill item so the item is drawn over it. The ring's
            // center is placed at the item's midpoint, read from the item's size after SkillVO is
            // assigned, and it is shrunk to a tenth of its size.
            mc_ring = new BitmapBase(Assets.menuMain.fx_circle_falloff);
            mc_ring.Name = "mc_ring";
            mc_ring.Center(0.5f);
            Utilities.Colorize.Tint(mc_ring, 0xFDFF77, 100);
            mc_ring.ScaleX = mc_ring.ScaleY = 0.1f;
            mc_ring.X = mc_skillItem.Width * 0.5f;
            mc_ring.Y = mc_skillItem.Height * 0.5f;
            mc_content.AddChild(mc_ring);
            
            
            mc_content.AddChild(mc_skillItem);


            // The name is set last, from the skill's localization ID; IsUpperCase shows it in
            // capitals.
            tf_skillName.StringID = skillVo.LocId;
        }
    }
}
