/*
 * Builds a button showing the castle bitmap centred on its origin, with a black label strip
 * reading "YOUR CASTLE" placed relative to the bitmap's top left corner. All parts are added once
 * in the constructor and never change afterwards.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;

namespace UserInterface.Debug.Menus.MultiplayerMap.Controls
{
	#region Using Directives

    using Ixtarex.Engine;
    using UserInterface.Utilities;
    using UserInterface.Assets;

	#endregion
	
	internal class MultiplayerMapYourCastle : ButtonBase
    {
        #region Fields

        private Sprite _labelBackground;
        private Sprite _levelLabel;
        private TextBase _levelText;

        #endregion

        #region Constructors

		public MultiplayerMapYourCastle()
		{
			#region Argument Validation


            #endregion

            #region Set Fields

            #region Set layout

                var background = new BitmapBase(debug.MultiplayerMapYourCastle);
                background.Name = "background";
                // Negative half sizes put the bitmap's centre on the button origin; a 300 by 200
                // bitmap, for example, lands at X -150, Y -100.
                background.X = background.Width / -2.0f;
                background.Y = background.Height / -2.0f;
                AddChild(background);
                _levelLabel = new Sprite();
                _levelLabel.Name = "levelLabel";
                // Label offsets count from the bitmap's top left corner, so the label sits 8 left
                // of its left edge and 140 below its top.
                _levelLabel.X = -8 + background.Width / -2.0f;
                _levelLabel.Y = 140 + background.Height / -2.0f;
                AddChild(_levelLabel);
                
                // The 200 by 50 black backing matches the text's width of 200, so centred text
                // sits over the middle of the strip.
                _labelBackground = Draw.DrawRectangle(0, 0, 200, 50, 0x000000, null);
                _labelBackground.Name = "labelBackground";
                _labelBackground.X = 0;
                _labelBackground.Y = 0;
                _levelLabel.AddChild(_labelBackground);

                _levelText = new TextBase();
                _levelText.Name = "levelText";
                _levelText.X = 0;
                // Y 5 lowers the 36 point text inside the 50 tall backing.
                _levelText.Y = 5;
                _levelText.Width = 200;
                _levelText.FontSize = 36;
                _levelText.Align = TextFormatAlign.CENTER;
                _levelText.VAlign = TextFormatVAlign.CENTER;
                _levelText.TextColor = 0xffffff;
                _levelText.Text = "YOUR CASTLE";
                _levelLabel.AddChild(_levelText);

            #endregion
            #endregion
            
            #region Epilogue

            #endregion
		}

        #endregion
	}
}
