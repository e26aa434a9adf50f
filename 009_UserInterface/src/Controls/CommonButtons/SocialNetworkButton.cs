using UserInterface.Assets;
using UserInterface.Components;

namespace UserInterface.Controls.CommonButtons
{
	/// <summary>
	/// A social network's connect button: the network's icon, and while IsLoggedIn is true the
	/// "on" background with the connected label, otherwise the "off" background with the connect
	/// label. Nothing changes until IsLoggedIn is set.
	/// </summary>
	public class SocialNetworkButton : SimpleButton
	{
		private bool? _isLoggedIn;
		private BitmapBase mc_icon;

		public string OnBackgroundImage { get; set; }
		public string OffBackgroundImage { get; set; }
		public string ConnectedStrId { get; set; }
		public string DisconnectedStrId { get; set; }

		public bool? IsLoggedIn
		{
			get { return _isLoggedIn; }
			set
			{
				_isLoggedIn = value;
				if (!value.HasValue)
				{
					return;
				}
				string background = value.Value ? OnBackgroundImage : OffBackgroundImage;
				if (!string.IsNullOrEmpty(background))
				{
					AssetBackground.Img = background;
				}
				LabelID = value.Value ? ConnectedStrId : DisconnectedStrId;
			}
		}

		public SocialNetworkButton(string icon) : base(commonButton.btn_large)
		{
			mc_icon = new BitmapBase(icon);
			mc_icon.Name = "mc_icon";
			mc_icon.X = AssetBackground.X + 10f;
			mc_icon.Y = AssetBackground.Y + (AssetBackground.Height - mc_icon.Height) * 0.5f;
			mc_content.AddChild(mc_icon);
		}
	}
}
