using System;

namespace Ixtarex.Engine.UI.Controls
{
	/// <summary>
	/// A screen of a MenuStack. The stack raises Push when the menu is pushed (with its
	/// parameter), FocusIn when it becomes the top, FocusOut when another menu covers it or it
	/// leaves, and Pop when it is popped.
	/// </summary>
	public class Menu : ContainerControl
	{
		public delegate void MenuEventHandler(object sender, MenuEventArgs e);

		public event MenuEventHandler Push;
		public event EventHandler Pop;
		public event EventHandler FocusIn;
		public event EventHandler FocusOut;

		public MenuStack MenuStack { get; internal set; }

		/// <summary>When set, the menu below this one stays visible while this one is on top.</summary>
		public bool IsKeepingBelowVisible { get; set; }

		public bool IsFocused { get; private set; }

		internal void RaisePush(object param)
		{
			Push?.Invoke(this, new MenuEventArgs(param));
		}

		internal void RaisePop()
		{
			Pop?.Invoke(this, EventArgs.Empty);
		}

		internal void RaiseFocusIn()
		{
			IsFocused = true;
			FocusIn?.Invoke(this, EventArgs.Empty);
		}

		internal void RaiseFocusOut()
		{
			IsFocused = false;
			FocusOut?.Invoke(this, EventArgs.Empty);
		}
	}
}
