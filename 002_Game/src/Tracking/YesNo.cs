namespace Game.Tracking {
	public enum YesNo {
		/// <summary>
		/// The member without a value continues from the one before it, so ADS_NOT_MUTED is 327971.
		/// </summary>
		ADS_ARE_MUTED = 327970,
		ADS_NOT_MUTED,
		YES = 328836,
		/// <summary>
		/// NO takes the next value after YES, which makes it 328837.
		/// </summary>
		NO,
		// Named by the game's tracking (008_Game).
		A,
		B,
		NA,
	}
}
