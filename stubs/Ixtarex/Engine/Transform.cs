// Stand-in for the engine runtime's math: a translation, rotation and scale.
namespace Ixtarex.Engine
{
	public struct Transform
	{
		public Vector3 Translation;
		public Quaternion Rotation;
		public Vector3 Scale;
	}
}
