/*
 * A debug menu that lists every gacha from the profile, runs a simulated pull of the selected one
 * a chosen number of times, and lists the result lines. The gacha list is filled on first focus
 * from Root.Profile.GeAllGachas(), and its item indexes are used as indexes into that same
 * collection by the creation, data and Start handlers. Start opens a throbber transaction and
 * passes the gacha Id and count to TestGacha. OnDebugGachaEnded closes the transaction, stores the
 * result and sizes the results list, whose data handler then reads the stored result row by row.
 * Event handlers are attached only while the menu has focus.
 */
using System.Linq;
using Game;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Managers;

namespace UserInterface.Menus.Debug
{
	public class SimGacha : MenuBase
	{
		//////////////
		// COMPONENTS
		private NineSliceBase mc_resultBg;
		private ScrollableListBase list_gachas;
		private ScrollableListBase list_gachaResults;
		private NumericUpDown cmp_upDown;
		private SimpleButton btn_action;
		private SimpleButton btn_clipboard;

		//////////
		// PRIVATE
		private GachaTest _gachaResult;

		////////
		// INIT
		public SimGacha()
		{
			Name = "menu_simGacha";
			TitleStrId = "Sim. Gacha";

			mc_resultBg = new NineSliceBase(commonMisc.frame_background01, 940, 970, 2) { Name = "mc_resultBg", X = 505, Y = 160 };
			AddChild(mc_resultBg);
			list_gachas = new ScrollableListBase(ListStrategies.STRATEGY_RECYCLING, typeof(CommonTabButton), new Rectangle(0f, -38, 480, 975), new Rectangle(0f, -38, 480, 975), 1, 1, -10, 0f, false) { Name = "list_topics", X = 11, Y = 172 };
			list_gachas.CreateItemFunction = GachasItemCreationHandler;
			AddChild(list_gachas);

			list_gachaResults = new ScrollableListBase(ListStrategies.STRATEGY_RECYCLING, typeof(Sprite), new Rectangle(0f, 0, 900, 930), new Rectangle(0f, 0, 900, 930), 1, 1, 10) { Name = "list_gachaResults", X = 545, Y = 200 };
			list_gachaResults.CreateItemFunction = GachaResultItemCreationHandler;
			AddChild(list_gachaResults);

			cmp_upDown = new NumericUpDown(1000, 100000, 1000, "Times", 1000) { Name = "cmp_nineSliceWidthUpDown", X = 1735, Y = 500, ScaleX = 1, ScaleY = 1 };

			AddChild(cmp_upDown);


			btn_action = new SimpleButton(commonButton.btn_large_red) { Name = "btn_action", X = 1500, Y = 800, LabelID = "Start" };

			AddChild(btn_action);
			
			btn_clipboard = new SimpleButton(commonButton.btn_large_red) { Name = "btn_clipboard", X = 1500, Y = 950, Label = "Copy data to Clipboard" };
			AddChild(btn_clipboard);
		}


