using System;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Raised by the IAP store once the device's store has been opened and its items can be bought.
	/// </summary>
	public class StoreRefreshedArgs : EventArgs
	{
	}
}
