/*
 * Shows a loading-hint image sized to cover the whole master screen area; assigning LoadingHintVO
 * starts an asynchronous load of its Image1, and only after that load completes is the image
 * scaled and placed.
 */
namespace UserInterface.Menus.Loading.Controls
{
	using Bridges.Lore.VO;
	using Components;
	using Ixtarex.Engine.UI.Controls;
	using System;
	using UserInterface.Config;

	public class LoadingHintSplash : Ixtarex.Engine.UI.Flash.Display.Sprite
	{
		private LoadingHintVO _loadingHintVO;

		private ImageLoaderBase mc_splash;

		public LoadingHintVO LoadingHintVO
		{
			get
			{
				return this._loadingHintVO;
			}
			set
			{
				this._loadingHintVO = value;
				this.RefreshDisplay();
			}
		}

		public LoadingHintSplash()
		{
			mc_splash = new ImageLoaderBase();
			mc_splash.Name = "mc_splash";
			mc_splash.ScaleMode = ImageLoader.ScaleModes.FILL;
			mc_splash.BasePath = "./Menus/assets/png/_loaded/loadingHints/";
			AddChild(mc_splash);
		}

		private async void RefreshDisplay()
		{
			await mc_splash.Load(_loadingHintVO.Image1);
			this.mc_splash.Width = UserInterface.Config.Global.Master.Width;
			this.mc_splash.X = 0;
			this.mc_splash.ScaleY = this.mc_splash.ScaleX;
			// Width is matched first and the extra height is split above and below (a 1200-high
			// image on a 1000-high screen gets Y = -100); if the image is still shorter than the
			// screen, height is matched instead and the width overflow is centered.
			this.mc_splash.Y = (this.mc_splash.Height - UserInterface.Config.Global.Master.Height) * -0.5f;
			if (this.mc_splash.Height < UserInterface.Config.Global.Master.Height)
			{
				this.mc_splash.Height = UserInterface.Config.Global.Master.Height;
				this.mc_splash.ScaleX = this.mc_splash.ScaleY;
				this.mc_splash.Y = 0;
				this.mc_splash.X = (this.mc_splash.Width - UserInterface.Config.Global.Master.Width) * -0.5f;
			}
		}
	}
}
