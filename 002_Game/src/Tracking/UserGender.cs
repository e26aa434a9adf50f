namespace Game.Tracking {
	/// <summary>
	/// The codes are explicit, and NOT_SHARED is a separate value, so it is not the same as the
	/// default of 0.
	/// </summary>
	public enum UserGender {
		MALE = 212301,
		FEMALE = 212302,
		NOT_SHARED = 214607,
		// Named by the game's tracking (008_Game).
	}
}
