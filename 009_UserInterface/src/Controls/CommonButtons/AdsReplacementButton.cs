using UserInterface.Assets;
using UserInterface.Components;

namespace UserInterface.Controls.CommonButtons
{
	/// <summary>
	/// The button that stands in for an ad where ads are replaced (a free reward): the free reward
	/// icon at its right end, a refresh icon shown with ShowRefreshIconIVAds, and
	/// GetYAdsReplacementButton, the label's offset below the button's middle.
	/// </summary>
	public class AdsReplacementButton : SimpleButton
	{
		private float _labelOffsetY;

		public BitmapBase IconAdsReplacement { get; private set; }

		public BitmapBase IconRefresh { get; private set; }

		public bool ShowRefreshIconIVAds
		{
			get { return IconRefresh.Visible; }
			set { IconRefresh.Visible = value; }
		}

		public float GetYAdsReplacementButton
		{
			get { return _labelOffsetY; }
			set
			{
				_labelOffsetY = value;
				Textfield.Y = AssetBackground.Y + AssetBackground.Height * 0.5f + value;
			}
		}

		public AdsReplacementButton() : this(commonButton.btn_large_orange)
		{
		}

		public AdsReplacementButton(string background) : base(background)
		{
			IconAdsReplacement = new BitmapBase(commonIcons.icon_free_reward);
			IconAdsReplacement.Name = "mc_iconAdsReplacement";
			IconAdsReplacement.X = AssetBackground.X + AssetBackground.Width - IconAdsReplacement.Width - 10f;
			IconAdsReplacement.Y = AssetBackground.Y + (AssetBackground.Height - IconAdsReplacement.Height) * 0.5f;
			mc_content.AddChild(IconAdsReplacement);

			IconRefresh = new BitmapBase(commonIcons.icon_refresh);
			IconRefresh.Name = "mc_iconRefresh";
			IconRefresh.X = AssetBackground.X + 10f;
			IconRefresh.Y = AssetBackground.Y + (AssetBackground.Height - IconRefresh.Height) * 0.5f;
			IconRefresh.Visible = false;
			mc_content.AddChild(IconRefresh);
		}
	}
}
