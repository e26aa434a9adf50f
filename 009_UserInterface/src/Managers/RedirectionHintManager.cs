using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Managers
{
	/// <summary>
	/// The control that points at the target of a redirection (on the tutorial layer); the back key
	/// clears it.
	/// </summary>
	public class RedirectionHintManager : Control
	{
		public DisplayObject CurrentTarget { get; private set; }

		public void ClearAllRedirections()
		{
			CurrentTarget = null;
			RemoveAllChildren();
		}
	}
}
