/*
 * Builds one player's row for the MOBA loading screen: a frame background, the player and champion
 * names, and a champion portrait inside a drawn frame. The owning list creates each row, calls
 * RefreshDisplay to choose the left- or right-facing layout, then calls RefreshData to fill it
 * from a PlayerVO.
 */
namespace UserInterface.Menus.Loading
{
	using Bridges.PlayerProfile.VO;
	using Components;
	using global::System;
	using global::System.Collections.Generic;
	using global::System.Reflection;
	using UserInterface.Config;
	using Utilities;

	internal class MobaLoadingLoadoutItem : Ixtarex.Engine.UI.Flash.Display.Sprite
	{
		private Ixtarex.Engine.UI.Flash.Display.Sprite mc_background;

		private UserInterface.Components.BitmapBase mc_bgFrame;

		private UserInterface.Components.TextBase tf_playerName;

		private UserInterface.Components.TextBase tf_championName;

		private Ixtarex.Engine.UI.Flash.Display.Sprite mc_portraitFrame;

		private UserInterface.Components.ImageLoaderBase mc_championPortrait;

		public MobaLoadingLoadoutItem()
		{
			mc_background = new Ixtarex.Engine.UI.Flash.Display.Sprite();
			mc_background.Name = "mc_background";
			AddChild(mc_background);
			mc_bgFrame = new UserInterface.Components.BitmapBase(UserInterface.Assets.menuMoba.moba_loading_frame);
			mc_bgFrame.Name = "mc_bgFrame";
			mc_background.AddChild(mc_bgFrame);
			tf_playerName = new UserInterface.Components.TextBase();
			tf_playerName.Name = "tf_playerName";
			tf_playerName.FontName = "Roboto";
			tf_playerName.FontSize = 30;
			AddChild(tf_playerName);
			tf_championName = new UserInterface.Components.TextBase();
			tf_championName.Name = "tf_championName";
			tf_championName.FontName = "BebasNeue";
			tf_championName.FontSize = 40;
			AddChild(tf_championName);
			// Added before the portrait, so the 192-square frame draws behind the 178-square
			// image.
			mc_portraitFrame = UserInterface.Utilities.Draw.DrawRectangle(192f, 192f, 0u);
			mc_portraitFrame.Name = "mc_portraitFrame";
			AddChild(mc_portraitFrame);
			mc_championPortrait = new UserInterface.Components.ImageLoaderBase(178f, 178f);
			mc_championPortrait.Name = "mc_championPortrait";
			AddChild(mc_championPortrait);
		}

		/// <summary>
		/// Fire-and-forget: callers such as RefreshData return without waiting for the image to
		/// arrive.
		/// </summary>
		public async void LoadPortrait(string imgPath)
		{
			await mc_championPortrait.Load(imgPath);
		}

		/// <summary>
		/// The right-hand layout mirrors the frame by rotating mc_background 180 degrees about Y
		/// and shifting it 568 to the right so the flipped frame lines up. It also moves the
		/// portrait to the far side and right-aligns both names.
		/// </summary>
		public void RefreshDisplay(bool isLeft)
		{
			if (isLeft)
			{
				tf_championName.X = 210f;
				tf_championName.Y = 84f;
				tf_playerName.X = 208f;
				tf_playerName.Y = 26f;
				mc_portraitFrame.X = 5f;
				mc_portraitFrame.Y = 5f;
				mc_championPortrait.X = 11f;
				mc_championPortrait.Y = 11f;
				tf_championName.TextColor = 8424702u;
				tf_championName.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.LEFT;
				tf_playerName.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.LEFT;
			}
			else
			{
				mc_background.RotationY = 180f;
				mc_background.X = 568f;
				mc_championPortrait.X = 379f;
				mc_championPortrait.Y = 11f;
				mc_portraitFrame.X = 372f;
				mc_portraitFrame.Y = 5f;
				tf_championName.X = 58f;
				tf_championName.Y = 84f;
				tf_playerName.X = 55f;
				tf_playerName.Y = 26f;
				tf_championName.TextColor = 16135477u;
				tf_championName.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.RIGHT;
				tf_playerName.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.RIGHT;
			}
		}

		/// <summary>
		/// Null-tolerant: a null player, or one with no selected champion, sets the text fields to
		/// null and passes null to LoadPortrait instead of throwing.
		/// </summary>
		public void RefreshData(PlayerVO playerVo)
		{
			this.tf_playerName.Text = ((playerVo != null) ? playerVo.PlayerName : null);
			this.tf_championName.StringID = ((playerVo == null || playerVo.SelectedChampionVo == null) ? null : playerVo.SelectedChampionVo.NameStrId);
			this.LoadPortrait((playerVo == null || playerVo.SelectedChampionVo == null) ? null : playerVo.SelectedChampionVo.Portrait);
		}
	}
}
