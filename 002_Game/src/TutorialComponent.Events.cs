using System;

namespace Game
{
	// What the tutorial tells the UI and the tracking.
	public partial class TutorialComponent
	{
		public event EventHandler<TutorialEventArgs> TutorialBeginEvent;

		public event EventHandler<TutorialEventArgs> TutorialRepeatEvent;

		public event EventHandler<TutorialEventArgs> TutorialFailureEvent;

		public event EventHandler<TutorialEventArgs> TutorialEndedEvent;

		public event EventHandler<TutorialEventArgs> TutorialRunSideStepEvent;

		public event EventHandler<TutorialEventArgs> TutoDirectlyLoadEvent;
	}
}
