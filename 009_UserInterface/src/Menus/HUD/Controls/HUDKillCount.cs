/*
 * Shows kills against the required amount in one text field of the objectives frame; either setter
 * redraws it, so it reads 0/0 until values arrive.
 */
using UserInterface.Components;

namespace UserInterface.Menus.HUD.Controls
{
	/// <summary>
	/// The objectives' frame with the enemies killed out of those to kill.
	/// </summary>
	public class HUDKillCount : HUDObjectives
	{
		int _killCount;

		int _requiredAmount;

		TextBase tf_count;

		public HUDKillCount()
		{
			tf_count = new TextBase { Name = "tf_count", FontName = "BebasNeue", FontSize = 40, Width = 200f, X = 200f, Y = 20f };
			mc_content.AddChild(tf_count);
			Refresh();
		}

		public int KillCount
		{
			get { return _killCount; }
			set { _killCount = value; Refresh(); }
		}

		public int RequiredAmount
		{
			get { return _requiredAmount; }
			set { _requiredAmount = value; Refresh(); }
		}

		/// <summary>
		/// No clamping or formatting: 3 of 10 reads 3/10, and 12 of 10 shows as 12/10.
		/// </summary>
		void Refresh() => tf_count.Text = _killCount + "/" + _requiredAmount;
	}
}
