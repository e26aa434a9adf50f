/*
 * Shows a kill-race score frame with the player's and opponent's scores and hero portraits. The
 * constructor builds every child once, and the public properties afterwards only push changed
 * values into them. The background frame goes in first so that the texts and portraits added after
 * it are layered on top. The opponent portrait is mirrored by SetAsOpponent.
 */
using Game;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Managers;
using Ixtarex.Aspects;

namespace UserInterface.Menus.HUD.Controls
{
    public class HUDKillRaceScore : ContainerBase
    {
        #region Public

        /// <summary>
        /// The setter returns early on an unchanged value, so repeated assignments don't rewrite
        /// the text. The backing field starts at -1, so a first assignment of 0 still writes "0".
        /// </summary>
        public int PlayerScore
        {
            get
            {
                return _playerScore;
            }

            set
            {
                if (_playerScore == value)
                {
                    return;
                }

                _playerScore = value;

                // The text is the plain decimal form of the score, so 12 shows as "12".
                tf_playerScore.Text = _playerScore.ToString();
            }
        }

        /// <summary>
        /// Works the same way as PlayerScore but for the right-hand text field. It also starts at
        /// -1, so the first real value is always written.
        /// </summary>
        public int OpponentScore
        {
            get
            {
                return _opponentScore;
            }

            set
            {
                if (_opponentScore == value)
                {
                    return;
                }

                _opponentScore = value;

                tf_opponentScore.Text = _opponentScore.ToString();
            }
        }

        /// <summary>
        /// Starts as null, so the first non-null ID is always forwarded. The string == check
        /// compares by value, so the same ID sent again does not touch the portrait.
        /// </summary>
        public string PlayerHeroID
        {
            get
            {
                return _playerHeroID;
            }

            set
            {
                if (_playerHeroID == value)
                {
                    return;
                }

                _playerHeroID = value;

                // The portrait control receives the ID and decides what to show for it.
                mc_playerPortrait.HeroID = _playerHeroID;
            }
        }

        public string OpponentHeroID
        {
            get
            {
                return _opponentHeroID;
            }

            set
            {
                if (_opponentHeroID == value)
                {
                    return;
                }

                _opponentHeroID = value;

                mc_opponentPortrait.HeroID = _opponentHeroID;
            }
        }
        #endregion

        #region Constructor
        public HUDKillRaceScore()
        {
            // The frame asset sets the overall size; the texts and portraits below are placed in
            // its coordinates.
            mc_background = new AssetBase(menuHUD.hud_frame_killcount_versus);
            mc_background.Name = "mc_background";
            mc_content.AddChild(mc_background);

            tf_playerScore = new TextBase();
            tf_playerScore.Name = "tf_playerScore";
            tf_playerScore.Width = 100;
            // The two 100-wide score fields sit at X 123 and 250 on the same row, one on each side
            // of the frame's middle.
            tf_playerScore.X = 123;
            tf_playerScore.Y = 26;
            tf_playerScore.FontName = "LatinTitle";
            tf_playerScore.FontSize = 50;
            mc_content.AddChild(tf_playerScore);

            tf_opponentScore = new TextBase();
            tf_opponentScore.Name = "tf_opponentScore";
            tf_opponentScore.Width = 100;
            tf_opponentScore.X = 250;
            tf_opponentScore.Y = 26;
            tf_opponentScore.FontName = "LatinTitle";
            tf_opponentScore.FontSize = 50;
            mc_content.AddChild(tf_opponentScore);

            mc_playerPortrait = new HUDkillRacePortrait();
            mc_playerPortrait.Name = "mc_playerPortrait";
            // Half scale fits the full-size portrait control into the frame; X 20 and Y -7 let it
            // overhang the frame's top edge.
            mc_playerPortrait.ScaleX = 0.5f;
            mc_playerPortrait.ScaleY = 0.5f;
            mc_playerPortrait.X = 20;
            mc_playerPortrait.Y = -7;
            mc_content.AddChild(mc_playerPortrait);

            mc_opponentPortrait = new HUDkillRacePortrait();
            mc_opponentPortrait.Name = "mc_opponentPortrait";
            // SetAsOpponent flips the inner portrait's ScaleX, while the next two lines set this
            // control's own scale. The mirroring is therefore kept alongside the 0.5 scale rather
            // than being overwritten by it.
            mc_opponentPortrait.SetAsOpponent();
            mc_opponentPortrait.ScaleX = 0.5f;
            mc_opponentPortrait.ScaleY = 0.5f;
            mc_opponentPortrait.X = 439;
            mc_opponentPortrait.Y = -7;
            mc_content.AddChild(mc_opponentPortrait);

            // The anchor area comes only from the background's bounds in this control's space, so
            // the portraits overhanging at Y -7 do not enlarge it.
            AnchorBounds = mc_background.GetBounds(this);
        }
        #endregion

        #region Members
        private string _playerHeroID;
        private string _opponentHeroID;

        private AssetBase mc_background;
        private TextBase tf_playerScore;
        private TextBase tf_opponentScore;
        private HUDkillRacePortrait mc_playerPortrait;
        private HUDkillRacePortrait mc_opponentPortrait;

        /// <summary>
        /// -1 is a value no real score takes, which forces the first assignment to update the text.
        /// </summary>
        private int _playerScore = -1;
        private int _opponentScore = -1;
        #endregion
    }
}
