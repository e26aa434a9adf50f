namespace UserInterface.Menus.Coop
{
	/// <summary>
	/// What CoopMain is pushed with: SkipEnterView skips the screen's push handling (the base push
	/// and its tutorial target).
	/// </summary>
	public class CoopMainParam
	{
		public bool SkipEnterView { get; set; }
	}
}
