// Stand-in for the engine's math: how a curve goes from one key to the next.
namespace Ixtarex.Engine
{
	public enum CurveInterpolation
	{
		Constant,
		Linear,
	}
}
