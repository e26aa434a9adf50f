/*
 * Draws a fixed grey 400 by 150 rounded panel with one bottom-centred, white text field whose
 * content is read and written through BossName.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Config;

namespace UserInterface.Debug.Menus.DungeonBoss.Controls
{
    internal class DungeonBossItem : ButtonBase
    {
        private TextBase _bossNameText;

        #region AccessProperties

        public string BossName
        {
            get { return _bossNameText.Text; }
            set { _bossNameText.Text = value; }
        }

        #endregion

        public DungeonBossItem()
        {
            #region Background

            // The background is held only in a local variable, so nothing redraws it later and its
            // colour stays fixed.
            Sprite mc_background = new Sprite();
            mc_background.Name = "mc_background";
            mc_background.Graphics.BeginFill(Color32.ParseHex("575351"));
            mc_background.Graphics.DrawRoundRect(0, 0, 400, 150, 15, 15);
            mc_background.Graphics.EndFill();
            AddChild(mc_background);

            #endregion

            #region BossNameText

            // 10-pixel margins on each side give the 380 by 130 text area inside the 400 by 150
            // panel.
            _bossNameText = new TextBase();
            _bossNameText.Name = "bossNameText";
            _bossNameText.X = 10;
            _bossNameText.Y = 10;
            _bossNameText.Width = 380;
            _bossNameText.Height = 130;
            _bossNameText.Text = "Boss Name";
            _bossNameText.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.CENTER;
            _bossNameText.VAlign = Ixtarex.Engine.UI.Flash.Text.TextFormatVAlign.BOTTOM;
            _bossNameText.TextColor = 0xFFFFFF;
            AddChild(_bossNameText);

            #endregion
        }
    }
}
