/*
 * Shows one buff as an icon followed by its time as text. Setting BuffData swaps the icon image,
 * and setting BuffTime rewrites the label. The reported bounds come from the children's placement
 * rather than from what they draw.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using UserInterface.Utilities;
using Game;
using Ixtarex.Aspects;
namespace UserInterface.Menus.ActionResult.Controls
{
    internal class StatReportBufflistItem : Sprite
    {
        #region Fields

        private BuffData _buffData;

        private Ixtarex.Engine.Time _buffTime;

        private BitmapBase buffIcon;

        private TextBase tf_buffTime;

        #endregion
        #region Properties

        public BuffData BuffData
        {
            get
            {
                return this._buffData;
            }
            set
            {
                this._buffData = value;
                // The value must not be null, because its Icon is read straight away. The path
                // gets the "_loaded/" prefix, the same prefix used for the default image.
                this.buffIcon.Img = "_loaded/" + this._buffData.Icon;
            }
        }

        public Ixtarex.Engine.Time BuffTime
        {
            get
            {
                return this._buffTime;
            }
            set
            {
				_buffTime = value;
                // The time's milliseconds are passed to TextUtilities.FormatTime as a double, and
                // the label is refreshed each time this is set.
                this.tf_buffTime.Text = TextUtilities.FormatTime((double)this._buffTime.Milliseconds);
            }
        }
        #endregion
        
        public StatReportBufflistItem()
        {
            // Until BuffData is assigned, the icon shows this stun debuff image.
            this.buffIcon = new BitmapBase("_loaded/buffs/debuff_stun.png");
            this.buffIcon.Name = "buffIcon";
            base.AddChild(this.buffIcon);
            this.tf_buffTime = new TextBase();
            this.tf_buffTime.Name = "tf_buffTime";
            // The label starts at x 65, just past the icon, and is shifted down 22 pixels.
            this.tf_buffTime.X = 57f + 8f;
            this.tf_buffTime.Y = 7f + 15f;
            this.tf_buffTime.Align = TextFormatAlign.Left;
            this.tf_buffTime.Width = 100f;
            this.tf_buffTime.TextColor = 15396086u;
            this.tf_buffTime.FontName = "Roboto";
            this.tf_buffTime.FontSize = 32;
            this.tf_buffTime.UseDefaultShadow = false;
            base.AddChild(this.tf_buffTime);
        }

        public override Rectangle UpdateLocalBounds()
        {
            // The width is the label's right edge: 65 + 100 = 165. The height comes only from the
            // icon, so the label's height never enlarges the bounds.
            return new Rectangle(0f, 0f, this.tf_buffTime.X + this.tf_buffTime.Width, this.buffIcon.Height);
        }
    }
}
