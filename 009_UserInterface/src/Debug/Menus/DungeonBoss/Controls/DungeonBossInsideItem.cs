/*
 * Draws a 600 by 150 rounded panel with three text fields: level, difficulty and energy cost. The
 * panel's fill colour follows an element value. The text properties write straight into their
 * fields, and Level and EnergyCost add a label prefix. Setting Element stores the value and
 * redraws the background in that element's colour, inserting it beneath the existing text fields.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Config;

namespace UserInterface.Debug.Menus.DungeonBoss.Controls
{
    internal class DungeonBossInsideItem : ButtonBase
    {
        private TextBase _levelText;
        private TextBase _difficultyText;
        private TextBase _energyText;
        /// <summary>
        /// Kept only so the getter can return it; the colour is worked out from it each time
        /// SetElement runs.
        /// </summary>
        private Game.Element _element;
        private Sprite _background;

        #region AccessProperties

        /// <summary>
        /// Stored verbatim, unlike Level and EnergyCost, which add a prefix.
        /// </summary>
        public string Difficulty
        {
            get { return _difficultyText.Text; }
            set { _difficultyText.Text = value; }
        }

        /// <summary>
        /// The getter returns the displayed text, prefix included: setting "5" reads back as "Lv
        /// 5".
        /// </summary>
        public string Level
        {
            get { return _levelText.Text; }
            set { _levelText.Text = "Lv " + value; }
        }

        /// <summary>
        /// As with Level, setting "3" reads back as "Energy 3".
        /// </summary>
        public string EnergyCost
        {
            get { return _energyText.Text; }
            set { _energyText.Text = "Energy " + value; }
        }

        /// <summary>
        /// Every assignment rebuilds the background sprite, even when the value has not changed.
        /// </summary>
        public Game.Element Element
        {
            get { return _element; }
            set
            {
                _element = value;
                SetElement();
            }
        }

        #endregion

        public DungeonBossInsideItem()
        {
            #region Background

            // The starting fill is the same neutral colour that SetElement uses for unmatched
            // elements.
            _background = new Sprite();
            _background.Name = "background";
            _background.Graphics.BeginFill(Color32.ParseHex("575351"));
            _background.Graphics.DrawRoundRect(0, 0, 600, 150, 15, 15);
            _background.Graphics.EndFill();
            AddChild(_background);

            #endregion

            #region LevelText

            // The level text fills a 100-pixel column at the left edge, centred both ways.
            _levelText = new TextBase();
            _levelText.Name = "levelText";
            _levelText.X = 10;
            _levelText.Y = 10;
            _levelText.Width = 100;
            _levelText.Height = 130;
            _levelText.Text = "10";
            _levelText.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.CENTER;
            _levelText.VAlign = Ixtarex.Engine.UI.Flash.Text.TextFormatVAlign.CENTER;
            _levelText.TextColor = 0xFFFFFF;
            _levelText.UseDefaultShadow = true;
            AddChild(_levelText);

            #endregion

            #region DifficultyText

            _difficultyText = new TextBase();
            _difficultyText.Name = "difficultyText";
            _difficultyText.X = 110;
            _difficultyText.Y = 10;
            _difficultyText.Width = 380;
            _difficultyText.Height = 90;
            _difficultyText.Text = "Boss Name";
            _difficultyText.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.LEFT;
            _difficultyText.VAlign = Ixtarex.Engine.UI.Flash.Text.TextFormatVAlign.BOTTOM;
            _difficultyText.TextColor = 0xFFFFFF;
            _difficultyText.UseDefaultShadow = true;
            AddChild(_difficultyText);

            #endregion

            #region EnergyText

            // This field spans the full width inside 10-pixel margins, so its bottom-centred text
            // is laid out over the same area as the other two fields.
            _energyText = new TextBase();
            _energyText.Name = "energyText";
            _energyText.X = 10;
            _energyText.Y = 10;
            _energyText.Width = 580;
            _energyText.Height = 130;
            _energyText.Text = "Boss Name";
            _energyText.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.CENTER;
            _energyText.VAlign = Ixtarex.Engine.UI.Flash.Text.TextFormatVAlign.BOTTOM;
            _energyText.TextColor = 0xFFFFFF;
            _energyText.UseDefaultShadow = true;
            AddChild(_energyText);

            #endregion
        }

        /// <summary>
        /// Maps the element to a hex fill colour, then swaps in a newly drawn background of the
        /// same size and corner radius as the one built in the constructor.
        /// </summary>
        private void SetElement()
        {
            string color = "575351";
            switch (_element)
            {
                case Game.Element.Fire:
                    color = "fe8388";
                    break;
                case Game.Element.Nature:
                    color = "71fa8e";
                    break;
                case Game.Element.Water:
                    color = "72c0fa";
                    break;
                case Game.Element.Light:
                    color = "fef382";
                    break;
                case Game.Element.Dark:
                    color = "c885fe";
                    break;
                // Any element without its own case, and the initial default value, gets the
                // neutral grey.
                default:
                    color = "575351";
                    break;
            }

            // The old sprite is removed first so that only one background child exists after each
            // call.
            RemoveChild(_background);

            _background = new Sprite();
            _background.Name = "background";
            _background.Graphics.BeginFill(Color32.ParseHex(color));
            _background.Graphics.DrawRoundRect(0, 0, 600, 150, 15, 15);
            _background.Graphics.EndFill();
            // Index 0 keeps the new background beneath the text fields, which were added after the
            // first background.
            AddChildAt(_background, 0);
        }
    }
}
