/*
 * Shows a one-page help panel with a fixed picture and a fixed description, both fully set in the
 * constructor. Because there is nothing to page through, ChangePage does nothing. The IFastAccess
 * members map the two fields to tokens 1 and 2 and forward any other level to HelpPage.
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
	public class HelpTeamSelection : HelpPage, IFastAccess
	{
		private BitmapBase mc_img;

		private TextBase tf_desc;

		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		public HelpTeamSelection()
		{
			this.Name = "mc_teamSelection";
			this.Group = HelpGroups.TeamSelection;
			this.Page = 0;
			this.PageCount = 1;
			this.TitleStrId = "menu.help_elemental_advantages_title";
			// Unlike the multi-page panels, the picture and its position are fixed here, because
			// no page change ever replaces them.
			this.mc_img = new BitmapBase(menuHelp.help_img_elementWheel);
			this.mc_img.Name = "mc_img";
			this.mc_img.X = 300f;
			this.mc_img.Y = 228f;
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
			this.tf_desc.AntiSpillType = AntiSpillType.Complicated;
			this.tf_desc.Leading = 0;
			// The description is assigned once here rather than in ChangePage.
			this.tf_desc.StringID = "menu.help_elemental_advantages_body";
			this.AddChild(this.tf_desc);
		}

		/// <summary>
		/// This is left empty because PageCount is 1, so there is never other content to show.
		/// </summary>
		public override void ChangePage(int page)
		{
		}

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			// A nonzero level names an ancestor's field and goes to the base with one level less.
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
			// The map is lazily created once under the lock that the Synchronized attribute takes
			// for this static method.
			if (HelpTeamSelection.__FastAccessMap == null)
			{
				HelpTeamSelection.__FastAccessMap = new Dictionary<FastTokenKey, int>(2)
				{
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Help.Controls.HelpTeamSelection", "mc_img"),
						1
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Help.Controls.HelpTeamSelection", "tf_desc"),
						2
					}
				};
			}
			int result;
			if (!HelpTeamSelection.__FastAccessMap.TryGetValue(fastTokenKey, out result))
			{
				// Names not declared in this class are resolved by HelpPage one level higher.
				result = HelpPage.FastTokenAccessor(fastTokenKey, level + 1);
			}
			else
			{
				// This stores the level above bit 24, so a caller can split it from the token:
				// tf_desc at level 1 gives 16777218.
				result |= level << 24;
			}
			return result;
		}
	}
}
