/*
 * Records analytics events through DDNA.Instance and skips silently when there is no instance.
 * Client handlers turn one UI or settings event into one recorded event. A MOBA match is marked in
 * storage when it starts and cleared when it ends, so OnMobaMatchInteractionCrash can report a
 * leftover mark. Server handlers go through RecordServerEvent, which adds the server id and
 * respects DisableServerTracking. Kills and captures are further cut by per-kind switches and a
 * hash-based sample of rooms. OnStopServer removes the server subscriptions. TrackingDataRequest
 * forwards to the remote side when told to, and otherwise drains a profile's queued entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.DeltaDNA;
using Ixtarex.Engine;
using Game.Tracking;

namespace Game
{
	// The handlers that the other pieces hook and no piece held: the social hub's entry, the CRM's
	// pop-ups, a gear's rolled stats kept or not, the settings left, a MOBA match that a crash
	// cut, the server's match tracking, and the request of the spendings and earnings that the
	// server queued on the profile.
	public partial class GameTrackingComponent
	{
		/// <summary>
		/// Storage key of the in-progress match mark. Its value is the game mode's name.
		/// </summary>
		private static readonly string MATCH_STARTED_MOBA = "tracking_match_started_moba";

		private void SocialHubEnteredEvent(object sender, EventArgs e)
		{
			SocialHubPlayers(HubAction.ENTER);
		}

		private void Popups_PopupShown(object sender, string popupId)
		{
			RecordPopupEvent(popupId, "shown");
		}

		private void Popups_PopupClosed(object sender, string popupId)
		{
			RecordPopupEvent(popupId, "closed");
		}

		private void Popups_PopupRedirection(object sender, string popupId)
		{
			RecordPopupEvent(popupId, "redirection");
		}

		private void RecordPopupEvent(string popupId, string popupAction)
		{
			// A null popup id is sent as an empty string, so popup_id is always present.
			DDNA.Instance?.RecordEvent(new GameEvent("popup_interaction").AddParam("popup_id", popupId ?? "").AddParam("popup_action", popupAction));
		}

		private void OnRerollAccepted(object sender, PlayerProfileComponent.ClientTrackingReRollStatcAcceptedArgs e)
		{
			// Records the player's choice as the text form of YesNo.YES or YesNo.NO.
			DDNA.Instance?.RecordEvent(new GameEvent("gear_reroll_stats").AddParam("keep_stats", (e.Accepted ? YesNo.YES : YesNo.NO).ToString()));
		}

		// The settings as the player leaves the settings menu.
		private void OnSettingChange()
		{
			GamePreferencesComponent settings = World.GetGlobalComponent<GamePreferencesComponent>();
			// Without the preferences component, nothing is recorded.
			if (settings == null)
				return;
			DDNA.Instance?.RecordEvent(new GameEvent("settings_changed")
				.AddParam("music_volume", settings.MusicVolume)
				.AddParam("sfx_volume", settings.SFXVolume)
				.AddParam("voice_volume", settings.VOVolume)
				.AddParam("power_saving", settings.PowerSavingMode)
				.AddParam("notifications", settings.EnableNotifications)
				.AddParam("auto_skip_transitions", settings.AutoSkipTransitions)
				.AddParam("advanced_moba_hud", settings.IsAdvancedMobaHudOn));
		}

		// Keeps the MOBA match being played until it ends, so a crash in between is reported at the
		// next start.
		private void MarkMobaMatch(MobaAction action, T_GameMode gameMode)
		{
			// Only STARTED, FINISHED and EXIT change the mark. Any other action returns before
			// Save, so storage is left untouched.
			if (action == MobaAction.STARTED)
				storage?.Set(MATCH_STARTED_MOBA, gameMode.ToString());
			else if (action == MobaAction.FINISHED || action == MobaAction.EXIT)
				storage?.Remove(MATCH_STARTED_MOBA);
			else
				return;
			// Saved at once, so a crash before the match ends still leaves the mark for the next
			// start to find.
			storage?.Save();
		}

		private void OnMobaMatchInteractionCrash()
		{
			string mode = storage?.Get<string>(MATCH_STARTED_MOBA, null);
			// No mark means the last match ended normally, so there is nothing to report.
			if (mode == null)
				return;
			// The mark is cleared and saved before tracking, so the same crash is reported only
			// once, even if tracking throws.
			storage.Remove(MATCH_STARTED_MOBA);
			storage.Save();
			T_GameMode gameMode;
			// If the stored name doesn't parse, gameMode keeps the enum's default value.
			Enum.TryParse(mode, out gameMode);
			// The crash is reported as a FINISHED match with a CRASH result, zeroed stats and the
			// current memory peak.
			TrackMobaMatchInteraction(0, 0, 0, ItemName.undefined, 0, gameMode, 0, 0, "", MissionDificulty.PVP, MobaAction.FINISHED, TemplateLifetimeManagerComponent.MemoryPeak, "", 0, Result.CRASH, "", 0, 0);
		}

		protected void OnStopServer()
		{
			var settingsCmp = (World.Server as GameServerComponent)?.CrmSettings;
			if (settingsCmp != null)
				settingsCmp.ServerConfigReceived -= OnServerConfigReceived;
			// multiCmp is set to null after unhooking, so a second call finds nothing to remove.
			if (multiCmp != null)
			{
				multiCmp.StartGSMatchMakingEvent -= Gameplay_GameMatchStartedServerHandler;
				multiCmp.OnTrackCharacterDeathEvent -= Gameplay_GameMatchInteractionServerHandler;
				multiCmp.OnTrackProgressionDeathEvent -= Gameplay_GameProgressionServerHandler;
				multiCmp.OnTrackProgressionDisconnectEvent -= Gameplay_GameProgressionDisconnectServerHandler;
				multiCmp.EndGSEndFightEvent -= Gameplay_GameEndMatchServerHandler;
				multiCmp.OnStartMultiplayerGame -= OnStartListenMOBAGame;
				multiCmp.OnEndMultiplayerGame -= OnEndListenMobaGame;
				multiCmp = null;
			}
		}

		// A match's kills and captures are sent for the sampled share of matches only.
		private bool IsSampledMatch(string roomId)
		{
			// The room id's hash, made non-negative by the uint cast, is taken mod 100 and
			// compared with the percentage. A hash of -1 becomes 4294967295, which gives 95, so it
			// is sampled only when SamplingPercentage is above 95. A null room id hashes as the
			// empty string.
			return ((uint)(roomId ?? "").GetHashCode()) % 100 < SamplingPercentage;
		}

		private void RecordServerEvent(GameEvent evt)
		{
			// server_id is added to every server event, and a null id becomes empty.
			if (!DisableServerTracking)
				DDNA.Instance?.RecordEvent(evt.AddParam("server_id", serverClientId ?? ""));
		}

		private void Gameplay_GameMatchStartedServerHandler(object sender, MultiplayerComponent.StartGSMatchMakingEventArgs e)
		{
			RecordServerEvent(new GameEvent("server_match_started").AddParam("match_guid", e.MatchGUID)
				.AddParam("bots_a", e.NbBotsA).AddParam("bots_b", e.NbBotsB).AddParam("users_a", e.NbUserA).AddParam("users_b", e.NbUserB)
				.AddParam("average_a", e.NbAvgA).AddParam("average_b", e.NbAvgB));
		}

		private void Gameplay_GameMatchInteractionServerHandler(object sender, MultiplayerComponent.GameInteractionEventArgs e)
		{
			// A kill is recorded only when the kill switch is off and the room is sampled.
			if (DisableServerTrackingKills || !IsSampledMatch(e.RoomId))
				return;
			// TotalTime.Seconds is the seconds component of the span, from 0 to 59, not its total
			// length. A span of 2 min 5 s sends 5.
			RecordServerEvent(new GameEvent("server_match_kill").AddParam("match_guid", e.RoomId).AddParam("killed", e.Killed?.GameObject?.Name ?? "")
				.AddParam("time", (int)e.TotalTime.Seconds));
		}

		private void Gameplay_GameProgressionServerHandler(object sender, MultiplayerComponent.GameInteractionEventArgs e)
		{
			// Captures have their own switch but share the same room sampling as kills.
			if (DisableServerTrackingCaptures || !IsSampledMatch(e.RoomId))
				return;
			RecordServerEvent(new GameEvent("server_match_capture").AddParam("match_guid", e.RoomId).AddParam("captured", e.Killed?.GameObject?.Name ?? "")
				.AddParam("time", (int)e.TotalTime.Seconds));
		}

		private void Gameplay_GameProgressionDisconnectServerHandler(object sender, MultiplayerComponent.GameInteractionEventArgs e)
		{
			// Disconnects are neither sampled nor switched off by kind. Only DisableServerTracking
			// stops them.
			RecordServerEvent(new GameEvent("server_match_disconnect").AddParam("match_guid", e.RoomId).AddParam("player", e.Player?.FedId ?? "")
				.AddParam("reason", e.Reason ?? "").AddParam("time", (int)e.TotalTime.Seconds));
		}

		private void Gameplay_GameEndMatchServerHandler(object sender, MultiplayerComponent.EndGSEndFightEventArgs e)
		{
			RecordServerEvent(new GameEvent("server_match_ended").AddParam("match_guid", e.MatchGUID)
				.AddParam("bots_a", e.NbBotsA).AddParam("bots_b", e.NbBotsB).AddParam("users_a", e.NbUserA).AddParam("users_b", e.NbUserB)
				.AddParam("average_a", e.NbAvgA).AddParam("average_b", e.NbAvgB).AddParam("kills_a", e.KillsA).AddParam("kills_b", e.KillsB)
				.AddParam("winning_team", e.WinnigTeam));
		}

		// The spendings and earnings that the server queued on the player's profile, handed over once.
		public async Task<TrackingData> TrackingDataRequest(CancellationToken ct, string fedId)
		{
			// When the call is to run on the other side, the remote result is returned and nothing
			// below runs locally.
			var request = this.RemoteRequest(nameof(TrackingDataRequest));
			if (request.ShouldInvoke)
			{
				return (TrackingData)await request.InvokeAsync(ct, fedId);
			}

			// A null fedId means the local profile. Otherwise the player's component is fetched by
			// id, and if it is not found the lists come back empty.
			PlayerProfileComponent player = fedId == null ? profile : await World.Profile.GetUserComponentAsync<PlayerProfileComponent>(fedId, ct);
			var data = new TrackingData { Earned = new List<LevelRewardData>(), Spent = new List<CurrencySpentArgs>(), EarnedShop = new List<ShopItem>() };
			if (player != null)
			{
				data.Spent.AddRange(player.SpendingsToTrack);
				data.Earned.AddRange(player.EarningsToTrack);
				// The queues are cleared only after copying, so each entry is handed over exactly
				// once. IsTrackingReady is reset along with them.
				player.SpendingsToTrack.Clear();
				player.EarningsToTrack.Clear();
				player.IsTrackingReady = false;
			}
			return data;
		}

		// A summon's spendings (linked by their summon) go together; the others one by one.
		private void TrackSpentData(TrackingData data)
		{
			// An empty or null SummonLink counts as no summon. For example, three spendings with a
			// link and one without give summons of 3 and others of 1.
			List<object> summons = data.Spent.Where(x => !string.IsNullOrEmpty(x.SummonLink)).Cast<object>().ToList();
			List<object> others = data.Spent.Where(x => string.IsNullOrEmpty(x.SummonLink)).Cast<object>().ToList();
			// Each tracker is called only when its list has entries.
			if (summons.Count > 0)
				TrackGachaSpent(summons);
			if (others.Count > 0)
				TrackOtherSpent(others, data);
		}
	}
}
