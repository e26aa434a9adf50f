namespace UserInterface.Menus.Setting
{
	/// <summary>
	/// The keyboard hints' switch: "True" while the HUD and the hub show the keys' hints, anything
	/// else hides them. The HUD sets it with the control mode and flips it with its hint key.
	/// </summary>
	public class HintMenuKeyboard
	{
		public static string toggleHint = "False";
	}
}
