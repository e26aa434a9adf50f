namespace Game.Components.PostProcess
{
	/// <summary>
	/// The graphics settings' switch for the Vignette post effect ("enablePostEffects").
	/// </summary>
	public static class VignettePostProcess
	{
		public static bool EnableVignette { get; set; } = true;
	}
}
