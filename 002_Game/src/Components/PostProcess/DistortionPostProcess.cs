namespace Game.Components.PostProcess
{
	/// <summary>
	/// The graphics settings' switch for the Distortion post effect ("enablePostEffects").
	/// </summary>
	public static class DistortionPostProcess
	{
		public static bool EnableDistortion { get; set; } = true;
	}
}
