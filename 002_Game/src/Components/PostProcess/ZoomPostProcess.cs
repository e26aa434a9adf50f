namespace Game.Components.PostProcess
{
	/// <summary>
	/// The graphics settings' switch for the Zoom post effect ("enablePostEffects").
	/// </summary>
	public static class ZoomPostProcess
	{
		public static bool EnableZoom { get; set; } = true;
	}
}
