using Game;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Components;

namespace UserInterface.Controls.Rewards
{
	/// <summary>
	/// A boost that raised a reward, on the rewards screen: the boost's icon and its factor
	/// ("x1.5"), shown as set by RefreshDisplay.
	/// </summary>
	public class BoosterIcon : Sprite
	{
		private const float SIZE = 200f;

		private BitmapBase mc_icon;
		private TextBase tf_multiplier;

		public float Multiplier { get; set; } = 1f;

		public PlayerStats.Type BoosterType { get; set; }

		public BoosterIcon()
		{
			mc_icon = new BitmapBase(menuWorldMap_v2.boostButton);
			mc_icon.Name = "mc_icon";
			AddChild(mc_icon);

			tf_multiplier = new TextBase();
			tf_multiplier.Name = "tf_multiplier";
			tf_multiplier.Y = SIZE - 50f;
			tf_multiplier.Width = SIZE;
			tf_multiplier.FontSize = 40;
			tf_multiplier.Align = TextFormatAlign.CENTER;
			AddChild(tf_multiplier);
		}

		public void RefreshDisplay()
		{
			tf_multiplier.Text = "x" + Multiplier.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture);
		}

		public override Rectangle UpdateLocalBounds()
		{
			return new Rectangle(0f, 0f, SIZE, SIZE);
		}
	}
}
