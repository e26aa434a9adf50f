// Stand-in for the engine's physics: the wind that pushes ragdolls (no physics here).
namespace Ixtarex.Engine
{
	public class RagdollWindComponent : Component
	{
		public Vector3 Direction { get; set; }

		public float Strength { get; set; }

		public float WindForce => Strength;
	}
}
