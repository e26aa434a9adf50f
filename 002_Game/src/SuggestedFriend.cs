/*
 * Holds one suggested friend's profile as read from JSON, with JSON keys mapped onto properties
 * that only this class can set. The FedId setter normalises the identifier with a fixed prefix as
 * it is assigned. Champion-lending data and the two nullable scores have public setters and no
 * JSON mapping, so other code fills them after creation.
 */
using GameBase;
using Ixtarex.Engine;
using Ixtarex.Network;
using Ixtarex.Network.API;
using Newtonsoft.Json;
using System;
using System.Linq;

namespace Game
{
	public class SuggestedFriend
	{
		#region Properties

		[JsonProperty("PlayerName")] public string Name { get; private set; }
		[JsonProperty("SearchName")] public string SearchName { get; private set; }
		[JsonProperty("Alias")] public string Alias { get; private set; }
		[JsonProperty("Avatar")] public string Avatar { get; private set; }
		[JsonProperty("Level")] public int Level { get; private set; }
		[JsonProperty("Credential")] public string Credential { get; private set; }
		[JsonProperty("BattleRating")] public int BattleRating { get; private set; }

		private string fed_id;
		[JsonProperty("FedId")]
		public string FedId
		{
			get => fed_id;

			private set
			{
				// Adds the prefix only when it is missing, so "abc" becomes "fed_id:abc". Null, or
				// any value containing the marker anywhere, is stored unchanged.
				if (value != null && !value.Contains("fed_id:"))
				{
					fed_id = "fed_id:" + value;
				}
				else
				{
					fed_id = value;
				}
			}
		}
		public LoadoutDataSimplified ChampionLendingInfo { get; set; }
		public HeroDef ChampionLendingHero { get; set; }

		#endregion Properties

		#region Methods
		public int? ArenaScore { get; set; }
		public int? MobaScore { get; set; }

		internal SuggestedFriend()
		{
		}

		public override string ToString()
		{
			// Null scores print as empty text; BattleRating and the champion-lending fields are
			// left out.
			return string.Format("Name: {0} | SearchName: {1} | Alias: {2} | Avatar: {3} | Level: {4} | Credential: {5} | FedId: {6} | ArenaScore: {7} | MobaScore: {8}", 
				Name, 
				SearchName,
				Alias,
				Avatar,
				Level,
				Credential,
				FedId,
				ArenaScore,
				MobaScore);
		}

		#endregion Methods
	}
}
