using UserInterface.Bridges.Social;

namespace UserInterface.Menus.Social
{
	/// <summary>
	/// What Social may be pushed with: the category of the tab it opens on.
	/// </summary>
	public class SocialMenuParam
	{
		public SocialCategory TabIndex { get; set; }

		public SocialMenuParam(SocialCategory tabIndex)
		{
			TabIndex = tabIndex;
		}
	}
}
