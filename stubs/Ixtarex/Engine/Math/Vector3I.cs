// Stand-in for the engine runtime's math types: a vector of three integers (a file names it in a
// using alias only).
namespace Ixtarex.Engine.Math
{
	public struct Vector3I
	{
	}
}
