/*
 * Tab button for the gacha menu whose selected state is shown by a selected-icon bitmap; selecting
 * a tab also disables its mouse input and swaps the label color. The label is laid out from the
 * background bitmap's size, and IFastAccess exposes mc_selected and IsSelected by token.
 */
using System.Collections.Generic;
using UserInterface.Components;
using UserInterface.Assets;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using System.Runtime.CompilerServices;
using Ixtarex.Engine.UI.Flash.Filters;

namespace UserInterface.Menus.Gacha.Controls
{
	public class GachaTabButton : ButtonBase, IFastAccess
	{
		private BitmapBase mc_selected;

		private static Dictionary<FastTokenKey, int> FastAccessMap;

		public bool IsSelected
		{
			get
			{
				// Selection is read back from mc_selected's visibility, so setting that bitmap's
				// Visible anywhere else changes IsSelected too.
				return mc_selected.Visible;
			}
			set
			{
				// A selected tab stops taking mouse input, so tapping the current tab again does
				// nothing.
				base.MouseEnabled = !value;
				mc_selected.Visible = value;
				Textfield.TextColor = ((!value) ? 16173480u : 15396086u);
			}
		}

		public GachaTabButton()
		{
			BitmapBase bitmapBase = new BitmapBase();
			bitmapBase.Name = "mc_background";
			mc_content.AddChild(bitmapBase);
			mc_selected = new BitmapBase();
			mc_selected.Name = "mc_selectedIcon";
			mc_content.AddChild(mc_selected);
			Textfield.Name = "tf_label";
			Textfield.X = 5f;
			// The label is inset by 5 on each side: a 300-wide background gives a label at X 5
			// that is 290 wide.
			Textfield.Y = bitmapBase.Height * 0.5f;
			Textfield.Width = bitmapBase.Width - 10f;
			Textfield.FontName = "BebasNeue";
			Textfield.FontSize = 50;
			Textfield.TextColor = 15396086u;
			// This explicit drop shadow replaces the built-in one, which is switched off on the
			// next line.
			Textfield.Filters = new Filter[1]
			{
				new DropShadowFilter(1f, 0.7853982f, 1f, false)
			};
			Textfield.UseDefaultShadow = false;
			Textfield.IsUpperCase = true;
			mc_content.AddChild(Textfield);
		}

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			if (level == 0)
			{
				switch (token)
				{
				case 1:
					mc_selected = (BitmapBase)value;
					return;
				case 2:
					// Token 2 goes through IsSelected, so it also updates mouse input and label
					// color.
					IsSelected = (bool)value;
					return;
				}
				throw new FastAccessException(token);
			}
			__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		protected static int cub(FastTokenKey fastTokenKey, int level)
		{
			if (FastAccessMap == null)
			{
				FastAccessMap = new Dictionary<FastTokenKey, int>(2)
				{
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Gacha.Controls.GachaTabButton", "mc_selected"),
						1
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Gacha.Controls.GachaTabButton", "IsSelected"),
						2
					}
				};
			}
			if (!FastAccessMap.TryGetValue(fastTokenKey, out var value))
			{
				value = ButtonBase.dte(fastTokenKey, level + 1);
			}
			else
			{
				value |= level << 24;
			}
			return value;
		}

		object IFastAccess.GetFastValue(int token, int level)
		{
			if (level == 0)
			{
				switch (token)
				{
				case 1:
					return mc_selected;
				case 2:
					return IsSelected;
				}
				throw new FastAccessException(token);
			}
			return __n7e112281d370f3d69a0cd4d1(token, level - 1);
		}
	}
}
