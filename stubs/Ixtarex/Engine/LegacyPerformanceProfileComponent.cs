// Stand-in for the engine's device performance profile: the device's generation, which a setting may overwrite.
namespace Ixtarex.Engine
{
	public class LegacyPerformanceProfileComponent : Component
	{
		public enum Generation
		{
			Native,
			Minimum,
			Generation1,
			Generation2,
			Generation2_5,
			Generation3,
			Generation4,
			Generation4_5,
			Generation5,
			Generation5_5,
			Generation6,
		}

		private Generation? overwriteGeneration;

		// No device is measured here: without an overwrite the generation is the native one.
		public Generation CurrentGeneration => overwriteGeneration ?? Generation.Native;

		public void SetCurrentGeneration(Generation generation)
		{
			overwriteGeneration = generation;
		}

		public void RemoveOverwriteGeneration()
		{
			overwriteGeneration = null;
		}
	}
}
