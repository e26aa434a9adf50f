/*
 * A debug pop-up that lists the gear template names offered by DebugGearCheatComponent and applies
 * the chosen one. Init builds the background, the confirm and cancel buttons and a grid list
 * inside mc_content. OnFocusIn fetches the component, sorts its template names and sizes the list.
 * The list then asks for each row through ItemData and reports clicks through ItemSelect and
 * ItemDeselect, which switch the row highlight and enable or disable confirm. Confirm passes the
 * selected name to AddGearTemplate, and cancel pops the menu stack. Listeners are attached only
 * while the menu has focus.
 */
using System.Collections.Generic;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using Game;
using Ixtarex.Engine.UI.Flash.Geom;
using static UserInterface.Config.Global;
using UserInterface.Bridges;
using System;

namespace UserInterface.Menus.Debug
{
	public partial class GearPresets : PopUpMenu
	{
		//
		// CHEAT COMPONENT
		//
		private DebugGearCheatComponent CheatComponent;
		
		//
		// DATA
		//
		
		public List<string> GearSets { get; set; }
		
		//
		// UI
		//
		
		private ScrollableListBase list_gearSets;

		private SimpleButton btn_confirm;
		private SimpleButton btn_cancel;
		private NineSliceBase mc_background;
		

		//
		// LIFECYCLE
		//
		
		public GearPresets()
		{
			Name = "menu_GearPresets";
		}

		protected override void Init()
		{
			base.Init();
			
			//
			// UI
			//
			
			mc_background = new NineSliceBase(Assets.menuPopup.popup_strechable, 1320.0f, 1065.0f, 2.0f);
			mc_background.Name = "mc_background";
			// The background is added first so the buttons and list added later draw over it.
			mc_content.AddChild(mc_background);				
			
			btn_confirm					= new SimpleButton(Assets.commonButton.btn_large);
			btn_confirm.Name			= "btn_confirm";
			btn_confirm.X				= 600;
			btn_confirm.Y				= 848;
			btn_confirm.LabelID			= "menu.common_btn_accept";
			mc_content.AddChild(btn_confirm);
						
			btn_cancel					= new SimpleButton(Assets.commonButton.btn_large);
			btn_cancel.Name				= "btn_cancel";
			btn_cancel.X				= 200;
			btn_cancel.Y				= 848;
			btn_cancel.LabelID			= "menu.common_btn_cancel";
			mc_content.AddChild(btn_cancel);
			
			Rectangle listViewport		= new Rectangle(0, 0, 1000, 600);
			// The list creates SimpleButton rows itself and fills them through the ItemData event
			// rather than receiving the data directly.
			list_gearSets				= new ScrollableListBase(ListStrategies.GRID, typeof(SimpleButton), listViewport, listViewport, 0.75f, 3, 20.0f, 20.0f, false, 0.1f, 0.1f, 0.75f, 20.0f);
			list_gearSets.Name			= "list_langugages";
			list_gearSets.X				= 160.0f;
			list_gearSets.Y				= 200.0f;
			list_gearSets.AddMask();
			mc_content.AddChild(list_gearSets);
			
			// Runs after every child is added, once the content has its final size.
			Center();
		}
		
		/// <summary>
		/// Each handler added here is removed in UnregisterFocusedListeners, so subscriptions do
		/// not pile up across focus changes.
		/// </summary>
		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			
			btn_confirm.TouchEnd += ConfirmTouchEndHandler;
			btn_cancel.TouchEnd += CancelTouchEndHandler;
			
			list_gearSets.ItemData			+= GearSetItemDataHandler;
			list_gearSets.ItemSelect		+= GearSetItemSelectHandler;
			list_gearSets.ItemDeselect		+= GearSetItemDeselectHandler;
		}
		
		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			
			btn_confirm.TouchEnd -= ConfirmTouchEndHandler;
			btn_cancel.TouchEnd -= CancelTouchEndHandler;
			
			list_gearSets.ItemData			-= GearSetItemDataHandler;
			list_gearSets.ItemSelect		-= GearSetItemSelectHandler;
			list_gearSets.ItemDeselect		-= GearSetItemDeselectHandler;

		}

		/// <summary>
		/// Runs on each focus gain, so the template list is read again every time the menu returns
		/// to the top.
		/// </summary>
		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);
			
			// get the Cheat component
			CheatComponent					=	Stage.World.GetGlobalComponent<DebugGearCheatComponent>();
			
			// feed the list with all the available templates
			GearSets						= CheatComponent.AvailableTemplates;
			// Reorders the list returned by AvailableTemplates in place. Row indices in ItemData
			// and in the confirm handler refer to this sorted order.
			GearSets.Sort();
			// Setting ItemCount makes the list request rows through ItemData.
			list_gearSets.ItemCount			= GearSets.Count;
			
			// Confirm stays disabled until ItemSelect enables it.
			btn_confirm.MouseEnabled		= false;
		}
		
		//
		// UI LISTENER
		//
		
		private void ConfirmTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// SelectedIndex is used as an index into the sorted GearSets. The menu stays open
			// after a template is applied.
			CheatComponent.AddGearTemplate(GearSets[list_gearSets.SelectedIndex]);
		}
		
		private void CancelTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			MenuStack.Pop();
		}
		
		private void GearSetItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			SimpleButton Button				= e.DisplayItem as SimpleButton;
			// e.ItemIndex is a position in GearSets, so the label matches the sorted order.
			Button.Label					= GearSets[e.ItemIndex];
			
			// Rows that are built again while scrolling get their blue highlight back when they
			// are the selected index. Every other row gets the plain background.
			if (e.ItemIndex == list_gearSets.SelectedIndex)
			{
				Button.AddBackground(Assets.commonButton.btn_large_blue, false, true);
				return;
			}
			
			Button.AddBackground(Assets.commonButton.btn_large, false, true);
		}
		
		private void GearSetItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
			SimpleButton gearSet						= e.DisplayItem as SimpleButton;
			gearSet.AddBackground(Assets.commonButton.btn_large_blue, false, true);
			// Selecting any row makes confirm usable.
			btn_confirm.MouseEnabled					= true;
		}
		
		private void GearSetItemDeselectHandler(object sender, ListViewItemEventArgs e)
		{
			SimpleButton gearSet						= e.DisplayItem as SimpleButton;
			
			// Deselection with no button display item changes nothing, and confirm keeps its
			// state.
			if (gearSet != null)
			{
				gearSet.AddBackground(Assets.commonButton.btn_large, false, true);
				btn_confirm.MouseEnabled				= false;
				return;
			}
		}
		
	}
}
