using UserInterface.Assets;
using UserInterface.Components;

namespace UserInterface.Controls.CommonButtons
{
	/// <summary>
	/// The "watch an ad" button: the label with the video icon at its right end, and a refresh icon
	/// shown when ShowRefreshIcon is set (the ad refreshes the offer). Pointcut names the ad's
	/// placement.
	/// </summary>
	public class IncentivizeButton : SimpleButton
	{
		public BitmapBase IconIncentivize { get; private set; }

		public BitmapBase IconRefresh { get; private set; }

		public string Pointcut { get; set; }

		public bool ShowRefreshIcon
		{
			get { return IconRefresh.Visible; }
			set { IconRefresh.Visible = value; }
		}

		public IncentivizeButton() : this(commonButton.btn_large_orange)
		{
		}

		public IncentivizeButton(string background) : base(background)
		{
			IconIncentivize = new BitmapBase(commonIcons.icon_video);
			IconIncentivize.Name = "mc_iconIncentivize";
			IconIncentivize.X = AssetBackground.X + AssetBackground.Width - IconIncentivize.Width - 10f;
			IconIncentivize.Y = AssetBackground.Y + (AssetBackground.Height - IconIncentivize.Height) * 0.5f;
			mc_content.AddChild(IconIncentivize);

			IconRefresh = new BitmapBase(commonIcons.icon_refresh);
			IconRefresh.Name = "mc_iconRefresh";
			IconRefresh.X = AssetBackground.X + 10f;
			IconRefresh.Y = AssetBackground.Y + (AssetBackground.Height - IconRefresh.Height) * 0.5f;
			IconRefresh.Visible = false;
			mc_content.AddChild(IconRefresh);
		}
	}
}
