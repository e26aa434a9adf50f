using System;

namespace Game
{
	public partial class HudComponent
	{
		/// <summary>
		/// The UI's throbber of the server connection, shown or hidden with the connection's state.
		/// </summary>
		public Action<bool, GameClientComponent.ClientConnectedState> OnShowServerConnectionThrobber;
	}
}
