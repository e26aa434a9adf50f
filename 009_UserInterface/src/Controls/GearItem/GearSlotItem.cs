namespace UserInterface.Controls.GearItem
{
	/// <summary>
	/// A champion's gear slot: the gear equipped there, if any, and its news mark, cleared once the
	/// slot is opened.
	/// </summary>
	public class GearSlotItem : GearItem
	{
		public bool IsEquipped { get; set; }

		public void RefreshNewsIcon()
		{
			mc_newsIcon.Visible = false;
		}
	}
}
