/*
 * Lists the kinds of challenge the interface can refer to, from game modes and shops to guild
 * actions, with None as 0.
 */
namespace UserInterface.Bridges.Challenge.VO
{
	public enum ChallengeType
	{
		None,
		Moba,
		Coop,
		WorldMap,
		Shop,
		ShopRefill,
		ShopSpecial,
		PVPShop,
		AdShop,
		AdsReplacementShop,
		GuildShop,
		GuildJoin,
		GuildGift,
		GuildCheckin,
		GuildWar,
		BlackMarket,
		ShopBundle,
		ShopOutfits,
		ShopSNK,
		ShopEvent,
		PowerUp,
		PowerUpGear,
		Summon,
		Boss,
		Dungeon,
		Friends,
		UseFriendLending,
		Gear,
		Evolve,
		Awaken,
		Rivals,
		Tower,
		Arena,
		Advertisement,
		Fusion,
		/// <summary>
		/// Count is last, so its value, 35, equals the number of members above it.
		/// </summary>
		Count
	}
}
