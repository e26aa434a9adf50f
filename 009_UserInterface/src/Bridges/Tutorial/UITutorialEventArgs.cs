/*
 * Event data for tutorial events, carrying tutorial, view and action ids plus a TutorialVO, all
 * set after construction.
 */
using System;
using UserInterface.Bridges.Tutorial.VO;

namespace UserInterface.Bridges.Tutorial
{
	public class UITutorialEventArgs : EventArgs
	{

		public string TutorialId
		{
			get;
			set;
		}

		public string ViewId
		{
			get;
			set;
		}

		public string ActionId
		{
			get;
			set;
		}

		public TutorialVO TutorialVO
		{
			get;
			set;
		}

		public UITutorialEventArgs()
		{
		}
	}
}
