/*
 * Shows one rolled gear result as an icon with a text line beside it. The constructor builds both
 * children once, and RefreshData fills them from a GearVO: it loads the rune bitmap, sets the
 * gear-set string ID and tints the icon by rarity.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;

namespace UserInterface.Menus.Shop.Controls
{
    class CrateGachaRolledGearItem : Sprite, IFastAccess
    {
        private AssetBase mc_gearSet;
        private TextBase tf_gearSet;
        
        public CrateGachaRolledGearItem()
            : base()
        {
            mc_gearSet = new AssetBase();
            mc_gearSet.Name = "mc_runeIcon";
            this.AddChild(mc_gearSet);

            tf_gearSet = new TextBase();
            tf_gearSet.Name = "tf_bonus";
            tf_gearSet.X = 65f;
            tf_gearSet.Y = 28f;
            tf_gearSet.Width = 150f;
            tf_gearSet.FontName = "Roboto";
            tf_gearSet.FontSize = 30;
            tf_gearSet.TextColor = 0xEAECF6;
            tf_gearSet.UseDefaultShadow = false;
            tf_gearSet.Align = TextFormatAlign.Left;
            this.AddChild(tf_gearSet);
        }

        public void RefreshData(GearVO gearVO)
        {
            // The rune path is resolved under the "_loaded/" folder, so a GearRunePath of "a.png"
            // loads "_loaded/a.png", and the icon is then drawn at half size.
            mc_gearSet.LoadBitmap(string.Format("_loaded/{0}", gearVO.GearRunePath));
            mc_gearSet.ScaleX = 0.5f;
            mc_gearSet.ScaleY = 0.5f;

            // The key is built from the set type's ToString(), so a set type named X maps to
            // "gear.gear_set_X".
            tf_gearSet.StringID = "gear.gear_set_" + gearVO.GearSetType.ToString();

            // Only rarities 0 to 4 are tinted here, and any other value applies no tint in this
            // call.
            switch (gearVO.CurrentRarity)
            {
                case 0:
                    Utilities.Colorize.Tint(mc_gearSet, 0x7F7F7F, 100);
                    break;
                case 1:
                    Utilities.Colorize.Tint(mc_gearSet, 0x01A94F, 100);
                    break;
                case 2:
                    Utilities.Colorize.Tint(mc_gearSet, 0x17A2C5, 100);
                    break;
                case 3:
                    Utilities.Colorize.Tint(mc_gearSet, 0xD238EB, 100);
                    break;
                case 4:
                    Utilities.Colorize.Tint(mc_gearSet, 0xE3871A, 100);
                    break;
                default:
                    break;
            }
        }
    }
}
