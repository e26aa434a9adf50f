namespace UserInterface.Debug.Menus.MultiplayerMap.Controls
{
	/// <summary>The debug map's shared values: the white its pop-ups' texts are drawn in.</summary>
	internal static class ApplicationConstants
	{
		public const uint COLOR_WHITE = 0xFFFFFF;
	}
}
