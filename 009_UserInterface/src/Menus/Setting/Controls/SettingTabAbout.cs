/*
 * Builds one grey button for each AboutItem value, stacked downwards in the enum's declared order.
 * It keeps a button-to-item map that the single touch handler reads to choose the action. Init
 * must hand in the menu stack before Parental info or Credits is touched. The owner adds and
 * removes the handlers in pairs and calls RefreshData to redraw the labels.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Components.Attributes;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;

namespace UserInterface.Menus.Setting.Controls
{
	/// <summary>
	/// The settings' about tab: one button an AboutItem; the legal pages open in the browser and
	/// Credits opens its screen.
	/// </summary>
	class SettingTabAbout : Sprite
	{
		private readonly Dictionary<SimpleButton, AboutItem> _buttons = new Dictionary<SimpleButton, AboutItem>();
		private MenuStack _menuStack;
		private RootManager _root;

		public SettingTabAbout()
		{
			// Rows start at y 300 and step 110, so the third value sits at 520.
			float y = 300f;
			foreach (AboutItem item in Enum.GetValues(typeof(AboutItem)))
			{
				var button = new SimpleButton(UserInterface.Assets.commonButton.btn_large_grey);
				button.Name = "btn_" + item.ToString().ToLowerInvariant();
				button.X = 185f;
				button.Y = y;
				// The label ID comes from the StringAttribute on the enum field. A value without
				// one gets a null LabelID.
				button.LabelID = typeof(AboutItem).GetField(item.ToString()).GetCustomAttribute<StringAttribute>()?.id;
				AddChild(button);
				_buttons.Add(button, item);
				y += 110f;
			}
		}

		public void Init(MenuStack menuStack, RootManager root)
		{
			_menuStack = menuStack;
			_root = root;
		}

		public void RefreshData()
		{
			foreach (var button in _buttons.Keys)
			{
				button.RefreshText();
			}
		}

		public void RegisterFocusedListeners()
		{
			foreach (var button in _buttons.Keys)
			{
				button.TouchEnd += ItemTouchEndHandler;
			}
		}

		public void UnregisterFocusedListeners()
		{
			foreach (var button in _buttons.Keys)
			{
				button.TouchEnd -= ItemTouchEndHandler;
			}
		}

		private void ItemTouchEndHandler(object sender, TouchEventArgs e)
		{
			// The sender is always one of the map's buttons, because only they carry this handler.
			switch (_buttons[(SimpleButton)sender])
			{
				case AboutItem.Privacy:
					Stage.World.Browser.ShowPrivacyPolicy();
					break;
				case AboutItem.Terms:
					Stage.World.Browser.ShowTermsOfUse();
					break;
				case AboutItem.EULA:
					Stage.World.Browser.ShowEULA();
					break;
				case AboutItem.ParentalInfo:
					_menuStack.Push(typeof(UserInterface.Menus.Settings.ParentalApproval));
					break;
				case AboutItem.Credits:
					_menuStack.Push(typeof(Credits));
					break;
				case AboutItem.Cookies:
					Stage.World.Browser.ShowCookiesPolicy();
					break;
			}
		}
	}
}
