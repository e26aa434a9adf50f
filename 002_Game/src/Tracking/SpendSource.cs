namespace Game.Tracking
{
	// What a cost was paid for, on the outfit and awakening paths that take costs away directly.
	public enum SpendSource
	{
		OUTFIT_UPGRADE,
		HERO_AWAKEN,
	}
}
