using System.Linq;
using Game;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Quest;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.Tutorial;
using UserInterface.Managers;

namespace UserInterface.Menus.HUD.Controls
{
	/// <summary>
	/// The hub's roadmap button: the current milestone (the first of the roadmaps with a goal not
	/// yet claimed), its title and progress, a claim button when one of its goals waits to be
	/// claimed and a go button for its first goal still to do; the button itself opens the roadmap.
	/// </summary>
	public class SocialHubRoadmapButton : Sprite
	{
		SimpleButton btn_roadmap;

		ActionButton btn_claim;

		ActionButton btn_go;

		TextBase tf_title;

		TextBase tf_progress;

		TutorialHighlight mc_pulse;

		public SimpleButton RoadmapButton => btn_roadmap;

		public SimpleButton ClaimButton => btn_claim;

		public SimpleButton GoButton => btn_go;

		public MilestoneTab MilestoneData { get; private set; }

		// The roadmap's index, and the milestone's in it.
		public int PhaseIndex { get; private set; }

		public int MilestoneIndex { get; private set; }

		// The milestone's first goal done and not claimed, and its first goal not done.
		public AchievementData UnclaimedGoal { get; private set; }

		public GoalData UncompletedGoal { get; private set; }

		public bool AllGoalsComplete => MilestoneData == null;

		public SocialHubRoadmapButton()
		{
			btn_roadmap = new SimpleButton("") { Name = "btn_roadmap" };
			AddChild(btn_roadmap);
			tf_title = new TextBase { Name = "tf_title", FontName = "BebasNeue", FontSize = 30, Width = 300f };
			AddChild(tf_title);
			tf_progress = new TextBase { Name = "tf_progress", FontName = "BebasNeue", FontSize = 24, Width = 300f, Y = 40f };
			AddChild(tf_progress);
			btn_claim = new ActionButton("menu.common_btn_claim") { Name = "btn_claim", Y = 80f, Visible = false };
			AddChild(btn_claim);
			btn_go = new ActionButton("menu.common_btn_go") { Name = "btn_go", Y = 80f, Visible = false };
			AddChild(btn_go);
		}

		/// <summary>
		/// Finds the current milestone in the roadmaps the quest bridge reads and shows it.
		/// </summary>
		public void RefreshData(RootManager root)
		{
			QuestBridge questBridge = root.GetBridge<QuestBridge>();
			MilestoneData = null;
			UnclaimedGoal = null;
			UncompletedGoal = null;
			for (int phase = 0; phase < questBridge.GetRoadmapsCount() && MilestoneData == null; phase++)
			{
				for (int milestone = 0; milestone < questBridge.GetMilestonesCount(phase); milestone++)
				{
					MilestoneTab tab = questBridge.GetMilestoneItem(phase, milestone);
					if (tab?.GoalList == null || tab.GoalList.All(g => g.Claimed))
						continue;
					MilestoneData = tab;
					PhaseIndex = phase;
					MilestoneIndex = milestone;
					UnclaimedGoal = tab.GoalList.FirstOrDefault(g => g.Completed && !g.Claimed);
					UncompletedGoal = tab.GoalList.OfType<GoalData>().FirstOrDefault(g => !g.Completed);
					break;
				}
			}
			Visible = MilestoneData != null;
			if (MilestoneData == null)
				return;
			tf_title.StringID = MilestoneData.StringIdTitle;
			tf_progress.Text = MilestoneData.GoalList.Count(g => g.Completed) + "/" + MilestoneData.GoalList.Count;
			btn_claim.Visible = UnclaimedGoal != null;
			btn_go.Visible = UnclaimedGoal == null && UncompletedGoal != null;
			if (UnclaimedGoal != null)
				AddPulse();
		}

		/// <summary>
		/// The claim button pulses while a goal waits to be claimed.
		/// </summary>
		void AddPulse()
		{
			if (mc_pulse != null)
				return;
			mc_pulse = new TutorialHighlight { Name = "mc_pulse", X = btn_claim.X, Y = btn_claim.Y };
			AddChild(mc_pulse);
			mc_pulse.Show();
		}

		public void RemovePulse()
		{
			if (mc_pulse == null)
				return;
			mc_pulse.Hide();
			RemoveChild(mc_pulse);
			mc_pulse = null;
		}
	}
}
