/*
 * Shows a full-screen champion advertisement overlay made of a background, an animated dialog
 * character, a shadow, two separators, and title and subtitle text, with a near-transparent
 * blocker above the background and character. Callers set AdventureMapVO and DialogVO, then call
 * RefreshDisplay. That call fills the texts and plays the character effect and a selection sound,
 * or dismisses the overlay at once when data is missing. Touching the blocker also dismisses the
 * overlay: it leaves its parent and reports CHAMPION_ADS_END through UpdateMenuState.
 */
using Ixtarex.Engine.UI.Flash.Display;
using static UserInterface.Assets.menuWorldMap_v2;
using static UserInterface.Assets.menuDialog;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Utilities;
using UserInterface.Bridges.Mission.VO;
using Ixtarex.Aspects;
using UserInterface.Bridges.Sound;
using UserInterface.Menus.SOLO.Controls;

namespace UserInterface.Menus.SOLO.Adventure.Controls
{
	internal class ChampionAdvertisement : Ixtarex.Engine.UI.Flash.Display.Sprite, IFastAccess
	{
		private Sprite mc_blocker;
		private TextBase tf_title;
		private TextBase tf_subTitle;
		private AssetBase mc_separatorTop;
		private AssetBase mc_separatorBottom;
		private DialogCharacter mc_character;
		private AssetBase mc_background;

		internal UpdateMenuState UpdateMenuState { get; set; }

		internal GetCurrentMenuState GetCurrentMenuState { get; set; }

		public AdventureMapVO AdventureMapVO { get; set; }

		public DialogVO DialogVO { get; set; }

		public DialogCharacter CharacterDialog { get { return mc_character; }}

		public ChampionAdvertisement()
		{
			mc_background = new AssetBase(worldmap_bg_champion);
			mc_background.Name = "mc_background";
			AddChild(mc_background);

			mc_character = new DialogCharacter();
			mc_character.Name = "mc_character";
			mc_character.X = 0;
			mc_character.Y = 290;
			AddChild(mc_character);

			mc_blocker = Draw.DrawRectangle(Global.Master);
			mc_blocker.Name = "mc_blocker";
			// Added after the background and character, so it covers them, and its tiny nonzero
			// alpha keeps it practically invisible.
			mc_blocker.Alpha = 0.0001f;
			AddChild(mc_blocker);

			BitmapBase mc_shadow = new BitmapBase(Assets.menuHUDmoba.hudmoba_glowBG_generic);
			mc_shadow.Name = "mc_shadow";
			mc_shadow.X = 160;
			mc_shadow.Y = 907;
			mc_shadow.ScaleX = 2;
			mc_shadow.ScaleY = 1.72f;
			AddChild(mc_shadow);

			mc_separatorTop = new AssetBase(worldmap_bg_champion_separators);
			mc_separatorTop.Name = "mc_separatorTop";
			mc_separatorTop.X = 160;
			mc_separatorTop.Y = 900;
			AddChild(mc_separatorTop);

			mc_separatorBottom = new AssetBase(worldmap_bg_champion_separators);
			mc_separatorBottom.Name = "mc_separatorBottom";
			mc_separatorBottom.X = mc_background.Width * 0.5f - mc_separatorBottom.Width * 0.5f;
			mc_separatorBottom.X = 160;
			mc_separatorBottom.Y = 1080;
			AddChild(mc_separatorBottom);

			tf_subTitle = new TextBase();
			tf_subTitle.Name = "tf_subTitle";
			tf_subTitle.FontName = "BebasNeue";
			tf_subTitle.FontSize = 50;
			tf_subTitle.TextColor = 9869556;
			tf_subTitle.Width = mc_separatorTop.Width;
			tf_subTitle.X = 160;
			tf_subTitle.Y = 960;
			AddChild(tf_subTitle);

			tf_title = new TextBase();
			tf_title.Name = "tf_title";
			tf_title.FontName = "BebasNeue";
			tf_title.FontSize = 80;
			tf_title.TextColor = 15396086;
			tf_title.Width = mc_separatorTop.Width;
			tf_title.X = 160;
			tf_title.Y = 1030;
			AddChild(tf_title);

			// This is the only input that dismisses the overlay, and the handler unsubscribes
			// itself so later touches cannot fire it again.
			mc_blocker.TouchEnd += BlockerTouchEndHandler;
		}

		/// <summary>
		/// RefreshDisplay also calls this directly with null arguments. Because both callbacks are
		/// cleared after the invoke, a repeated call neither fails on a missing parent nor reports
		/// CHAMPION_ADS_END again.
		/// </summary>
		void BlockerTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			mc_blocker.TouchEnd -= BlockerTouchEndHandler;
			Parent?.RemoveChild(this);
			UpdateMenuState?.Invoke(AdventureMenuState.CHAMPION_ADS_END, null);
            UpdateMenuState = null;
            GetCurrentMenuState = null;
		}

		public void RefreshDisplay()
		{
			if (Stage != null)
			{
				// Sizing needs the stage, so if RefreshDisplay runs before the overlay is added,
				// the blocker keeps the size it got from Draw.DrawRectangle.
				PositionUtilities.SetFullScreen(mc_blocker, Stage, true);
			}

			if (AdventureMapVO != null && DialogVO != null)
			{
				// Maps without an ads character are treated like missing data: the overlay is
				// dismissed straight away and the ads state ends.
				if (!string.IsNullOrEmpty(AdventureMapVO.AdsCharacter))
				{
					tf_title.StringID = AdventureMapVO.AdsTitleStrID;
					tf_subTitle.StringID = AdventureMapVO.AdsSubTitleStrID;
					mc_character.VO = DialogVO;
					mc_character.PlayVFX(DialogVO.AssetPath, DialogVO.PositionX, DialogVO.PositionY, DialogVO.Scale, 0, DialogVO.RotationY);
					var root = DisplayObjectUtilities.GetRoot(this);
					var soundBridge = root?.GetBridge<SoundBridge>();
					// The sound plays only if a root is found and it provides a SoundBridge.
					soundBridge?.PlaySFX("sfx_ui_item_select");
					Visible = true;
				}
				else
				{
					BlockerTouchEndHandler(null, null);
				}
			}
			else 
			{
				BlockerTouchEndHandler(null, null);
			}
		}
	}
}
