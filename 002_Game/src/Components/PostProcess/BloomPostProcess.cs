namespace Game.Components.PostProcess
{
	/// <summary>
	/// The graphics settings' switch for the Bloom post effect ("enablePostEffects").
	/// </summary>
	public static class BloomPostProcess
	{
		public static bool EnableBloom { get; set; } = true;
	}
}
