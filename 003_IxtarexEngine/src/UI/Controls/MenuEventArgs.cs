using System;

namespace Ixtarex.Engine.UI.Controls
{
	/// <summary>Carries the parameter a menu was pushed with.</summary>
	public class MenuEventArgs : EventArgs
	{
		public object Param { get; private set; }

		public MenuEventArgs(object param)
		{
			Param = param;
		}
	}
}
