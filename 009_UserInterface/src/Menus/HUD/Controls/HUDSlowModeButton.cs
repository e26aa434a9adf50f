/*
 * A HUD button drawn with the tactical-mode frame that, on Windows, overlays a small badge with
 * the name of the key that toggles slow motion. The IFastAccess members reach the two hint fields
 * by integer token. bki turns a field's type-and-name key into a token, with the class level in
 * the top bits. SetFastValue and GetFastValue resolve level 0 here and pass higher levels to the
 * base class with one level removed.
 */
using Game.KeyMapping;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using static Ixtarex.Engine.Keyboard;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
namespace UserInterface.Menus.HUD.Controls
{
	public class HUDSlowModeButton : SimpleButton, IFastAccess
	{
		/// <summary>
		/// Created only on Windows; on other platforms both hint fields stay null.
		/// </summary>
		public BitmapBase mc_keyboardHintForeground;

		public TextBase tf_keyboardHint;

		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		public HUDSlowModeButton() : base(menuHUD.hud_tacticalMode_frame)
		{
			if (PlatformId.Win == GameApplication.Instance.PlatformId)
			{
				this.mc_keyboardHintForeground = new BitmapBase(menuHUD.hud_potion_background);
				this.mc_keyboardHintForeground.Name = "mc_keyboardHintForeground";
				// The badge sits 20 units up and left of the content origin at 40% scale; the text
				// matches its width and starts 25 units below its top.
				this.mc_keyboardHintForeground.X = -20f;
				this.mc_keyboardHintForeground.Y = -20f;
				this.mc_keyboardHintForeground.ScaleX = (this.mc_keyboardHintForeground.ScaleY = 0.4f);
				this.mc_content.AddChild(this.mc_keyboardHintForeground);
				this.tf_keyboardHint = new TextBase();
				this.tf_keyboardHint.Name = "tf_keyboardHint";
				this.tf_keyboardHint.FontName = "Roboto";
				this.tf_keyboardHint.FontSize = 30;
				this.tf_keyboardHint.Width = this.mc_keyboardHintForeground.Width;
				this.tf_keyboardHint.X = this.mc_keyboardHintForeground.X;
				this.tf_keyboardHint.Y = this.mc_keyboardHintForeground.Y + 25f;
				this.mc_content.AddChild(this.tf_keyboardHint);
				// Runs after both children exist, since ShowHint sets the visibility of both.
				this.SetKeyboardHintIDSlowMode();
			}
		}

		private void ShowHint(bool show = true)
		{
			this.tf_keyboardHint.Visible = show;
			this.mc_keyboardHintForeground.Visible = show;
		}

		private void SetKeyboardHintIDSlowMode()
		{
			this.ShowHint(true);
			// The text shows the enum member name of the key currently mapped to the slow-motion
			// toggle.
			this.tf_keyboardHint.StringID = Enum.GetName(typeof(Key), KeyMapHelper.GetKey(KBFUNC.KB_FUNC_TOGGLE_SLOW_MOTION));
		}

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			// Level 0 addresses this class's fields; each higher level belongs to a base class one
			// step further up.
			if (level != 0)
			{
				base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
				return;
			}
			int num = token;
			switch (num)
			{
			case 1:
				this.mc_keyboardHintForeground = (BitmapBase)value;
				return;
			case 2:
				this.tf_keyboardHint = (TextBase)value;
				return;
			default:
				throw new FastAccessException(token);
			}
		}

		object IFastAccess.GetFastValue(int token, int level)
		{
			if (level != 0)
			{
				return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
			}
			int num = token;
			switch (num)
			{
			case 1:
				return this.mc_keyboardHintForeground;
			case 2:
				return this.tf_keyboardHint;
			default:
				throw new FastAccessException(token);
			}
		}

		/// <summary>
		/// Synchronized on a static method locks on the type, so concurrent first calls build the
		/// map only once.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		protected static int bki(FastTokenKey fastTokenKey, int level)
		{
			if (HUDSlowModeButton.__FastAccessMap == null)
			{
				HUDSlowModeButton.__FastAccessMap = new Dictionary<FastTokenKey, int>
				{

					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSlowModeButton", "mc_keyboardHintForeground"),
						1
					},

					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSlowModeButton", "tf_keyboardHint"),
						2
					}
				};
			}
			int result;
			if (!HUDSlowModeButton.__FastAccessMap.TryGetValue(fastTokenKey, out result))
			{
				// Keys this class does not own go to the base class lookup with the level raised
				// by one.
				result = SimpleButton.czz(fastTokenKey, level + 1);
			}
			else
			{
				// The level goes into bits 24 and up: tf_keyboardHint at level 1 becomes 2 | (1 <<
				// 24) = 16777218.
				result |= level << 24;
			}
			return result;
		}
	}
}
