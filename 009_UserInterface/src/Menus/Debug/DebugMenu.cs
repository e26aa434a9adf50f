using System.Collections.Generic;
using Ixtarex.Aspects;
using UserInterface.Components;

namespace UserInterface.Menus.Debug
{
	/// <summary>
	/// The developers' debug screen that DHDebugMenu extends: it is laid out at MenuScale and opens
	/// on Category, the group of debug options shown first.
	/// </summary>
	public class DebugMenu : MenuBase
	{
		public float MenuScale { get; set; } = 1f;

		public string Category { get; set; }

		public DebugMenu()
		{
			Name = "menu_debug";
			ShowFreemiumBar = false;
		}

		// The fast field access by token: this menu has no field of its own to reach, so a token
		// that reaches it is unknown.
		protected static int __ne3d4c169e652bd281002979e(FastTokenKey fastTokenKey, int level)
		{
			throw new KeyNotFoundException(fastTokenKey.MemberName);
		}

		protected void __n93c51a8a61f0a7dde6eca4fe(int token, int level, object value)
		{
			throw new FastAccessException(token);
		}

		protected object __n7e112281d370f3d69a0cd4d1(int token, int level)
		{
			throw new FastAccessException(token);
		}
	}
}
