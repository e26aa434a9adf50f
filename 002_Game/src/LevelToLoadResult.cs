using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The answer to AskLevelToLoadRequest: the level the profile goes to.
	/// </summary>
	public class LevelToLoadResult
	{
		public LevelArguments lArgs { get; set; }
	}
}
