namespace Game
{
	/// <summary>
	/// A reward of a champion's shards (Id names them), counted as a currency.
	/// </summary>
	public class ShardReward : LevelRewardData
	{
	}
}
