using System.Collections.Generic;
using Game;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.VFX;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Components.Interfaces;

namespace UserInterface.Menus.HUD.Controls
{
	/// <summary>
	/// A card of the hub's live ops feed lists: the CRM's feed item (its image, title and short
	/// description) on the promo frame, and a holder for the highlight effects the hub plays on it.
	/// A touch leads where the card's Redirection points (the hub's tap handler).
	/// </summary>
	public class SocialHubLiveOpsFeedItem : Sprite, IVFXPlayable
	{
		private Sprite mc_content;

		private AssetBase mc_background;

		private ImageLoaderBase mc_icon;

		private TextBase tf_title;

		private TextBase tf_description;

		private Sprite mc_vfxHolder;

		private List<VFX> list_vfxInstances = new List<VFX>();

		public GameCrmComponent.GameNewsFeedItem FeedItem { get; private set; }

		// False while a downloaded image's path is still on its way.
		public bool IsImageLoaded { get; set; }

		public ImageLoaderBase AssetIcon => mc_icon;

		public Sprite Content => mc_content;

		public Sprite VfxHolder => mc_vfxHolder;

		public VFXManager VfxManager { get; set; }

		public SocialHubLiveOpsFeedItem()
		{
			mc_content = new Sprite { Name = "mc_content" };
			AddChild(mc_content);
			mc_background = new AssetBase(menuSocialHub.socialHub_frame_promo) { Name = "mc_background", Width = 250f, Height = 290f };
			mc_content.AddChild(mc_background);
			mc_icon = new ImageLoaderBase(250f, 180f) { Name = "mc_icon" };
			mc_content.AddChild(mc_icon);
			tf_title = new TextBase { Name = "tf_title", FontName = "BebasNeue", FontSize = 30, Width = 250f, Y = 185f };
			mc_content.AddChild(tf_title);
			tf_description = new TextBase { Name = "tf_description", FontSize = 20, Width = 250f, Y = 220f, Multiline = true };
			mc_content.AddChild(tf_description);
			mc_vfxHolder = new Sprite { Name = "mc_vfxHolder", MouseEnabled = false, MouseChildren = false };
			mc_content.AddChild(mc_vfxHolder);
		}

		/// <summary>
		/// Shows the feed item. An image of the game's own art loads at once; a downloaded one
		/// (IsIrisAsset) waits for the path the hub asks the CRM for.
		/// </summary>
		public void SetItem(GameCrmComponent.GameNewsFeedItem item, PlayerProfileComponent profile)
		{
			FeedItem = item;
			tf_title.StringID = item?.Title;
			tf_description.StringID = item?.ShortDescription;
			if (item != null && !item.IsIrisAsset && !string.IsNullOrEmpty(item.SmallImage))
			{
				mc_icon.BasePath = "./Menus/assets/png/_loaded/";
				mc_icon.ImagePath = item.SmallImage;
			}
		}

		public void PlayVFX(string filename, float posX = 0f, float posY = 0f, float scale = 100f, float rotationX = 0f, float rotationY = 0f, VFXManager vfxManager = null)
		{
			if (vfxManager != null)
				VfxManager = vfxManager;
			if (VfxManager == null)
				return;
			VFX instance = VfxManager.GetInstance(filename);
			instance.Name = "mc_instance";
			instance.UniformScale = scale;
			instance.Loop = true;
			instance.X = posX;
			instance.Y = posY;
			instance.RotationX = rotationX;
			instance.RotationY = rotationY;
			mc_vfxHolder.AddChild(instance);
			list_vfxInstances.Add(instance);
		}

		public void ReleaseVFX()
		{
			if (VfxManager != null)
			{
				foreach (VFX instance in list_vfxInstances)
					VfxManager.ReleaseInstance(instance);
			}
			list_vfxInstances.Clear();
			mc_vfxHolder.RemoveAllChildren();
		}
	}
}
