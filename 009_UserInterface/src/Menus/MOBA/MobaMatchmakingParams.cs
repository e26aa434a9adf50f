namespace UserInterface.Menus.MOBA
{
	/// <summary>
	/// What MobaMatchmaking may be pushed with: whether the player already pressed Ready.
	/// </summary>
	public class MobaMatchmakingParams
	{
		public bool IsReadyBtnPressed { get; set; }
	}
}
