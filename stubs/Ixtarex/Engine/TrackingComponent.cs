// Stand-in for the engine runtime's tracking component: the base of the game's tracking, which the
// engine tells of inventory, friend list, sign-in and ban changes (codes that the game maps to its own).
namespace Ixtarex.Engine
{
	public class TrackingComponent : Component
	{
		// When set, the server side sends no tracking.
		public bool DisableServerTracking { get; set; }

		protected IOfflineStorage storage => World?.LocalStorage;

		public enum BaseInventoryTrigger
		{
		}

		public enum BaseCredentialType
		{
			FEDID,
		}

		public enum BaseInteractionResult
		{
		}

		public enum BaseBanAction
		{
		}

		protected virtual void TrackInventoryStatus(BaseInventoryTrigger trigger)
		{
		}

		protected virtual void TrackFriendListChange(string credential, BaseCredentialType credential_type, int friend_amount)
		{
		}

		protected virtual void TrackConnectToFedServices(BaseInteractionResult result)
		{
		}

		protected virtual void TrackBanEvent(BaseBanAction action)
		{
		}
	}
}
