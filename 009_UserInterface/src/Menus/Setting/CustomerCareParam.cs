namespace UserInterface.Menus.Setting
{
	/// <summary>
	/// What CustomerCare may be pushed with: the tab it opens on.
	/// </summary>
	public class CustomerCareParam
	{
		public int TabIndex { get; set; }

		public CustomerCareParam(int tabIndex)
		{
			TabIndex = tabIndex;
		}
	}
}
