using UserInterface.Components;

namespace UserInterface.Menus.HUD.Controls
{
	/// <summary>
	/// The objectives' frame with the targets to defend still standing out of all of them.
	/// </summary>
	public class HUDDefence : HUDObjectives
	{
		int _totalTargets;

		int _currentTargets;

		TextBase tf_targets;

		public HUDDefence()
		{
			tf_targets = new TextBase { Name = "tf_targets", FontName = "BebasNeue", FontSize = 40, Width = 200f, X = 200f, Y = 20f };
			mc_content.AddChild(tf_targets);
			Refresh();
		}

		public int TotalTargets
		{
			get { return _totalTargets; }
			set { _totalTargets = value; Refresh(); }
		}

		public int CurrentTargets
		{
			get { return _currentTargets; }
			set { _currentTargets = value; Refresh(); }
		}

		void Refresh() => tf_targets.Text = _currentTargets + "/" + _totalTargets;
	}
}
