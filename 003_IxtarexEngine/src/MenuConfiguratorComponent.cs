using System;

namespace Ixtarex.Engine
{
	/// <summary>
	/// The game definition's settings of the menus' renderer. A font it does not set up is left
	/// to the renderer's defaults (0 filled fields).
	/// </summary>
	[Component("UI/Menu Configurator", false)]
	public class MenuConfiguratorComponent : Component
	{
		/// <summary>
		/// Fills the renderer's font parameters for the font at this size; returns how many it set.
		/// </summary>
		public virtual int GetFontParams(string name, int size, IntPtr nativeStruct)
		{
			return 0;
		}
	}
}
