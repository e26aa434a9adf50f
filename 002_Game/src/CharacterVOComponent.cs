using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The character's voice: the line it says when it comes into a fight, unless its spawner
	/// keeps it quiet.
	/// </summary>
	[Component("Character/Character VO", false)]
	public class CharacterVOComponent : Component
	{
		/// <summary>
		/// Whether the character says its spawn line (its spawner decides).
		/// </summary>
		public bool PlaySpawnVO { get; set; } = true;

		[Ixtarex.Util.Sound]
		public string SpawnVO { get; set; }

		public override void OnStart()
		{
			base.OnStart();
			if (PlaySpawnVO && !string.IsNullOrEmpty(SpawnVO))
				World.Audio?.PlaySound(SpawnVO, GameObject);
		}
	}
}
