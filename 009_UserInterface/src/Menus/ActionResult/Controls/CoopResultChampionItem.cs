/*
 * Extends the champion portrait card with three text lines for a co-op result: the champion's name
 * and level, the death count, and the revive count. The constructor creates and positions the
 * fields and adds them through base.AddChild. It sets no text, so the caller fills the public
 * fields after construction. Mouse handling is turned off for the card itself.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Events;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Config;
using UserInterface.Components;
using UserInterface.Utilities;
using UserInterface.Managers;

namespace UserInterface.Menus.ActionResult.Controls
{
    public class CoopResultChampionItem : ChampionPortraitItem
    {
        #region Members

        /// <summary>
        /// asset looks like: "Kate (lvl 35)"
        /// </summary>
        public TextBase NameAsset;
        /// <summary>
        /// "Death: 2"
        /// </summary>
        public TextBase DeathAsset;
        /// <summary>
        /// "Revive: 0"
        /// </summary>
        public TextBase ReviveAsset;
        #endregion

        #region Init & Destroy

        public CoopResultChampionItem()
            : base()
        {
            // All three fields share X 80 and width 235 and are stacked at Y -100, -30 and 20, so
            // they form one left-aligned column.
            NameAsset = new TextBase();
            NameAsset.Name = "tf_name";
            NameAsset.FontName = "BebasNeue";
            NameAsset.FontSize = 50;
            NameAsset.TextColor = 0xEAECF6;
            NameAsset.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Left;
            NameAsset.X = 80;
            NameAsset.Y = -100;
            NameAsset.Width = 235;
            base.AddChild(NameAsset);

            // The death and revive lines use a smaller 35 size and a paler color than the name
            // line.
            DeathAsset = new TextBase();
            DeathAsset.Name = "tf_death";
            DeathAsset.FontName = "BebasNeue";
            DeathAsset.FontSize = 35;
            DeathAsset.TextColor = 0xA1BFFE;
            DeathAsset.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Left;
            DeathAsset.X = 80;
            DeathAsset.Y = -30;
            DeathAsset.Width = 235;
            base.AddChild(DeathAsset);

            ReviveAsset = new TextBase();
            ReviveAsset.Name = "tf_revive";
            ReviveAsset.X = 80;
            ReviveAsset.Y = 20;
            ReviveAsset.FontName = "BebasNeue";
            ReviveAsset.FontSize = 35;
            ReviveAsset.TextColor = 0xA1BFFE;
            ReviveAsset.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Left;
            ReviveAsset.Width = 235;
            base.AddChild(ReviveAsset);

            // Turns off mouse interaction on the card itself.
            MouseEnabled = false;
        }

        #endregion
    }
}
