/*
 * A checkbox sprite made of an empty-box bitmap, a check-mark bitmap stacked on it and a text
 * label, where the checked state is just whether the check mark is visible. Its members are also
 * reachable by integer tokens: dds maps a type-and-member key to a token, and the get and set
 * methods switch on it, handing nonzero levels to the base class.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;

namespace UserInterface.Menus.ActionResult
{
	internal class RegroupCheckBox : Sprite, IFastAccess
	{
		private BitmapBase checkMark;

		private BitmapBase emptyBox;

		private TextBase tf_label;

		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		public bool Value
		{
			get
			{
				// The check mark's visibility is the only stored state, so anything that shows or
				// hides checkMark also changes Value.
				return checkMark.Visible;
			}
			set
			{
				checkMark.Visible = value;
			}
		}

		public TextBase TextField
		{
			get
			{
				return tf_label;
			}
		}

		public RegroupCheckBox()
			: base()
		{
			emptyBox = new BitmapBase(Assets.menuSettings.settings_checkbox_empty);
			emptyBox.Name = "emptyBox";
			this.AddChild(emptyBox);
			checkMark = new BitmapBase(Assets.menuSettings.settings_checkbox_full);
			checkMark.Name = "checkMark";
			// Starts unchecked, and it is added after emptyBox so it draws on top of it.
			checkMark.Visible = false;
			this.AddChild(checkMark);
			// Bounds are taken before the label exists, so the hit rectangle covers only the box.
			this.HitRect = emptyBox.GetBounds(this);
			tf_label = new TextBase();
			tf_label.Name = "tf_label";
			tf_label.X = 115f;
			tf_label.Y = 40f;
			tf_label.TextColor = 9869556u;
			tf_label.Width = 650f;
			tf_label.FontName = "Roboto";
			tf_label.FontSize = 35;
			tf_label.IsUpperCase = false;
			tf_label.MouseEnabled = false;
			tf_label.Align = 0;
			tf_label.AntiSpillType = (AntiSpillType)3;
			this.AddChild(tf_label);
		}

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			if (level != 0)
			{
				base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
			}
			else
			{
				int num = token;
				switch (num)
				{
				// TextField has no setter, so token 5 is accepted but ignored.
				case 5:
					break;
				case 1:
					checkMark = (BitmapBase)value;
					break;
				case 2:
					emptyBox = (BitmapBase)value;
					break;
				case 3:
					tf_label = (TextBase)value;
					break;
				case 4:
					// Goes through the Value setter, which toggles checkMark visibility.
					Value = (bool)value;
					break;
				default:
					throw new FastAccessException(token);
				}
			}
		}

		object IFastAccess.GetFastValue(int token, int level)
		{
			if (level != 0)
			{
				return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
			}
			switch (token)
			{
			case 1:
				return checkMark;
			case 2:
				return emptyBox;
			case 3:
				return tf_label;
			case 4:
				return Value;
			case 5:
				return TextField;
			default:
				throw new FastAccessException(token);
			}
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		protected static int dds(FastTokenKey fastTokenKey, int level)
		{
			// Built lazily on first call, and the method is synchronized so concurrent first calls
			// cannot race on it.
			if (__FastAccessMap == null)
			{
				__FastAccessMap = new Dictionary<FastTokenKey, int>(5)
				{
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActionResult.RegroupCheckBox", "checkMark")] = 1,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActionResult.RegroupCheckBox", "emptyBox")] = 2,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActionResult.RegroupCheckBox", "tf_label")] = 3,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActionResult.RegroupCheckBox", "Value")] = 4,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActionResult.RegroupCheckBox", "TextField")] = 5
				};
			}
			if (!__FastAccessMap.TryGetValue(fastTokenKey, out var value))
			{
				// An unknown member is looked up in Sprite with level + 1, recording how many
				// classes up it was found.
				return Sprite.__ne3d4c169e652bd281002979e(fastTokenKey, level + 1);
			}
			// Packs level into bits 24 and up, so token 3 at level 1 gives 3 | 1 << 24 = 16777219.
			return value |= level << 24;
		}
	}
}
