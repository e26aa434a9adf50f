using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// A named area of a level (a team's base, the jungle, ...): the ground within its radius.
	/// </summary>
	[Component("Gameplay/Area")]
	public class AreaComponent : Component
	{
		public string AreaName { get; set; }

		public float Radius { get; set; } = 10f;

		public bool Contains(Vector3 position)
		{
			Vector3 offset = (position - GameObject.WorldPosition).WithY(0);
			return offset.LengthSq <= Radius * Radius;
		}
	}
}
