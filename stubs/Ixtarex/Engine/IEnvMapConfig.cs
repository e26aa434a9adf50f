// Stand-in for the engine runtime's renderer: what an environment map's mip levels and roughness
// are asked through.
namespace Ixtarex.Engine
{
	public interface IEnvMapConfig
	{
		int GetMipmapCount(int size);

		float GetRoughness(int size, int level);

		float GetMipmapLevel(int size, float roughness);

		Vector3 GetNormalizationFactor(Color avgColor);
	}
}
