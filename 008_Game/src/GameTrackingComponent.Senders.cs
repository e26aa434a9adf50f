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

		protected void TrackTeamManagement(ItemName champion01, ItemName champion02, ItemName champion03, ItemName champion04, ItemName champion05, ItemName champion06,
			int champion_level01, int champion_level02, int champion_level03, int champion_level04, int champion_level05, int champion_level06,
			int champion_star01, int champion_star02, int champion_star03, int champion_star04, int champion_star05, int champion_star06,
			T_GameMode game_mode, string team_id)
		{
			TrackEvent(TrackingEvents.TEAM_MANAGEMENT, new
			{
				champion01, champion02, champion03, champion04, champion05, champion06,
				champion_level01, champion_level02, champion_level03, champion_level04, champion_level05, champion_level06,
				champion_star01, champion_star02, champion_star03, champion_star04, champion_star05, champion_star06,
				game_mode, team_id
			});
		}
	}
}
