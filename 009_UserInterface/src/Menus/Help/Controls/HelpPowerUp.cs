/*
 * Shows a four-page help panel whose single text field and single bitmap are refilled by
 * ChangePage for each page. Each page sets a description string, a picture and that picture's
 * coordinates. The constructor only creates and styles the two children. The IFastAccess members
 * expose those fields as tokens 1 and 2 and defer every other level to HelpPage.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Components;
using Game;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

namespace UserInterface.Menus.Help.Controls
{
	public class HelpPowerUp : HelpPage, IFastAccess
	{
		private BitmapBase mc_img;

		private TextBase tf_desc;

		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		public HelpPowerUp()
		{
			this.Name = "mc_powerUp";
			this.Group = HelpGroups.TeamSelection;
			this.Page = 0;
			this.PageCount = 4;
			this.TitleStrId = "menu.help_powerUp_title";
			this.mc_img = new BitmapBase();
			this.mc_img.Name = "mc_img";
			// The image has no picture or position yet; the first valid ChangePage call fills
			// both.
			this.AddChild(this.mc_img);
			this.tf_desc = new TextBase();
			this.tf_desc.Name = "tf_desc";
			this.tf_desc.X = 276f;
			this.tf_desc.Y = 680f;
			this.tf_desc.Multiline = true;
			this.tf_desc.Width = 800;
			this.tf_desc.Height = 120;
			this.tf_desc.TextColor = 9869556u;
			this.tf_desc.FontName = "Roboto";
			this.tf_desc.FontSize = 30;
			this.tf_desc.Leading = 0;
			this.tf_desc.AntiSpillType = AntiSpillType.Complicated;
			this.AddChild(this.tf_desc);
		}

		public override void ChangePage(int page)
		{
			// Pages outside 0 to PageCount - 1 are ignored and Page keeps its old value. For
			// example, page -1 or page 4 leaves the panel unchanged.
			if (page < 0 || page + 1 > this.PageCount)
			{
				return;
			}
			this.Page = page;
			switch (this.Page)
			{
			case 0:
				this.tf_desc.StringID = "menu.help_powerUp_body_0";
				this.mc_img.Img = menuHelp.help_img_powerup_01;
				this.mc_img.X = 268f;
				this.mc_img.Y = 207f;
				break;
			case 1:
				this.tf_desc.StringID = "menu.help_powerUp_body_1";
				// Page 1 uses the same picture and position as page 2 of HelpEvolution.
				this.mc_img.Img = menuHelp.help_img_evolution_03;
				this.mc_img.X = 225f;
				this.mc_img.Y = 272f;
				break;
			case 2:
				this.tf_desc.StringID = "menu.help_powerUp_body_2";
				this.mc_img.Img = menuHelp.help_img_powerup_03;
				this.mc_img.X = 251f;
				this.mc_img.Y = 315f;
				break;
			case 3:
				this.tf_desc.StringID = "menu.help_powerUp_body_3";
				this.mc_img.Img = menuHelp.help_img_powerup_04;
				this.mc_img.X = 400f;
				this.mc_img.Y = 257f;
				break;
			}
		}

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			// Level counts steps up the class chain. Anything above 0 belongs to an ancestor and
			// is forwarded with the level reduced by one.
			if (level != 0)
			{
				base.SetFastValue(token, level - 1, value);
			}
			else
			{
				switch (token)
				{
				case 1:
					this.mc_img = (BitmapBase)value;
					break;
				case 2:
					this.tf_desc = (TextBase)value;
					break;
				default:
					throw new FastAccessException(token);
				}
			}
		}

		object IFastAccess.GetFastValue(int token, int level)
		{
			object result;
			if (level != 0)
			{
				result = base.GetFastValue(token, level - 1);
			}
			else
			{
				switch (token)
				{
				case 1:
					result = this.mc_img;
					break;
				case 2:
					result = this.tf_desc;
					break;
				default:
					throw new FastAccessException(token);
				}
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		protected static int FastTokenAccessor(FastTokenKey fastTokenKey, int level)
		{
			// The map is created on first use inside the method's type-wide lock, so it is built
			// only once.
			if (HelpPowerUp.__FastAccessMap == null)
			{
				HelpPowerUp.__FastAccessMap = new Dictionary<FastTokenKey, int>(2)
				{
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Help.Controls.HelpPowerUp", "mc_img"),
						1
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Help.Controls.HelpPowerUp", "tf_desc"),
						2
					}
				};
			}
			int result;
			if (!HelpPowerUp.__FastAccessMap.TryGetValue(fastTokenKey, out result))
			{
				// Unknown names fall through to HelpPage with level + 1, which marks the field as
				// one class higher.
				result = HelpPage.FastTokenAccessor(fastTokenKey, level + 1);
			}
			else
			{
				// The level goes in the high byte: mc_img at level 0 stays 1, and at level 2
				// becomes 1 | (2 << 24) = 33554433.
				result |= level << 24;
			}
			return result;
		}
	}
}
