using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// The level's wave spawn descriptors, by index (the characters they spawn know them by it).
	/// </summary>
	public partial class GameplayComponent
	{
		internal List<WaveSpawnDescriptor> WaveSpawnDescriptors { get; } = new List<WaveSpawnDescriptor>();
	}
}
