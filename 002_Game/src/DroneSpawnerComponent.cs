using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// Makes a character's drone from its template when the character starts; the party spawner
	/// hides and shows the drone with the character during the spawn animation.
	/// </summary>
	[Component("Game Specific/Drone Spawner")]
	public class DroneSpawnerComponent : Component
	{
		/// <summary>
		/// The drone's template file (none: the character has no drone).
		/// </summary>
		public string DroneTemplate { get; set; }

		public GameObject DroneObject { get; private set; }

		public override void OnStart()
		{
			base.OnStart();

			if (DroneObject == null && !string.IsNullOrEmpty(DroneTemplate))
				DroneObject = GameObject.AddGameObjectFromFile(DroneTemplate, "Drone", GameObject.WorldPosition);
		}
	}
}
