using System;

namespace Ixtarex.Engine.UI.Controls
{
	/// <summary>A container control told when it reaches and leaves the stage.</summary>
	public class UIContainer : ContainerControl
	{
		public UIContainer()
		{
			AddedToStage += (object sender, EventArgs e) => OnAdded();
			RemovedFromStage += (object sender, EventArgs e) => OnRemoved();
		}

		protected virtual void OnAdded()
		{
		}

		protected virtual void OnRemoved()
		{
		}
	}
}
