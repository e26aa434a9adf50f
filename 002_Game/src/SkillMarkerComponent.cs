using System.Linq;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// A marker in a character's effect (a ring, an aim): its meshes take the colour of the
	/// character's side as seen by the player.
	/// </summary>
	[Component("Skill/Skill Marker")]
	public class SkillMarkerComponent : Component
	{
		CharacterRole characterRole;

		public Color PlayerColor { get; set; } = Color.Green;
		public Color AllyColor { get; set; } = Color.Blue;
		public Color EnemyColor { get; set; } = Color.Red;

		public CharacterRole CharacterRole
		{
			get { return characterRole; }
			set
			{
				characterRole = value;
				Color color;
				switch (characterRole)
				{
					case CharacterRole.Player:
						color = PlayerColor;
						break;
					case CharacterRole.Ally:
						color = AllyColor;
						break;
					case CharacterRole.Enemy:
						color = EnemyColor;
						break;
					default:
						return;
				}
				foreach (MeshComponent mesh in GameObject.AllComponents.OfType<MeshComponent>())
					mesh.Materials.SetParameter("MarkerColor", color);
			}
		}
	}
}
