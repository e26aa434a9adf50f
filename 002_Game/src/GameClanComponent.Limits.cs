using System;
using System.Collections.Generic;
using Ixtarex.OnlinePlatform;
using Ixtarex.Logs;

namespace Game
{
	// The clan's limits and its log.
	public partial class GameClanComponent
	{
		/// <summary>
		/// The component of the local player's clan (the last one started).
		/// </summary>
		public static GameClanComponent Instance { get; private set; }

		/// <summary>
		/// The most recipients one gift request carries.
		/// </summary>
		private const int max_gift_auto_accept = 10;

		/// <summary>
		/// How far the server's time and the device's may lie apart for a contribution to move to
		/// the clan.
		/// </summary>
		private const int MAX_MINUTES_TO_CHANGE_CONTRIB = 5;

		/// <summary>
		/// How many times the battle rating's refresh is tried.
		/// </summary>
		private const int MAX_RETRY_BATTLE_RATING = 3;

		/// <summary>
		/// The clans the localized searches found, the ones with the most members first.
		/// </summary>
		public List<Clan> LocalizedClanSearchResults { get; } = new List<Clan>();

		private void LogGeneric(Exception exception)
		{
			Debug.LogException(exception, "GameClanComponent");
		}
	}
}
