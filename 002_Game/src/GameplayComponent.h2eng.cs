namespace Game
{
	public partial class GameplayComponent
	{
		// The level has started once the level's gameplay component has.
		public bool LevelStarted => IsStarted;
	}
}
