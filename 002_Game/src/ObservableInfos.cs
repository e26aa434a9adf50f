namespace Game
{
	/// <summary>
	/// What the AI noted about an object it observes; the behaviour tree copies it rather than
	/// share it between knowledge entries.
	/// </summary>
	public class ObservableInfos
	{
		public ObservableInfos()
		{
		}

		public ObservableInfos(ObservableInfos other)
		{
		}
	}
}
