namespace Game.Components.PostProcess
{
	/// <summary>
	/// The graphics settings' switch for the ColorCorrection post effect ("enablePostEffects").
	/// </summary>
	public static class ColorCorrectionPostProcess
	{
		public static bool EnableColorCorrection { get; set; } = true;
	}
}
