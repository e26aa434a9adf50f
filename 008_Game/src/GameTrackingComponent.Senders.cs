/*
 * Each sender packs its parameters into an anonymous object and passes it, with one TrackingEvents
 * constant, to TrackEvent. C# names each property after the variable it came from and keeps the
 * written order, so a parameter's name is the name its field is sent under. The senders do no
 * checks or conversion, so null strings and enum values go out as given. GetItemName turns a
 * reward or a string into an ItemName, falling back to ItemName.undefined. IsNewProfile only reads
 * two values from a profile and changes nothing.
 */
using System;
using Game.Tracking;

namespace Game
{
	// The senders of the tracking events that the other pieces call and no piece holds: each sends
	// its event with the fields it is given, in the order given; and the tracking's item names.
	public partial class GameTrackingComponent
	{
		protected void TrackDLCStatus(string dlc_status)
		{
			// The anonymous object has one property, dlc_status, and a null string stays null in
			// it.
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
			// Six champion slots are sent as three parallel runs, name, level and star, numbered
			// 01 to 06. For example, slot 2 is champion02, champion_level02 and champion_star02.
			// Nothing here fills defaults, so an empty slot carries whatever the caller passes.
			TrackEvent(TrackingEvents.TEAM_MANAGEMENT, new
			{
				champion01, champion02, champion03, champion04, champion05, champion06,
				champion_level01, champion_level02, champion_level03, champion_level04, champion_level05, champion_level06,
				champion_star01, champion_star02, champion_star03, champion_star04, champion_star05, champion_star06,
				game_mode, team_id
			});
		}

		/// <summary>
		/// time_spent defaults to 0, so a caller that leaves it out still sends the field, with the
		/// value 0.
		/// </summary>
		protected void TrackAsyncPlayed(int auto_mode, YesNo revenge, int slow_motion, int switching, long peak_memory, Result result, int score, int target_focus, string opponent_id, int time_spent = 0)
		{
			TrackEvent(TrackingEvents.ASYNC_PLAYED, new { auto_mode, revenge, slow_motion, switching, peak_memory, result, score, target_focus, opponent_id, time_spent });
		}

		protected void TrackSingleMissionPlayed(int champion_death01, int champion_death02, int champion_death03, int champion_death04, int champion_death05,
			int auto_mode, int switching, MissionDificulty mission_difficulty, MissionName mission_name, MissionSource mission_source, MissionType mission_type,
			Result result, int tactical_mode, int time_spent, int time_displayed, string tle_event_id)
		{
			// The five champion_death fields are one fewer than TrackTeamManagement's six champion
			// slots.
			TrackEvent(TrackingEvents.SINGLE_MISSION_PLAYED, new
			{
				champion_death01, champion_death02, champion_death03, champion_death04, champion_death05,
				auto_mode, switching, mission_difficulty, mission_name, mission_source, mission_type,
				result, tactical_mode, time_spent, time_displayed, tle_event_id
			});
		}

		protected void TrackCurrencySpent(int common_disc_balance, Tracking.Currency currency_id, int currency_amount, string gear_id, int gem_balance, int is_piedestal,
			int item_level, ItemName item_name, int item_amount, int item_amount_discount, ItemName second_currency, int second_currency_amount,
			ItemName snk_elixir, int snk_elixir_amount, int joker, YesNo keep_stats, MissionName mission_name, MissionType mission_type, string outfit_id,
			ItemName pack_name, int price_discount, int user_level, Screen location, int rare_disc_balance, int rare_shard_balance, int gold_balance,
			int energy_balance, int pvp_gem_balance, int pve_energy_balance, int guild_coin_balance, int legendary_disc_balance,
			int legendary_shard_balance, int mythical_shard_balance, int joker_shard_balance, SpendAction spend_action, string tle_event_id)
		{
			// Every parameter must also appear in this initializer; one left out is simply not
			// sent, and the compiler reports no error.
			TrackEvent(TrackingEvents.CURRENCY_SPENT, new
			{
				common_disc_balance, currency_id, currency_amount, gear_id, gem_balance, is_piedestal,
				item_level, item_name, item_amount, item_amount_discount, second_currency, second_currency_amount,
				snk_elixir, snk_elixir_amount, joker, keep_stats, mission_name, mission_type, outfit_id,
				pack_name, price_discount, user_level, location, rare_disc_balance, rare_shard_balance, gold_balance,
				energy_balance, pvp_gem_balance, pve_energy_balance, guild_coin_balance, legendary_disc_balance,
				legendary_shard_balance, mythical_shard_balance, joker_shard_balance, spend_action, tle_event_id
			});
		}

		// The tracking's name of a reward: a trackable currency's own when it has one, else the
		// member named after it ("CHAMPIONS_" and the hero's id for a hero), else none.
		protected ItemName GetItemName(LevelRewardData reward)
		{
			// A null reward yields undefined before any type test.
			if (reward == null)
				return ItemName.undefined;
			// A TrackableCurrency whose ItemName is undefined does not stop here; it falls through
			// to the lookup by Id below.
			if (reward is TrackableCurrency trackable && trackable.ItemName != ItemName.undefined)
				return trackable.ItemName;
			// A HeroReward with Id "abc" is looked up as "CHAMPIONS_abc", and any other reward as
			// its bare Id. Either string goes through the overload below, so when no member
			// matches, the result is undefined.
			return GetItemName(reward is HeroReward ? "CHAMPIONS_" + reward.Id : reward.Id);
		}

		protected ItemName GetItemName(string name)
		{
			ItemName itemName;
			// Null or empty yields undefined without parsing. Otherwise the upper-cased name is
			// matched against member names ignoring case. A string of digits such as "7" also
			// parses, to the value 7.
			return !string.IsNullOrEmpty(name) && Enum.TryParse(name.ToUpper(), true, out itemName) ? itemName : ItemName.undefined;
		}

		// A profile in its first session: its first login stamped its creation at that login.
		bool IsNewProfile(PlayerProfileComponent profile)
		{
			// A null profile throws NullReferenceException here.
			return profile.CreatedDate == profile.LastLogin;
		}
	}
}
