using UserInterface.Bridges.PlayerProfile;

namespace UserInterface.Menus.SOLO.Controls
{
	/// <summary>
	/// An essence a mission may drop, shown by its currency icon.
	/// </summary>
	public class DropInfoEssenceItem : DropInfoCurrencyItem
	{
		public DropInfoEssenceItem(string essenceId) : base(essenceId)
		{
		}
	}
}
