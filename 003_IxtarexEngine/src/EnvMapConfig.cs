/*
 * Maps environment-map mip levels to roughness on a base-2 scale with a fixed count of five
 * levels. It also derives per-channel reciprocals that scale an average color to one.
 */
using Ixtarex.Engine.Math;

namespace Ixtarex.Engine
{
    public class EnvMapConfig : IEnvMapConfig
    {
        public int GetMipmapCount(int size)
        {
            return 5;
        }
        public float GetRoughness(int size, int level)
        {
            // Level 4 gives 2^0 = 1, level 3 gives 0.5 and level 0 gives 1/16. GetMipmapLevel
            // inverts this, so roughness 0.5 maps to -1 + 4 = 3.
            return GameMath.Clamp01(GameMath.Pow(2f, level - GetMipmapCount(size) + 1));
        }
        public float GetMipmapLevel(int size, float roughness)
        {
            return GameMath.Log(GameMath.Clamp01(roughness), 2f) + GetMipmapCount(size) - 1;
        }

        public Vector3 GetNormalizationFactor(Color avgColor)
        {
            return new Vector3(
                avgColor.R == 0.0f ? 1.0f : (1.0f / avgColor.R),
                avgColor.G == 0.0f ? 1.0f : (1.0f / avgColor.G),
                avgColor.B == 0.0f ? 1.0f : (1.0f / avgColor.B));
        }
    }
}
