using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using System.Net.Http.Headers;
using Newtonsoft.Json;

namespace Game
{
	/// <summary>
	/// A clan's guild war record as the server saves it in the clan's storage: the season it
	/// plays, its rating and defenses, its current matchup and who saved it last.
	/// </summary>
	public partial class GuildwarInfo
	{
		[JsonIgnore]
		public PlayerProfileComponent profile;

		/// <summary>
		/// Not yet saved: the server made it on the first read.
		/// </summary>
		[JsonIgnore]
		public bool IsNew { get; set; }

		/// <summary>
		/// The storage's version tag of the saved record, sent back on the next save.
		/// </summary>
		[JsonIgnore]
		public EntityTagHeaderValue Etag { get; set; }

		public int Version { get; set; }

		public string ClanId { get; set; }

		public string CreatedBy { get; set; }

		public string ChangedBy { get; set; }

		public DateTime SavedDate { get; set; }

		/// <summary>
		/// The season the clan plays.
		/// </summary>
		public int ActiveIndex { get; set; }

		public int ELO { get; set; }

		public int DefenseCount { get; set; }

		public DateTime LastMatchmakingDate { get; set; } = DateTime.MinValue;

		public int DisqualifiedSeasonId { get; set; } = -1;

		public DateTime DisqualifiedTime { get; set; } = DateTime.MinValue;
	}
}
