/*
 * Holds whether the tutorial should advance to its next step, which defaults to true.
 */
namespace UserInterface.Managers
{
	public class TutorialCommandResult
	{
		public bool PlayNextStep
		{
			get;
			set;
		}

		public TutorialCommandResult(bool canPlayNextStep = true)
		{
			PlayNextStep = canPlayNextStep;
		}
	}
}
