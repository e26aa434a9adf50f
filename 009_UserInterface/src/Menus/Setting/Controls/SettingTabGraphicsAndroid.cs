/*
 * Lets Android players choose a low or a high graphics preset with two buttons. Init must supply a
 * GraphicsSettingsComponent before either button has any effect. Each touch then reads the current
 * settings through the GraphicsSettingsBridge found from the tab's root, hands them to the chosen
 * preset call and saves them. The owner adds and removes the two handlers in pairs.
 */
using Game;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Setting;
using UserInterface.Controls.CommonButtons;
using UserInterface.Utilities;

namespace UserInterface.Menus.Setting.Controls
{
	/// <summary>
	/// The settings' graphics tab on Android: its buttons apply the low or the high preset through
	/// the graphics settings bridge and save it.
	/// </summary>
	class SettingTabGraphicsAndroid : Sprite
	{
		private GraphicsSettingsComponent _graphicsSettings;
		private SimpleButton btn_low;
		private SimpleButton btn_high;

		public SettingTabGraphicsAndroid()
		{
			btn_low = new SimpleButton(UserInterface.Assets.commonButton.btn_large_grey);
			btn_low.Name = "btn_low";
			btn_low.X = 185f;
			btn_low.Y = 320f;
			btn_low.LabelID = "menu.settings_graphics_low";
			AddChild(btn_low);
			btn_high = new SimpleButton(UserInterface.Assets.commonButton.btn_large_grey);
			btn_high.Name = "btn_high";
			btn_high.X = 185f;
			btn_high.Y = 440f;
			btn_high.LabelID = "menu.settings_graphics_high";
			AddChild(btn_high);
		}

		public void Init(GraphicsSettingsComponent graphicsSettings)
		{
			_graphicsSettings = graphicsSettings;
		}

		public void RegisterFocusedListeners()
		{
			btn_low.TouchEnd += LowTouchEndHandler;
			btn_high.TouchEnd += HighTouchEndHandler;
		}

		public void UnregisterFocusedListeners()
		{
			btn_low.TouchEnd -= LowTouchEndHandler;
			btn_high.TouchEnd -= HighTouchEndHandler;
		}

		private void LowTouchEndHandler(object sender, TouchEventArgs e)
		{
			ApplyPreset(false);
		}

		private void HighTouchEndHandler(object sender, TouchEventArgs e)
		{
			ApplyPreset(true);
		}

		private void ApplyPreset(bool high)
		{
			// The bridge is looked up on each touch from the root the tab hangs under. A tab that
			// isn't attached finds none, and the touch does nothing.
			var bridge = this.GetRoot()?.GetBridge<GraphicsSettingsBridge>();
			if (_graphicsSettings == null || bridge == null)
			{
				return;
			}
			var settings = bridge.GetSetting();
			if (high)
			{
				// The settings object just read is handed to the preset call, and that same object
				// is then saved.
				bridge.GetHighPreset(settings);
			}
			else
			{
				bridge.GetLowPreset(settings);
			}
			bridge.Save(settings);
		}
	}
}
