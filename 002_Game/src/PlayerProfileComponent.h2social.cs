using System;

namespace Game
{
	// The profile's side of the IAP store: a store refresh is passed on to the profile's listeners (the UI).
	public partial class PlayerProfileComponent
	{
		public event EventHandler<EventArgs> CrmRefreshed;

		public void OnCrmRefreshed()
		{
			CrmRefreshed?.Invoke(this, EventArgs.Empty);
		}
	}
}
