/*
 * Adds a player name label to the champion portrait item: left-aligned text at X 80, Y -100
 * relative to the item, which PlayerName reads and writes directly without keeping any separate
 * copy.
 */
using Ixtarex.Engine.UI.Flash.Filters;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.ChampionPortraitItem;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Menus.ActionResult.Controls {
    [Fast]
    public class MobaRewardChampionPortraitItem : ChampionPortraitItem {
        private TextBase tf_playerName;

        public string PlayerName {
            get { return tf_playerName.Text; }
            set { tf_playerName.Text = value; }
        }

        public MobaRewardChampionPortraitItem() {
            tf_playerName = new TextBase();
            tf_playerName.Name = "tf_playerName";
            tf_playerName.FontName = "BebasNeue";
            tf_playerName.FontSize = 40;
            tf_playerName.Align = TextFormatAlign.LEFT;
            tf_playerName.TextColor = 0xEAECF6;
            tf_playerName.Width = 220;
            tf_playerName.X = 80;
            tf_playerName.Y = -100;
            AddChild(tf_playerName);

            // Mouse input is turned off for the item itself, so it does not take pointer events as
            // a control.
            MouseEnabled = false;
        }
    }
}
