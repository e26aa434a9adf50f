// Stand-in for the native renderer's model format (glitch collada): an animation channel and its kinds.
namespace glitch.collada
{
	public class SChannel
	{
		public enum Type
		{
			Transform,
			Morph,
			Material,
		}
	}
}
