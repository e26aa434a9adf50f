namespace Game
{
	/// <summary>
	/// The graphics settings' switch for soft (depth-faded) effects, which need render-to-texture.
	/// </summary>
	public class SoftVFXComponent : Ixtarex.Engine.Component
	{
		public static bool EnableSoftVFX { get; set; }
	}
}
