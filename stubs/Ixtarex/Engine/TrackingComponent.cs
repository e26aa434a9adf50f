// Stand-in for the engine runtime's tracking component: the base of the game's tracking, which the
// engine tells of inventory, friend list, sign-in and ban changes (codes that the game maps to its own).
namespace Ixtarex.Engine
{
	public class TrackingComponent : Component
	{
		public enum BaseInventoryTrigger
		{
		}

		public enum BaseCredentialType
		{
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