		/////////////////////
		// MENU STATE UPDATES
		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);
		}

		protected override void OnPop(object sender, System.EventArgs e)
		{
			base.OnPop(sender, e);
		}

		protected override void OnFocusIn(object sender, System.EventArgs e)
		{
			base.OnFocusIn(sender, e);

			// Populate the gacha list if it isn't already
			if (!IsDataUpToDate)
			{
				// IsDataUpToDate keeps this block from running on every focus-in, so the list is
				// sized from the gacha collection only once.
				list_gachas.ItemCount = Root.Profile.GeAllGachas().Count;

				if (list_gachas.ItemCount > 0)
				{
					// Preselecting the first row gives the Start handler a SelectedIndex to read
					// without the user touching the list.
					list_gachas.SelectedIndex = 0;
				}

				IsDataUpToDate = true;
			}
		}

		protected override void OnFocusOut(object sender, System.EventArgs e)
		{
			base.OnFocusOut(sender, e);
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();

			// Every handler added here has a matching removal in UnregisterFocusedListeners, so
			// the two lists must be edited together.
			list_gachas.ItemSelect += GachasItemSelectHandler;
			list_gachas.ItemDeselect += GachasItemDeselectHandler;
			list_gachas.ItemData += GachasItemDataHandler;
			btn_action.TouchEnd += ActionTouchEndHandler;
			list_gachaResults.ItemData += GachaResultsItemDataHandler;
			btn_clipboard.TouchEnd += ClipboardBtnTouchEndHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();

			list_gachas.ItemSelect -= GachasItemSelectHandler;
			list_gachas.ItemDeselect -= GachasItemDeselectHandler;
			list_gachas.ItemData -= GachasItemDataHandler;
			btn_action.TouchEnd -= ActionTouchEndHandler;
			list_gachaResults.ItemData -= GachaResultsItemDataHandler;
			btn_clipboard.TouchEnd -= ClipboardBtnTouchEndHandler;
		}
		
		private void ClipboardBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			if (_gachaResult == null)
			{
				return;
			}
		}

		private void ActionTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// The "TestGacha" key must match the one passed to TransactionEnd in
			// OnDebugGachaEnded, or the throbber's transaction is not closed.
			Root.GetControl<UserInterface.Controls.Throbber.Throbber>().TransactionBegin("TestGacha");
			// The selected row index is used directly as an index into GeAllGachas(), and the
			// up-down value is truncated to an int for the pull count.
			Root.Profile.TestGacha(Root.Profile.GeAllGachas()[list_gachas.SelectedIndex].Id, (int)cmp_upDown.Value, OnDebugGachaEnded);
		}

		private void OnDebugGachaEnded(GachaTest obj)
		{
			Root.GetControl<UserInterface.Controls.Throbber.Throbber>().TransactionEnd("TestGacha");
			_gachaResult = obj;
			// Stats take priority over hero counts. For example, with 0 stats and 3 HeroOccurences
			// entries, the list gets 3 rows, and GachaResultsItemDataHandler follows the same
			// rule.
			list_gachaResults.ItemCount = obj.Stats.Count > 0 ? obj.Stats.Count : obj.HeroOccurences.Count;
		}

		/////////////////////////
		// GACHA RESULT HANDLING
		private DisplayObject GachaResultItemCreationHandler(int itemIndex, params object[] args)
		{
			// Create the item root
			var itemRoot = new Sprite() { Name = "mc_stat", MouseChildren = false, MouseEnabled = false };

			// Top Dot			
			var bullet = Utilities.Draw.DrawCircleWithOutline(10, 0xFFEAECF6u, 0xFFEAECF6u);
			bullet.Name = "mc_bullet";
			bullet.Y = 25;
			
			itemRoot.AddChild(bullet);			

			// Stat text
			var infoLabel = new TextBase();
			infoLabel.FontName = "Roboto";
			infoLabel.FontSize = 30;
			infoLabel.Name = "tf_stat";
			infoLabel.Width = 600;
			infoLabel.Height = 60;
			infoLabel.X = 25;
			infoLabel.Multiline = true;
			infoLabel.Align = TextFormatAlign.Left;
			infoLabel.VAlign = TextFormatVAlign.Top;
			infoLabel.AntiSpillType = AntiSpillType.DRAW_TWICE;
			infoLabel.TextColor = 0xEAECF6u;
			itemRoot.AddChild(infoLabel);

			// Item position
			itemRoot.Y = itemIndex * 105;
			return itemRoot;
		}
		private void GachaResultsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			var itemRoot = e.DisplayItem as Sprite;
			// The text field is found by the "tf_stat" name set in GachaResultItemCreationHandler,
			// so the two names must stay the same.
			var textComponent = itemRoot.GetChildByName("tf_stat") as TextBase;
			if (_gachaResult.Stats.Count > 0)
			{
				textComponent.Text = _gachaResult.Stats[e.ItemIndex];
			}
			else
			{
				// Keys and Values are each copied to a list and read at the same index, which
				// gives "key: value". The copies are made again for every row that is filled.
				textComponent.Text = _gachaResult.HeroOccurences.Keys.ToList()[e.ItemIndex] + ": " + _gachaResult.HeroOccurences.Values.ToList()[e.ItemIndex];
			}
		}

		//////////////////
		// ITEM HANDLING
		private DisplayObject GachasItemCreationHandler(int itemIndex, params object[] args)
		{
			var item = new CommonTabButton(menuGuide.guide_frame_topic, menuGuide.guide_frame_topic_selected);
			item.Name = "item_" + itemIndex;
			item.AssetSelected.X = -20;
			item.AssetSelected.Y = -24;
			item.RefreshText();
			item.Textfield.FontName = "LatinRegular";
			item.Textfield.FontSize = 35;
			item.Textfield.TextColor = 0xEAECF6u;
			item.Textfield.Align = TextFormatAlign.Center;
			item.Textfield.X = 43;
			item.Textfield.Width = 400;
			// The label is set here for the first use, and GachasItemDataHandler sets it again
			// because recycled items are reused for other indexes.
			item.LabelID = Root.Profile.GeAllGachas()[itemIndex].Id;
			// The touch area is taken from the selected-state asset's bounds in the item's own
			// space.
			item.HitBounds = item.AssetSelected.GetBounds(item);
			item.SfxTouchEnd = "sfx_ui_tabs";
			item.AnimationEnabled = false;
			return item;
		}

		private void GachasItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
			var item = e.DisplayItem as CommonTabButton;
			if(item != null)
			{
				item.IsSelected = true;
			}
		}

		private void GachasItemDeselectHandler(object sender, ListViewItemEventArgs e)
		{
			var item = e.DisplayItem as CommonTabButton;
			if(item != null)
			{
				item.IsSelected = false;
				// Deselecting also resets the text colour, so a row shows the list's default
				// colour after losing selection.
				item.Textfield.TextColor = 0xEAECF6u;
			}
		}

		private void GachasItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			var item = e.DisplayItem as CommonTabButton;
			if(item != null)
			{
				// A recycled item may still carry the selected state from another index, so the
				// state is recomputed from the list's SelectedIndex.
				item.IsSelected = list_gachas.SelectedIndex == e.ItemIndex;
				item.LabelID = Root.Profile.GeAllGachas()[e.ItemIndex].Id;
			}
		}
	}
}
