namespace Game.Components.PostProcess
{
	/// <summary>
	/// The graphics settings' switch for the DepthOfField post effect ("enablePostEffects").
	/// </summary>
	public static class DepthOfFieldPostProcess
	{
		public static bool EnableDepthOfField { get; set; } = true;
	}
}
