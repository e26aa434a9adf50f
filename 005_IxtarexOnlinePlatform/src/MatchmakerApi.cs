/*
 * Turns matchmaker actions into FedRequestMessages under the "matchmaker" scope. Make sends a
 * request to the catalogue's matchmaker unless both a host and a port are given; in that case it
 * targets that server directly over http, and HolosSessionssApi reuses it. Automatching and team
 * automatching share one builder that differs only in the last path segment, and filters become
 * filter_-prefixed parameters.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// Builds the matchmaker's requests; with a host and port they go to that matchmaker instead of
	/// the catalogue's.
	/// </summary>
	public static class MatchmakerApi
	{
		public const string Scope = "matchmaker";

		internal static FedRequestMessage Make(Session session, string path, string host, int? port, HttpMethod method)
		{
			var request = host != null && port.HasValue
				? new FedRequestMessage(new UriBuilder("http", host, port.Value, path).Uri, session, Scope)
				: new FedRequestMessage(OnlineService.Matchmaker, path, session, Scope);
			// The method is set after either constructor, since neither takes it.
			request.Method = method;
			return request;
		}

		private static void AddFilters(FedRequestMessage request, Dictionary<string, object> filters)
		{
			if (filters != null)
			{
				foreach (var filter in filters)
				{
					// Each key gets a filter_ prefix, so {"map": v} becomes filter_map, with the
					// value wrapped in a RequestValue; null filters add nothing.
					request.Parameters[$"filter_{filter.Key}"] = new RequestValue(filter.Value);
				}
			}
		}

		public static FedRequestMessage GetQuickLaunch(Session session, string serverType, string host, int? port)
		{
			// Quick launch takes no parameters beyond the path.
			return Make(session, $"rooms/{Uri.EscapeDataString(serverType)}/quick_launch", host, port, HttpMethod.Post);
		}

		public static FedRequestMessage GetAutomatch(Session session, string serverType, string automatcher, string user, int? timeout, Dictionary<string, object> filters, int? score, int? scoreMinRange, int? scoreMaxRange, bool? scoreAutomatchEnabled, int? fill, bool? midgameJoin, int? joins, bool? instant, string country, bool? countryGeolocation, string teamRoomId, int? maxTags, string host, int? port, JObject defaultRoomArgs)
		{
			// Shares Automatch with GetTeamAutomatch; only the path segment automatch or
			// team_automatch differs.
			return Automatch("automatch", session, serverType, automatcher, user, timeout, filters, score, scoreMinRange, scoreMaxRange, scoreAutomatchEnabled, fill, midgameJoin, joins, instant, country, countryGeolocation, teamRoomId, maxTags, host, port, defaultRoomArgs);
		}

		public static FedRequestMessage GetTeamAutomatch(Session session, string serverType, string automatcher, string user, int? timeout, Dictionary<string, object> filters, int? score, int? scoreMinRange, int? scoreMaxRange, bool? scoreAutomatchEnabled, int? fill, bool? midgameJoin, int? joins, bool? instant, string country, bool? countryGeolocation, string teamRoomId, int? maxTags, string host, int? port, JObject defaultRoomArgs)
		{
			return Automatch("team_automatch", session, serverType, automatcher, user, timeout, filters, score, scoreMinRange, scoreMaxRange, scoreAutomatchEnabled, fill, midgameJoin, joins, instant, country, countryGeolocation, teamRoomId, maxTags, host, port, defaultRoomArgs);
		}

		private static FedRequestMessage Automatch(string kind, Session session, string serverType, string automatcher, string user, int? timeout, Dictionary<string, object> filters, int? score, int? scoreMinRange, int? scoreMaxRange, bool? scoreAutomatchEnabled, int? fill, bool? midgameJoin, int? joins, bool? instant, string country, bool? countryGeolocation, string teamRoomId, int? maxTags, string host, int? port, JObject defaultRoomArgs)
		{
			// The server type is escaped into the path; every argument after it passes through
			// TryAdd except the filters, which AddFilters writes.
			var request = Make(session, $"rooms/{Uri.EscapeDataString(serverType)}/{kind}", host, port, HttpMethod.Post);
			var parameters = request.Parameters;
			parameters.TryAdd("automatcher", automatcher);
			parameters.TryAdd("user", user);
			parameters.TryAdd("timeout", timeout);
			AddFilters(request, filters);
			parameters.TryAdd("score", score);
			parameters.TryAdd("score_min_range", scoreMinRange);
			parameters.TryAdd("score_max_range", scoreMaxRange);
			parameters.TryAdd("score_automatch_enabled", scoreAutomatchEnabled);
			parameters.TryAdd("fill", fill);
			parameters.TryAdd("midgame_join", midgameJoin);
			parameters.TryAdd("joins", joins);
			parameters.TryAdd("instant", instant);
			parameters.TryAdd("country", country);
			parameters.TryAdd("country_geolocation", countryGeolocation);
			parameters.TryAdd("team_room_id", teamRoomId);
			parameters.TryAdd("max_tags", maxTags);
			parameters.TryAdd("default_room_args", defaultRoomArgs);
			return request;
		}

		public static FedRequestMessage FindRooms(Session session, string serverType, Dictionary<string, object> filters, int limit, string host, int? port)
		{
			var request = Make(session, $"rooms/{Uri.EscapeDataString(serverType)}", host, port, HttpMethod.Get);
			AddFilters(request, filters);
			// limit is always written, after the filters.
			request.Parameters["limit"] = limit;
			return request;
		}

		public static FedRequestMessage GetGameConfig(Session session, string serverType)
		{
			// Never redirected: host and port are always null here, so it goes to the catalogue's
			// matchmaker.
			return Make(session, $"games/{Uri.EscapeDataString(serverType)}", null, null, HttpMethod.Get);
		}
	}
}
