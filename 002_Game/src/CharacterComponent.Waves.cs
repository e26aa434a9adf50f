using System.Linq;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The wave spawn descriptor that spawned the character.
	/// </summary>
	public partial class CharacterComponent
	{
		public int SpawnDescriptorID { get; private set; } = -1;

		internal WaveSpawnDescriptor SpawnDescriptor => World.GetGlobalComponent<GameplayComponent>().WaveSpawnDescriptors.ElementAtOrDefault(SpawnDescriptorID);

		/// <summary>
		/// Records the level's spawn descriptor (by its index) the character comes from.
		/// </summary>
		public void ApplySpawnData(int spawnDescriptorID)
		{
			SpawnDescriptorID = spawnDescriptorID;
		}
	}
}
