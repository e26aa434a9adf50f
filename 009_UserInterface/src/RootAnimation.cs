/*
 * Root UI for the animation gym environment: its constructor only sets the environment type,
 * leaving all other behaviour to RootMeta.
 */
using Ixtarex.Engine.UI.Flash.Display;

using UserInterface.Bridges.Sound;
using UserInterface.Controls.Background;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Throbber;
using UserInterface.Menus.Gyms.AnimationGym;

namespace UserInterface
{
	/// <summary>
	/// Root animation.
	/// </summary>
	public class RootAnimation : RootMeta
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public RootAnimation()
		{
			Environment = EnvironmentTypes.AnimationGym;
		}
	}
}
