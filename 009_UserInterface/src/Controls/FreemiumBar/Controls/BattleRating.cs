/*
 * Shows a battle rating number over a background image, and widens that background when the text
 * gets too wide. Setting BattleRatingAmount redraws the text, then rebuilds the background to
 * match the new text width.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;

using UserInterface.Components;
using UserInterface.Assets;
using UserInterface.Utilities;

namespace UserInterface.Controls.FreemiumBar.Controls
{
    public class BattleRating : Sprite, IFastAccess
    {
        #region Private Fields

        private int _battleRatingAmount;
        private Sprite battleRatingBg;
        #endregion

        #region Public Fields

        /// <summary>
        /// Every assignment calls RefreshText, even when the value is unchanged.
        /// </summary>
        public int BattleRatingAmount 
        { get { return _battleRatingAmount; }
            set 
            {
                _battleRatingAmount = value;
                RefreshText();
            }
        }
        /// <summary>
        /// Read only inside RefreshText, so a change takes effect at the next BattleRatingAmount
        /// assignment.
        /// </summary>
        public bool ShowPlus{ get; set; }

        private TextBase tf_battleRating;
        public TextBase Textfield {get { return tf_battleRating; }}

        public uint DefaultTextColor { get; private set; }
        #endregion

        #region Constructors
        public BattleRating()
        {
            DefaultTextColor = 0xFFF3B3;
            #region battleRatingBg
            battleRatingBg = new Sprite();
            battleRatingBg.AddChild(new NineSliceBase(commonMisc.icon_gearScore_big, 302, 151, 2));
            battleRatingBg.Name = "battleRatingBg";
            // The background is drawn at 60% size.
            battleRatingBg.ScaleX = battleRatingBg.ScaleY = .6f;
            AddChild(battleRatingBg);
            #endregion

            tf_battleRating = new TextBase();
            tf_battleRating.Name = "tf_battleRating";
            tf_battleRating.X = 83;
            tf_battleRating.Y = 47;
            tf_battleRating.FontSize = 40;
            tf_battleRating.TextColor = DefaultTextColor;
            tf_battleRating.FontName = "LatinTitle";
            tf_battleRating.Width = 230;
            tf_battleRating.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Left;
            tf_battleRating.UseDefaultShadow = false;
            // Stays empty until BattleRatingAmount is first set.
            tf_battleRating.Text = "";
            AddChild(tf_battleRating);
        }
        #endregion
        private void RefreshText()
        {
            // The plus sign is added only for positive amounts with ShowPlus on, so zero and
            // negative values never get one.
            tf_battleRating.Text = (ShowPlus && _battleRatingAmount > 0 ? "+" : "") + TextUtilities.FormatNumber(_battleRatingAmount, 5, 0, 1);
            // The old nine-slice is removed first, so the background always holds exactly one.
            battleRatingBg.RemoveAllChildren();
            // Text wider than 55 widens the nine-slice beyond its base 302: for example, a
            // TextWidth of 80 gives (80 - 55) * 1.6 + 302 = 342.
            if (tf_battleRating.TextWidth > 55)
                battleRatingBg.AddChild(new NineSliceBase(commonMisc.icon_gearScore_big, (tf_battleRating.TextWidth - 55) * 1.6f + 302, 151, 2));
            else
                battleRatingBg.AddChild(new NineSliceBase(commonMisc.icon_gearScore_big, 302, 151, 2));
        }
    }
}
