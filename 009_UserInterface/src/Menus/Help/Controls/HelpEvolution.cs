/*
 * Shows a four-page help panel built from one text field and one bitmap, both created in the
 * constructor. Each page swaps the description string, the picture and the picture's position.
 * ChangePage is the only method that sets page content, so a new instance shows no description or
 * image until it is called. The IFastAccess members map the two child fields to tokens 1 and 2 and
 * pass any deeper level down the HelpPage chain.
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
	public class HelpEvolution : HelpPage, IFastAccess
	{
		private BitmapBase mc_img;

		private TextBase tf_desc;

		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		public HelpEvolution()
		{
			this.Name = "mc_powerUp";
			this.Group = HelpGroups.TeamSelection;
			this.Page = 0;
			this.PageCount = 4;
			this.TitleStrId = "menu.help_evolution_title";
			// The bitmap starts empty and unplaced; ChangePage assigns both the picture and its
			// coordinates for each page.
			this.mc_img = new BitmapBase();
			this.mc_img.Name = "mc_img";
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
			// Out-of-range pages return without touching Page. With PageCount 4, page 4 gives 5 >
			// 4 and is ignored, so the valid pages are 0 to 3.
			if (page < 0 || page + 1 > this.PageCount)
			{
				return;
			}
			this.Page = page;
			switch (this.Page)
			{
			case 0:
				this.tf_desc.StringID = "menu.help_evolution_body_0";
				this.mc_img.Img = menuHelp.help_img_evolution_01;
				this.mc_img.X = 546f;
				this.mc_img.Y = 255f;
				break;
			case 1:
				this.tf_desc.StringID = "menu.help_evolution_body_1";
				this.mc_img.Img = menuHelp.help_img_evolution_02;
				this.mc_img.X = 267f;
				this.mc_img.Y = 176f;
				break;
			case 2:
				this.tf_desc.StringID = "menu.help_evolution_body_2";
				this.mc_img.Img = menuHelp.help_img_evolution_03;
				this.mc_img.X = 225f;
				this.mc_img.Y = 272f;
				break;
			case 3:
				this.tf_desc.StringID = "menu.help_evolution_body_3";
				this.mc_img.Img = menuHelp.help_img_evolution_04;
				this.mc_img.X = 548f;
				this.mc_img.Y = 258f;
				break;
			}
		}

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			// A nonzero level addresses a field declared further up the hierarchy, so the call
			// goes to the base with one level removed; level 0 means this class's own fields.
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
			// The map is built lazily on the first call. The Synchronized attribute locks the
			// static method, so concurrent first calls still create the map only once.
			if (HelpEvolution.__FastAccessMap == null)
			{
				HelpEvolution.__FastAccessMap = new Dictionary<FastTokenKey, int>(2)
				{
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Help.Controls.HelpEvolution", "mc_img"),
						1
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Help.Controls.HelpEvolution", "tf_desc"),
						2
					}
				};
			}
			int result;
			if (!HelpEvolution.__FastAccessMap.TryGetValue(fastTokenKey, out result))
			{
				// A name not declared here is looked up in HelpPage with the level raised by one,
				// so the result records how far up the field lives.
				result = HelpPage.FastTokenAccessor(fastTokenKey, level + 1);
			}
			else
			{
				// This packs the level into bit 24 and above, over the token. For example, tf_desc
				// asked with level 1 gives 2 | (1 << 24) = 16777218.
				result |= level << 24;
			}
			return result;
		}
	}
}
