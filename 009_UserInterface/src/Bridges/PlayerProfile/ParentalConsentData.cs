namespace UserInterface.Bridges.PlayerProfile
{
	/// <summary>
	/// A parental consent asked for: the number the parent texts and the pin the text carries.
	/// </summary>
	public class ParentalConsentData
	{
		public string phone;

		public string pin;
	}
}
