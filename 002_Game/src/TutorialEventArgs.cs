using System;

namespace Game
{
	/// <summary>
	/// A tutorial began, ended, failed or ran one of its steps.
	/// </summary>
	public class TutorialEventArgs : EventArgs
	{
		public TutorialData Tdata { get; set; }
	}
}
