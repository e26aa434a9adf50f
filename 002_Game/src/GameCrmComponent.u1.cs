namespace Game
{
	public partial class GameCrmComponent
	{
		/// <summary>
		/// Whether the CRM's pointcuts (its offers and popups at points of the flow) may show; the
		/// UI's roots turn them off while loading.
		/// </summary>
		public bool PointcutsEnabled { get; private set; } = true;

		public void EnablePointcuts(bool isEnabled)
		{
			PointcutsEnabled = isEnabled;
		}
	}
}
