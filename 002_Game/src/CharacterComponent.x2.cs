namespace Game
{
	public partial class CharacterComponent
	{
		/// <summary>
		/// The gold the character picked up in the match (the MOBA's score screen shows it).
		/// </summary>
		public int NumberOfGoldDrops { get; set; }
	}
}
