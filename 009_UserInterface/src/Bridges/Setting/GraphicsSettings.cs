namespace UserInterface.Bridges.Setting
{
	/// <summary>
	/// The graphics settings that the settings screen edits and GraphicsSettingsBridge reads from
	/// and saves to the game's GraphicsSettingsComponent. A new one holds the defaults: the low
	/// preset and qualities, one sample, no post effects, full render size, windowed.
	/// </summary>
	public class GraphicsSettings
	{
		public GraphicsPreset graphicsPreset;

		public float renderTargetSizeScale = 1;

		public GraphicsQuality shadowQuality;

		public bool enablePostEffects;

		public MSAALevel renderTargetMSAA = MSAALevel.Multisample1x;

		public GraphicsQuality environmentQuality;

		public bool enableFullscreen;

		public Resolution windowResolution;

		public GraphicsQuality fpsLimiter;
	}
}
