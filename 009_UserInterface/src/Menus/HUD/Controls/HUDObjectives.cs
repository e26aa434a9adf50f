/*
 * Shows the objective text inside a nine-slice frame that widens leftward when the text does not
 * fit. The constructor records the anchor bounds before adding 90 to the frame's width, so
 * AnchorBounds keeps the unwidened size. The Objectives setter then measures the text against the
 * frame and moves the frame so that its right edge stays fixed.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Managers;
using Ixtarex.Aspects;

namespace UserInterface.Menus.HUD.Controls
{
    public class HUDObjectives : ContainerBase
    {
		#region Public
		/// <summary>
		/// Once the frame has widened it never shrinks, even if a shorter string is set later.
		/// </summary>
		public virtual string Objectives
        {
            get
            {
                return this.tf_objectives.StringID;
            }
            set
            {
                this.tf_objectives.StringID = value;

                // Widening happens only when the text exceeds the frame width minus 90.
                if (this.tf_objectives.TextWidth > this.mc_background.ResizedWidth - 90)
                {
                    this.mc_background.ResizedWidth = this.tf_objectives.TextWidth + 180;
                    // For example, a text 500 wide gives a frame 680 wide at X = Width - 590, so
                    // the right edge stays at Width + 90 while the frame grows to the left.
                    this.mc_background.X = this.AnchorBounds.Width - this.mc_background.ResizedWidth + 90;
                }
            }
		}
        #endregion

        #region Constructor
        public HUDObjectives()
        {
            this.mc_background = new NineSliceBase(menuHUD.hud_frame_objectives, 397, 75, new Rectangle(390, 35, 2, 2));
            this.mc_background.Name = "mc_background";
            this.mc_content.AddChild(this.mc_background);

            this.tf_objectives = new TextBase();
            this.tf_objectives.Name = "tf_objectives";
            this.tf_objectives.FontName = "Roboto";
            this.tf_objectives.FontSize = 30;
            this.tf_objectives.TextColor = 0x9698f4;
            this.tf_objectives.Width = 700;
            this.tf_objectives.X = -340;
            this.tf_objectives.Y = 34;
            this.tf_objectives.Filters = TextColors.BasicShadow;
			// Arabic text is right-aligned in the 700-wide field; every other language is
			// left-aligned.
			this.tf_objectives.Align = (LocalizationManager.CurrentLanguage == LanguageInfo.ArabicModernStandard) ? TextFormatAlign.Right : TextFormatAlign.Left;
			this.mc_content.AddChild(this.tf_objectives);

            this.AnchorBounds = this.mc_background.GetBounds(this);

            // This runs after AnchorBounds is set, so the extra 90 is not part of the anchor size
            // used by the setter.
            this.mc_background.ResizedWidth = this.mc_background.ResizedWidth + 90;
        }
        #endregion

        #region Members
        protected NineSliceBase mc_background;
        protected TextBase tf_objectives;
        #endregion
    }
}
