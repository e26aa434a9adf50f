using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;

namespace UserInterface.Menus.HUD.Controls
{
	/// <summary>
	/// The hub's promotion: the news feed's first card (its image and title) and a button that
	/// leads where the card points (no card: the journal's news).
	/// </summary>
	public class SocialHubPromoButton : Control
	{
		SimpleButton btn_purchase;

		ImageLoaderBase mc_image;

		TextBase tf_title;

		public SimpleButton ButtonPurchase => btn_purchase;

		// The card shown: its id and where it leads (null: none).
		public string CurrentID { get; private set; }

		public string CurrentRedirection { get; private set; }

		public SocialHubPromoButton()
		{
			mc_image = new ImageLoaderBase(460f, 260f) { Name = "mc_image" };
			AddChild(mc_image);
			tf_title = new TextBase { Name = "tf_title", FontName = "BebasNeue", FontSize = 30, Width = 460f, Y = 270f };
			AddChild(tf_title);
			btn_purchase = new SimpleButton("") { Name = "btn_purchase" };
			AddChild(btn_purchase);
		}

		/// <summary>
		/// Shows the feed's first card, or none when the feed is empty (a starter pack then leads
		/// nowhere but the news).
		/// </summary>
		public void InitData(bool isStarterPack, int feedItemCount)
		{
			GameCrmComponent.GameNewsFeedItem item = feedItemCount > 0 ? GameApplication.Instance.World.CRM?.GetUserComponent<GameCrmComponent>()?.GetNewsFeedItem(0) : null;
			CurrentID = item?.Id;
			CurrentRedirection = item?.Redirection;
			tf_title.StringID = item?.Title;
			if (!string.IsNullOrEmpty(item?.Image))
				mc_image.Load(item.Image);
		}
	}
}
