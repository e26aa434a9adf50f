namespace UserInterface.Menus.Social
{
	/// <summary>
	/// The popup for redeeming a code, pushed from the hub (with the CRM's redeem menu info, which
	/// the profile reads itself when it redeems) and from the settings: the redeem screen's code
	/// entry on every platform, where Redeem.RedeemCode itself is registered on one.
	/// </summary>
	public class RedeemCodePopUp : Redeem.RedeemCode
	{
		public RedeemCodePopUp()
		{
			Name = "menu_redeemCodePopUp";
		}
	}
}
