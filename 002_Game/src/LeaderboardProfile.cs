/*
 * Keeps leaderboard values in memory by key, each with a dirty flag, and batches their posting. A
 * change is only marked dirty unless it is forced. PostDirtyLeaderboard then raises
 * LeaderboardDataChangedEvent for the dirty keys, but only once the time window stored in
 * Timestamp allows it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Util;
using Newtonsoft.Json;
namespace Game
{
	public class LeaderboardProfile
	{
		public delegate void LeaderboardDataChangedDelegate(object key, object value);
		public event LeaderboardDataChangedDelegate LeaderboardDataChangedEvent;

		[JsonProperty]
		public long Timestamp { get; set; }

		[JsonProperty]
		public Dictionary<string, int> Leaderboards { get; set; } = new Dictionary<string, int>();

		public Dictionary<string, bool> DirtyFlag { get; set; } = new Dictionary<string, bool>();

		public void SetValue(string key, int value, bool force = false)
		{

			int valueCheck;
			// An unchanged value returns early, so it is neither marked dirty nor reported.
			if (Leaderboards.TryGetValue(key, out valueCheck))
			{
				if (valueCheck == value)
				{
					return;
				}
			}

			Leaderboards[key] = value;
			DirtyFlag[key] = true;

			if (force)
			{
				// With force, the value is reported at once and its flag is cleared, leaving
				// nothing for the next batch post.
				LeaderboardDataChangedEvent?.Invoke(key, value);
				DirtyFlag[key] = false;
			}
		}

		public void AddValue(string key, int value)
		{
			int valueCheck;
			if (!Leaderboards.TryGetValue(key, out valueCheck))
			{
				valueCheck = 0;
			}

			// A missing key counts as 0, and the sum goes through SetValue without force, so it is
			// only marked dirty.
			SetValue(key, valueCheck + value);
		}

		private bool AllowedToPost()
		{
			GameDebugAppPreferenceComponent gameDebug = GameApplication.Instance.Settings.GetComponent<GameDebugAppPreferenceComponent>();

			bool noExpirationCheck = gameDebug?.LB_NoExpirationCheck ?? false;
			// Posting is allowed once the stored epoch time has passed, or at any time when the
			// debug preference turns the check off.
			bool expirationCheck = Timestamp < DateTime.Now.ToEpoch();

			return noExpirationCheck || expirationCheck;
		}

		// Post to leaderboard if entry's last update was made over 6 hour ago
		public void PostDirtyLeaderboard()
		{
			if (!AllowedToPost()) return;

			foreach(var entry in DirtyFlag)
			{
				if(entry.Value)
				{
					LeaderboardDataChangedEvent?.Invoke(entry.Key, Leaderboards[entry.Key]);
				}
			}

			// This checks the size of DirtyFlag rather than whether any flag is true, so keys left
			// false by forced sets still push the window forward.
			if (DirtyFlag.Count > 0)
			{
				// The next tick time is 6 hours from now
				Timestamp = DateTime.Now.AddHours(6).ToEpoch();

				DirtyFlag.Clear();
			}
		}
	}
}
