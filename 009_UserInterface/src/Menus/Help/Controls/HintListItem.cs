/*
 * Builds one help-list row: a bullet bitmap scaled to 0.75 next to a left-aligned, vertically
 * centred text field. The row's bounds come from the text field alone. SetText loads a new string
 * and resizes the field to fit it. The IFastAccess members read and write the two child fields by
 * integer token, and cap turns a type-and-member key into such a token, adding the inheritance
 * level in the upper bits.
 */
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UserInterface;
using UserInterface.Components;

namespace UserInterface.Menus.Help.Controls
{
	internal class HintListItem : Sprite, IFastAccess
	{

		private const int DEFAULT_HEIGHT = 80;

		private const int DEFAULT_WIDTH = 1200;

		private TextBase tf_description;

		private BitmapBase mc_bullet;

		private static Dictionary<FastTokenKey, int> fastAccessMap;

		public TextBase DescTF
		{
			get
			{
				return this.tf_description;
			}
		}

		public BitmapBase AssetBullet
		{
			get
			{
				return this.mc_bullet;
			}
		}

		public TextBase DescriptionTF
		{
			get
			{
				return this.tf_description;
			}
		}

		public HintListItem()
		{
			this.mc_bullet = new BitmapBase(Assets.menuMissions.mission_chapter_current);
			this.mc_bullet.Name = "bullet";
			this.mc_bullet.ScaleX = this.mc_bullet.ScaleY = 0.75f;
			this.mc_bullet.X = -8f;
			this.mc_bullet.Y = -3f;
			base.AddChild(this.mc_bullet);
			this.tf_description = new TextBase();
			this.tf_description.Name = "tf_description";
			this.tf_description.Width = DEFAULT_WIDTH;
			this.tf_description.Height = DEFAULT_HEIGHT;
			this.tf_description.X = 40f;
			this.tf_description.Align = TextFormatAlign.Left;
			this.tf_description.VAlign = TextFormatVAlign.Middle;
			this.tf_description.FontSize = 30;
			this.tf_description.FontName = "Roboto";
			this.tf_description.TextColor = 15396086u;
			this.tf_description.AntiSpillType = AntiSpillType.None;
			base.AddChild(this.tf_description);
		}

		/// <summary>
		/// The bullet sits at negative X, but only the text rectangle counts toward the bounds, so
		/// the bullet is left outside them.
		/// </summary>
		public override Rectangle UpdateLocalBounds()
		{
			return new Rectangle(this.tf_description.X, this.tf_description.Y, this.tf_description.Width, this.tf_description.Height);
		}

		public void SetText(string textId, int width = 1200)
		{
			this.tf_description.StringID = textId;
			// StringID is set first so that TextHeight measures the new text. A height of zero or
			// less falls back to 80, which keeps an empty row from collapsing.
			this.tf_description.Height = (float)((this.tf_description.TextHeight > 0) ? this.tf_description.TextHeight : DEFAULT_HEIGHT);
			this.tf_description.Width = width;
		}

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			// Level 0 addresses this class's own members. Any higher level goes to Sprite with the
			// level reduced by one.
			if (level == 0)
			{
				switch (token)
				{
				case 1:
					this.tf_description = (TextBase)value;
					break;
				case 2:
					this.mc_bullet = (BitmapBase)value;
					break;
				// Tokens 3 to 5 stand for get-only properties, so writes to them are accepted and
				// ignored.
				case 3:
					break;
				case 4:
					break;
				case 5:
					break;
				default:
					throw new FastAccessException(token);
				}
				return;
			}
			base.SetInheritedFastValue(token, level - 1, value);
		}

		object IFastAccess.GetFastValue(int token, int level)
		{
			if (level == 0)
			{
				switch (token)
				{
				case 1:
					return this.tf_description;
				case 2:
					return this.mc_bullet;
				case 3:
					return this.DescTF;
				case 4:
					return this.AssetBullet;
				case 5:
					return this.DescriptionTF;
				default:
					throw new FastAccessException(token);
				}
			}
			return base.GetInheritedFastValue(token, level - 1);
		}

		/// <summary>
		/// Synchronized on a static method locks on the type, so two threads cannot both build the
		/// map.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		protected static int cap(FastTokenKey fastTokenKey, int level)
		{
			if (fastAccessMap == null)
			{
				fastAccessMap = new Dictionary<FastTokenKey, int>(5)
				{
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Help.Controls.HintListItem", "tf_description")] = 1,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Help.Controls.HintListItem", "mc_bullet")] = 2,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Help.Controls.HintListItem", "DescTF")] = 3,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Help.Controls.HintListItem", "AssetBullet")] = 4,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Help.Controls.HintListItem", "DescriptionTF")] = 5
				};
			}
			int result;
			if (!fastAccessMap.TryGetValue(fastTokenKey, out result))
			{
				// Keys not found here are passed to Sprite.cap one level deeper.
				result = Sprite.cap(fastTokenKey, level + 1);
			}
			else
			{
				// For example, a found value of 2 (mc_bullet) with level 1 becomes 2 | (1 << 24) =
				// 16777218.
				result |= level << 24;
			}
			return result;
		}
	}
}
