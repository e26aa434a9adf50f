using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;

namespace UserInterface.Menus.Inventory.Controls
{
	/// <summary>
	/// The battle rating's change after a power-up, an outfit or a gear upgrade: shows the gain
	/// from oldBattleRating to currentBattleRating ("+30" with ShowPlus) until the animation ends.
	/// </summary>
	public class BattleRatingUpgrade : Sprite
	{
		public int oldBattleRating;
		public int currentBattleRating;

		public bool ShowPlus { get; set; }

		public TextBase tf_battleRating { get; private set; }

		public BattleRatingUpgrade()
		{
			tf_battleRating = new TextBase();
			tf_battleRating.Name = "tf_battleRating";
			AddChild(tf_battleRating);
		}

		public void ShowAnimation()
		{
			int gain = currentBattleRating - oldBattleRating;
			tf_battleRating.Text = (ShowPlus && gain >= 0 ? "+" : "") + gain;
			Visible = true;
		}

		public void EndAnimation()
		{
			Visible = false;
		}
	}
}
