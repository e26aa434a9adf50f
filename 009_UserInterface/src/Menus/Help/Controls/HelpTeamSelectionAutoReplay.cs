/*
 * Shows a two-tab help panel. The first tab is the fixed picture and description; the second is a
 * scrollable list of hint strings. ChangePage switches tabs by toggling visibility. On its first
 * valid call it also asks LocalizationManager for the "auto_replay" hint ids and sizes the list
 * from them. The list then fills each row through HintsItemDataHandler, which reads the stored ids
 * by row index, so the handler depends on ChangePage having loaded them. RegisterBaseListeners and
 * UnregisterBaseListeners attach and detach that handler as a pair.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Game;
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Assets;

namespace UserInterface.Menus.Help.Controls
{
	public class HelpTeamSelectionAutoReplay : HelpPage, IFastAccess
	{
		/// <summary>
		/// This holds the hint ids fetched in ChangePage; it is null until a fetch succeeds.
		/// </summary>
		private QuestionMarkData ListStrings;
		private BitmapBase mc_img;
		private TextBase tf_desc;
		private ScrollableListBase list_hints;
		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		public HelpTeamSelectionAutoReplay()
		{
			this.Name = "mc_teamSelection";
			this.Group = HelpGroups.TeamSelectionAutoReplay;
			this.Page = 0;
			this.PageCount = 2;
			this.TabTitles = new string[2]
			{
				"menu.help_elemental_advantages_title",
				"menu.teamselection_auto_replay"
			};
			this.TitleStrId = "Help";
			this.IsTabbed = true;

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
			this.tf_desc.StringID = "menu.help_elemental_advantages_body";
			this.AddChild(this.tf_desc);

			Rectangle rect = new Rectangle(0f, -1024f, 830f, 2048f);
			Rectangle rect2 = new Rectangle(0f, 0f, 830f, 630f);
			Rectangle rect3 = new Rectangle(-100f, 0f, 1300f, 630f);
			// The list is built with no items; ItemCount is set only once ChangePage has the hint
			// ids.
			this.list_hints = new ScrollableListBase(ListStrategies.UP_DOWN, typeof(HintListItem), rect, rect2, 1f, 1, 35f, 0f, false, 0.1f, 0.1f, 0.75f, 20f);
			this.list_hints.Name = "list_hints";
			this.list_hints.X = 100f;
			this.list_hints.Y = 200f;
			// The mask rectangle starts 100 to the left of the list and is 1300 wide.
			this.list_hints.AddMask(rect3);
			// The list stays hidden until tab 1 is selected, so the panel first shows the picture
			// tab.
			this.list_hints.Visible = false;
			this.AddChild(this.list_hints);
		}

		public override void ChangePage(int page)
		{
			// Only pages 0 and 1 pass this check; any other value returns before the hints are
			// loaded or visibility changes.
			if (page < 0 || page + 1 > this.PageCount)
			{
				return;
			}
			this.Page = page;
			// Loading waits until a page is first shown. If the lookup returns null, ItemCount
			// stays 0, so the next call tries again.
			if (this.list_hints.ItemCount == 0)
			{
				this.ListStrings = LocalizationManager.GetHintStringIdsList("auto_replay");
				if (this.ListStrings != null)
				{
					this.list_hints.ItemCount = this.ListStrings.DescID.Count;
				}
			}
			// Each tab shows its own children and hides the other tab's; page 0 shows the picture
			// and text, and page 1 shows only the list.
			switch (this.Page)
			{
			case 0:
				this.mc_img.Visible = true;
				this.tf_desc.Visible = true;
				this.list_hints.Visible = false;
				break;
			case 1:
				this.mc_img.Visible = false;
				this.tf_desc.Visible = false;
				this.list_hints.Visible = true;
				break;
			}
		}

		public override void RegisterBaseListeners()
		{
			base.RegisterBaseListeners();
			// This must stay paired with the removal in UnregisterBaseListeners, so the handler is
			// attached only while the base listeners are.
			this.list_hints.ItemData += this.HintsItemDataHandler;
		}

		public override void UnregisterBaseListeners()
		{
			base.UnregisterBaseListeners();
			this.list_hints.ItemData -= this.HintsItemDataHandler;
		}

		private void HintsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			HintListItem hintListItem = e.DisplayItem as HintListItem;
			if (hintListItem == null)
			{
				return;
			}
			// ItemIndex indexes DescID directly; this holds because ItemCount was set from
			// DescID.Count. 1200 is passed to SetText with the string id.
			hintListItem.SetText(this.ListStrings.DescID[e.ItemIndex], 1200);
		}

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			if (level != 0)
			{
				base.SetFastValue(token, level - 1, value);
				return;
			}
			// The tokens follow field declaration order: ListStrings 1, mc_img 2, tf_desc 3,
			// list_hints 4. They must match the numbers in FastTokenAccessor.
			int num = token;
			switch (num)
			{
			case 1:
				this.ListStrings = (QuestionMarkData)value;
				break;
			case 2:
				this.mc_img = (BitmapBase)value;
				break;
			case 3:
				this.tf_desc = (TextBase)value;
				break;
			case 4:
				this.list_hints = (ScrollableListBase)value;
				break;
			default:
				throw new FastAccessException(token);
			}
		}

		object IFastAccess.GetFastValue(int token, int level)
		{
			object result;
			if (level != 0)
			{
				// Higher levels belong to ancestor classes and are resolved by the base with the
				// level reduced by one.
				result = base.GetFastValue(token, level - 1);
			}
			else
			{
				int num = token;
				switch (num)
				{
				case 1:
					result = this.ListStrings;
					break;
				case 2:
					result = this.mc_img;
					break;
				case 3:
					result = this.tf_desc;
					break;
				case 4:
					result = this.list_hints;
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
			if (HelpTeamSelectionAutoReplay.__FastAccessMap == null)
			{
				HelpTeamSelectionAutoReplay.__FastAccessMap = new Dictionary<FastTokenKey, int>(4)
				{
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Help.Controls.HelpTeamSelectionAutoReplay", "ListStrings"),
						1
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Help.Controls.HelpTeamSelectionAutoReplay", "mc_img"),
						2
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Help.Controls.HelpTeamSelectionAutoReplay", "tf_desc"),
						3
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Help.Controls.HelpTeamSelectionAutoReplay", "list_hints"),
						4
					}
				};
			}
			int result;
			if (!HelpTeamSelectionAutoReplay.__FastAccessMap.TryGetValue(fastTokenKey, out result))
			{
				// Names missing from this class's four entries go to HelpPage one level higher.
				result = HelpPage.FastTokenAccessor(fastTokenKey, level + 1);
			}
			else
			{
				// This places the level above bit 24: list_hints at level 1 gives 4 | (1 << 24) =
				// 16777220.
				result |= level << 24;
			}
			return result;
		}
	}
}
