namespace UserInterface.Assets
{
	/// <summary>
	/// Image paths for the slabs (banner images) of the modes and rewards, under the "menuSlabs" folder (the names the screens use).
	/// </summary>
	public class menuSlabs
	{
		public static string Background_RewardGW = "menuSlabs/Background_RewardGW.png";

		public static string multi_moba = "menuSlabs/multi_moba.png";
	}
}
