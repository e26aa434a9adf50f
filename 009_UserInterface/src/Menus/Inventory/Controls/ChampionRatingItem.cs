using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;

namespace UserInterface.Menus.Inventory.Controls
{
	/// <summary>
	/// A vote of the champion's rating: the share of the players who gave it, and a mark when the
	/// player's own vote just changed.
	/// </summary>
	public class ChampionRatingItem : Sprite
	{
		private readonly ProgressBar cmp_percent;
		private readonly TextBase tf_percent;
		private readonly TextBase tf_updated;

		public float Percent
		{
			get { return cmp_percent.Percent; }
			set
			{
				cmp_percent.Percent = value;
				tf_percent.Text = (value * 100f).ToString("0") + "%";
			}
		}

		public ChampionRatingItem()
		{
			cmp_percent = new ProgressBar(Assets.commonMisc.xpbar_big_blue, Assets.commonMisc.xpbar_big_blue) { Name = "cmp_percent" };
			AddChild(cmp_percent);
			tf_percent = new TextBase() { Name = "tf_percent", X = 520 };
			AddChild(tf_percent);
			tf_updated = new TextBase() { Name = "tf_updated", X = 640, StringID = "menu.champion_rating_updated", Visible = false };
			AddChild(tf_updated);
		}

		public void DisplayUpdateLabel()
		{
			tf_updated.Visible = true;
		}

		public void HideUpdateLabel()
		{
			tf_updated.Visible = false;
		}
	}
}
