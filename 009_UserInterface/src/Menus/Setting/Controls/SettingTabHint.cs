using System;
using Game.KeyMapping;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Components;
using UserInterface.Managers;

namespace UserInterface.Menus.Setting.Controls
{
	/// <summary>
	/// The settings' controller tab: list_xbox shows each gamepad function with the button bound
	/// to it, and CheckEmptyButtonsInGameXBox tells the settings when a function has no button.
	/// </summary>
	class SettingTabHint : Sprite
	{
		private RootManager _root;
		private ScrollableListBase list_xbox;

		public SettingTabHint()
		{
			var rect = new Rectangle(0f, 0f, 1678f, 700f);
			list_xbox = new ScrollableListBase(ListStrategies.STRATEGY_LIST, typeof(TextBase), rect, rect);
			list_xbox.Name = "list_xbox";
			list_xbox.X = 185f;
			list_xbox.Y = 320f;
			list_xbox.ItemData += XBoxItemDataHandler;
			AddChild(list_xbox);
		}

		public void Init(RootManager root)
		{
			_root = root;
			list_xbox.ItemCount = (int)GPFUNC.COUNT;
		}

		public void CheckEmptyButtonsInGameXBox()
		{
			Setting.isEmptyButtonInGameXBox = false;
			for (int i = 0; i < (int)GPFUNC.COUNT; i++)
			{
				if (string.IsNullOrEmpty(((GPFUNC)i).GetSourceName()))
				{
					Setting.isEmptyButtonInGameXBox = true;
				}
			}
		}

		private void XBoxItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			var func = (GPFUNC)e.ItemIndex;
			((TextBase)e.DisplayItem).Text = func + ": " + func.GetSourceName();
		}
	}
}
