namespace Game
{
	/// <summary>
	/// The graphics settings' switch for deferred composition of the scene.
	/// </summary>
	public class DeferredCompositorComponent : Ixtarex.Engine.Component
	{
		public static bool EnableDeferred { get; set; }
	}
}
