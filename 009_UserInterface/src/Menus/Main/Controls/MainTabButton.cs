/*
 * Builds a main-menu tab button on the red-dot button: the constructor places the inherited
 * background, red dot and label and adds a centred icon bitmap, and setting IconUri reloads that
 * icon.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;


namespace UserInterface.Menus.Main.Controls
{
	public class MainTabButton : RedDotButton
	{
		private string _iconUri;
		private BitmapBase mc_icon;

		public string IconUri
		{
			get { return _iconUri; }
			set
			{
				_iconUri = value;
				// Unloads the old image before loading the new path; mc_icon is created in the
				// constructor, so this works any time after construction.
				mc_icon.UnloadBitmap();
				mc_icon.LoadBitmap(_iconUri);
			}
		}

		/// <summary>
		/// The kinds of tab a TabIndex stands for, in the order the hub's keyboard shortcuts list them.
		/// </summary>
		public enum TabType
		{
			PVP,
			HERO,
			CLAN,
			PVE,
			SHOP,
		}

		public int TabIndex { get; set; }

		public MainTabButton(string icon)
			: base(icon)
		{
			mc_background.X = 18;
			mc_background.Y = -5;

			mc_icon = new BitmapBase();
			mc_icon.Name = "mc_icon";
			mc_icon.X = 28;
			mc_icon.Y = 4;
			// The icon takes no pointer input, leaving touches to the button.
			mc_icon.MouseChildren = false;
			mc_icon.MouseEnabled = false;
			mc_icon.Center(0.5f);
			mc_content.AddChild(mc_icon);

			AssetRedDot.X = 101;
			AssetRedDot.Y = 2;

			Textfield.X = -20;
			Textfield.Y = 86;
			Textfield.Width = 155;
			Textfield.FontName = "BebasNeue";
			Textfield.FontSize = 30;
			Textfield.TextColor = 0x9698F4;

			SfxTouchEnd = "sfx_ui_tabs";
		}
	}
}
