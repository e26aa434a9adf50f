using System.Collections.Generic;

namespace Game
{
	public partial class TutorialComponent
	{
		/// <summary>
		/// The tutorial's steps in order, by id.
		/// </summary>
		public List<string> StepIds { get; } = new List<string>();

		/// <summary>
		/// The steps that a request of the player ends (action points): once the request went
		/// through, the tutorial goes on from the step after them.
		/// </summary>
		public HashSet<string> ActionPointIds { get; } = new HashSet<string>();

		// The step after the profile's tutorial step when that step is an action point; null
		// otherwise, or when the tutorial does not run.
		string GetNextIdIfAP(PlayerProfileComponent profile)
		{
			string step = profile?.TutorialSection?.StartingStep;
			if (!IsTutorialEnabled || step == null || !ActionPointIds.Contains(step))
				return null;
			int index = StepIds.IndexOf(step);
			return index >= 0 && index + 1 < StepIds.Count ? StepIds[index + 1] : null;
		}

		public string GetNextIdIfAP()
		{
			return GetNextIdIfAP(World.GetProfileComponent());
		}

		/// <summary>
		/// After a request of the profile went through: at an action point the profile's tutorial
		/// goes on from the next step, so a restart does not ask for the action again.
		/// </summary>
		public void CheckTransactionSafe(PlayerProfileComponent profile)
		{
			string next = GetNextIdIfAP(profile);
			if (next != null)
				profile.TutorialSection.StartingStep = next;
		}

		/// <summary>
		/// The mission start that the server accepted names the step the tutorial goes on from:
		/// the local profile takes it even before its own copy is synchronized.
		/// </summary>
		public void EnsureMissionStepIsSetHack(string step)
		{
			var section = World.GetProfileComponent()?.TutorialSection;
			if (!string.IsNullOrEmpty(step) && section != null)
				section.StartingStep = step;
		}
	}
}
