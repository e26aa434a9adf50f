namespace Game
{
	public partial class GamePreferencesComponent
	{
		/// <summary>
		/// Whether the player plays on the public test realm (the profile says so).
		/// </summary>
		public bool IsPTRU()
		{
			return World.GetProfile()?.IsPTRU ?? false;
		}
	}
}
