using Game.Tracking;

namespace Game
{
	// The senders of the tracking events that the other pieces call and no piece holds: each sends
	// its event with the fields it is given, in the order given.
	public partial class GameTrackingComponent
	{
		protected void TrackDLCStatus(string dlc_status)
		{
			TrackEvent(TrackingEvents.DLC_STATUS, new { dlc_status });
		}

		protected void TrackCodeRedemption(string code_redeemed, string platform)
		{
			TrackEvent(TrackingEvents.CODE_REDEMPTION, new { code_redeemed, platform });
		}

		protected void SocialHubPlayers(HubAction hub_action)
		{
			TrackEvent(TrackingEvents.SOCIAL_HUB_PLAYERS, new { hub_action });
		}

		protected void TrackLoadingTimes(ActionName action_name, int loading_amount)
		{
			TrackEvent(TrackingEvents.LOADING_TIMES, new { action_name, loading_amount });
		}

		protected void TrackTlePointEvent(int pve_points, int pvp_points, string pve_event_id, string pvp_event_id)
		{
			TrackEvent(TrackingEvents.TLE_POINT_EVENT, new { pve_points, pvp_points, pve_event_id, pvp_event_id });
		}

		protected void TrackInventoryStatus(InventoryTrigger inventory_trigger)
		{
			TrackEvent(TrackingEvents.INVENTORY_STATUS, new { inventory_trigger });
		}
	}
}
