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

		// The loading screens whose time the engine measures (its loading codes).
		public enum LoadingModes : uint
		{
			Restart = 108492,
			OpenFromHub2,
		}

		// Starts measuring a loading; isTransition tells a loading between two scenes of a running
		// game from the game's start.
		protected void TrackLoadingTimeStarted(uint loadingId, bool isTransition = true)
		{
			TrackingManager.TrackLoadingTimeStarted(loadingId, isTransition);
		}

		protected void TrackLoadingTimeStarted(LoadingModes mode, bool isTransition = true)
		{
			TrackLoadingTimeStarted((uint)mode, isTransition);
		}

		// Ends the loading being measured.
		protected void TrackLoadingTimeFinished()
		{
			TrackingManager.TrackLoadingTimeFinished();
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
