/*
 * Builds a round character-portrait button for the HUD from four stacked layers: a portrait, a
 * dimming overlay, a frame and a selection glow, each added above the one before. Setting
 * ImagePath starts an asynchronous load that repaints the portrait. IsEnabled and IsSelected only
 * switch the overlay and the glow on or off. TargetCharacter is a holder that this class itself
 * never reads.
 */
using System;

using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;

using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Utilities;

using Ixtarex.Util;


namespace UserInterface.Menus.HUD.Controls {
	public class HUDSkillButtonDirectTarget : Ixtarex.Engine.UI.Flash.Display.Sprite {
		private string _imagePath;

		private Ixtarex.Engine.UI.Flash.Display.Sprite mc_disabled;

		private Ixtarex.Engine.UI.Flash.Display.Sprite mc_portrait;

		private UserInterface.Components.BitmapBase mc_selected;

		public HudGamepadComponent.DirectTargetingCharacter TargetCharacter { get; set; }

		public string ImagePath {
			get { return this._imagePath; }
			set
			{
				// Setting the same path again, including null onto null, skips the reload. Because
				// the field starts null, a constructor call with a null path never loads anything.
				if (this._imagePath == value) 
				{
					return;
				}
				
				this._imagePath = value;
				this.UpdatePortrait();
			}
		}

		public bool IsEnabled
		{
			// Enabled is stored inverted, so the dark overlay is visible exactly when the button
			// is disabled.
			get { return !this.mc_disabled.Visible; }
			set { this.mc_disabled.Visible = !value; }
		}

		public bool IsSelected
		{
			get{ return this.mc_selected.Visible; }
			set{ this.mc_selected.Visible = value; }
		}

		// Constructor
		public HUDSkillButtonDirectTarget(string imagePath, bool isEnabled) {
			this.mc_portrait = new Ixtarex.Engine.UI.Flash.Display.Sprite() {
				Name = "mc_portrait",
			};
			this.AddChild(this.mc_portrait);

			this.mc_disabled = Draw.DrawCircle(70f, 0u, null);
			this.mc_disabled.Name = "mc_disabled";
			this.mc_disabled.Alpha = 0.8f;
			this.AddChild(this.mc_disabled);

			UserInterface.Components.BitmapBase mc_foreground = new UserInterface.Components.BitmapBase(menuHUD.hud_rez_portrait_big);
			mc_foreground.Name = "mc_foreground";
			mc_foreground.Center(0.5f);
			this.AddChild(mc_foreground);

			this.mc_selected = new UserInterface.Components.BitmapBase(menuHUD.hud_tacticalMode_glow);
			this.mc_selected.Name = "mc_selected";
			this.mc_selected.ScaleX = this.mc_selected.ScaleY = 1.7f;
			this.mc_selected.Center(0.5f);
			this.AddChild(this.mc_selected);

			this.ImagePath = imagePath;
			// These setters run after every child is added, because each of them touches a child
			// created above.
			this.IsEnabled = isEnabled;
			this.IsSelected = false;
		}

		private async void UpdatePortrait() {
			UserInterface.Components.ImageLoaderBase image = new UserInterface.Components.ImageLoaderBase(150f, 150f);
			// The setter does not wait for this method, so it returns before the image appears.
			// Clearing happens only after the await, so the previous portrait stays drawn until
			// the new one has loaded.
			await image.Load(this.ImagePath);
			this.mc_portrait.Graphics.Clear();
			// The rectangle starts at -75,-75, which puts the centre of the 150x150 image on the
			// origin. The radius-68 circle then crops a disc from the middle of the image.
			this.mc_portrait.Graphics.BeginBitmapFill(image.Bitmap.BitmapData, new Rectangle(-75f, -75f, 150f, 150f), false);
			this.mc_portrait.Graphics.DrawCircle(0f, 0f, 68f);
			this.mc_portrait.Graphics.EndFill();
		}
	}
}
