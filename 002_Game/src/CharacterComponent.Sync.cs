namespace Game
{
	/// <summary>
	/// The character's network synchronization.
	/// </summary>
	public partial class CharacterComponent
	{
		public CharacterSynchronizationComponent CharacterSynchronization => GetComponent<CharacterSynchronizationComponent>();
	}
}
