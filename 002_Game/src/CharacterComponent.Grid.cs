using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// Where the character stands on the level's grid, and the towers that cover it.
	/// </summary>
	public partial class CharacterComponent
	{
		internal GridComponent grid => World.GetGlobalComponent<GridComponent>();

		internal GridComponent.Cell Cell { get; set; }

		internal List<TowerComponent> EnemyTowersWithinRange { get; } = new List<TowerComponent>();

		internal List<TowerComponent> AlliedTowersWithinRange { get; } = new List<TowerComponent>();
	}
}
