namespace Game
{
	// The profile's side of the ads that needs the achievements' events.
	public partial class PlayerProfileComponent
	{
		// Tells the shop's listeners (the achievements) that an item was bought in a tab of the shop.
		public void DispatchBuyItemFromShop(string tabName)
		{
			OnBuyItemFromShop?.Invoke(this, tabName);
		}
	}
}
