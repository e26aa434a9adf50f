/*
 * Builds a portrait tile: a container that ignores mouse input holds a canvas with a framing
 * bitmap drawn over it, and the tile's hit area is taken from their combined bounds. Setting
 * HeroId stores the id and starts an asynchronous load of a portrait path built from it. On
 * success the loaded bitmap is painted into the canvas as a fill clipped to a nine-point polygon.
 * The loader is not added to the display list here; only its bitmap data is used.
 */
using System;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Assets;
using UserInterface.Components;

namespace UserInterface.Controls.ChampionPortraitItem {
	public class ChampionOutfitPortraitItem : Sprite {

		private string _portrait;
		/// <summary>
		/// Every set starts a new load, even for the same id; null is stored but draws nothing.
		/// </summary>
		public string HeroId {
			get { return _portrait; }
			set {
				_portrait = value;
				RefreshData();
			}
		}

		private Sprite mc_portrait;
		private BitmapBase mc_portraitFrame;
		private ImageLoaderBase mc_portraitLoader;
		private Sprite mc_portraitCanvas;


		public ChampionOutfitPortraitItem() {
			mc_portrait = new Sprite();
			mc_portrait.Name = "mc_portrait";
			mc_portrait.MouseChildren = false;
			mc_portrait.MouseEnabled = false;
			AddChild(mc_portrait);

			mc_portraitLoader = new ImageLoaderBase(208, 208);
			mc_portraitLoader.Name = "mc_portraitLoader";

			mc_portraitCanvas = new Sprite();
			mc_portraitCanvas.Name = "mc_portraitCanvas";
			mc_portraitCanvas.MouseChildren = false;
			mc_portraitCanvas.MouseEnabled = false;
			mc_portraitCanvas.X = 20;
			mc_portraitCanvas.Y = 18;
			mc_portrait.AddChild(mc_portraitCanvas);

			// Added after the canvas, so the frame is drawn on top of the portrait fill.
			mc_portraitFrame = new BitmapBase(uiHeroPortrait.portrait_outfit_bg);
			mc_portraitFrame.Name = "mc_portraitFrame";
			mc_portraitFrame.MouseChildren = false;
			mc_portraitFrame.MouseEnabled = false;
			mc_portraitFrame.Width = 208;
			mc_portraitFrame.Height = 198;
			mc_portraitFrame.X = 18;
			mc_portraitFrame.Y = 14;
			mc_portrait.AddChild(mc_portraitFrame);

			// Computed once, from the container's bounds in this sprite's space; the loader is not
			// part of them.
			HitRect = mc_portrait.GetBounds(this);

		}
		private async void RefreshData() {
			if(_portrait != null) {
				var status = await mc_portraitLoader.Load("heroPortraits/" + _portrait + "_awk.png");
				if(status.Success) {
					var g = mc_portraitCanvas.Graphics;
					// The canvas sits at (20, 18), so the polygon points below are local to it and
					// stay within the loader's 208x208 size.
					g.BeginBitmapFill(mc_portraitLoader.Bitmap.BitmapData, Matrix.ScaleMatrix(new Ixtarex.Engine.Vector3(1, 1, 1)), false);
					g.MoveTo(12, 20);
					g.LineTo(104, 7);
					g.LineTo(194, 20);
					g.LineTo(201, 90);
					g.LineTo(184, 145);
					g.LineTo(104, 194);
					g.LineTo(53, 171);
					g.LineTo(14, 121);
					g.LineTo(5, 88);
					g.EndFill();
				}
			}
		}
	}
}
