using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;

namespace UserInterface.Controls.Rewards
{
	/// <summary>
	/// A row of a won gear's sub-stats on the rewards screen: the stat's name, and its value at the
	/// row's right end.
	/// </summary>
	public class GearStatItem : Sprite
	{
		private const float WIDTH = 560f;

		private TextBase tf_statName;
		private TextBase tf_statValue;

		public string StatName
		{
			get { return tf_statName.Text; }
			set { tf_statName.Text = value; }
		}

		public string StatValue
		{
			get { return tf_statValue.Text; }
			set { tf_statValue.Text = value; }
		}

		public GearStatItem()
		{
			tf_statName = new TextBase();
			tf_statName.Name = "tf_statName";
			tf_statName.Width = WIDTH * 0.7f;
			tf_statName.FontSize = 30;
			tf_statName.Align = TextFormatAlign.LEFT;
			AddChild(tf_statName);

			tf_statValue = new TextBase();
			tf_statValue.Name = "tf_statValue";
			tf_statValue.X = WIDTH * 0.7f;
			tf_statValue.Width = WIDTH * 0.3f;
			tf_statValue.FontSize = 30;
			tf_statValue.Align = TextFormatAlign.RIGHT;
			AddChild(tf_statValue);
		}
	}
}
