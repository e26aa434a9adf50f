using Ixtarex.Engine.UI.Controls;
using UserInterface.Managers;

namespace UserInterface.Components
{
	/// <summary>A control that reaches the UI root; the root registers itself when it initializes.</summary>
	public class ControlBase : Control
	{
		public static RootManager Root { get; private set; }

		public static void RegisterRoot(RootManager root)
		{
			Root = root;
		}
	}
}
