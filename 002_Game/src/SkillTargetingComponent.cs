using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The player's aiming of the character's skills: the skill being aimed, the target under the
	/// aim and the one the player locked, and the area's place (an offset from the character) and
	/// direction; the marker turns with the aim.
	/// </summary>
	[Component("Game Specific/Skill Targeting")]
	public class SkillTargetingComponent : Component
	{
		public SkillComponent CurrentSkill { get; set; }

		public ITargetable CurrentTarget { get; set; }

		public ITargetable CurrentLockedTarget { get; set; }

		public Vector3 TargetAreaPositionOffset { get; set; }

		public Vector3 TargetAreaDirection { get; set; } = Vector3.Front;

		/// <summary>
		/// The object that shows the aimed area.
		/// </summary>
		public GameObject Marker { get; set; }

		public Vector3 GetTargetAreaPositionOffset() => TargetAreaPositionOffset;

		public Vector3 GetTargetAreaDirection() => TargetAreaDirection;

		/// <summary>
		/// Turns the marker to the aimed direction (on the ground).
		/// </summary>
		public void SetMarkerRotation()
		{
			Vector3 flat = TargetAreaDirection.WithY(0);
			if (Marker != null && !flat.IsZero)
				Marker.WorldRotation = Quaternion.LookRotation(flat);
		}
	}
}
