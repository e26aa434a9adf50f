/*
 * Mediates graphics settings between the settings menu and GraphicsSettingsComponent. The
 * constructor caches device information and builds fixed High and Low reference settings.
 * GetSetting reloads the user's stored settings through the component. When a config exists, it
 * converts each stored value into CurrentSettings. Save packs a GraphicsSettings into a
 * name-to-value dictionary for the component and marks the config as available. The preset helpers
 * compare or copy only the four quality fields that tell High apart from Low, and the reset copies
 * values from a freshly constructed GraphicsSettings.
 */
using Game;
using Ixtarex.DeltaDNA;
using Ixtarex.Engine;
using MinigameCommon;
using StageProtocol;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UserInterface.Bridges.Setting.VO;
using UserInterface.Managers;
using UserInterface.Menus;
using UserInterface.Menus.Arena;
using UserInterface.Menus.Bases;
using UserInterface.Menus.Champions;
using UserInterface.Menus.Combat;
using UserInterface.Menus.Debug;
using UserInterface.Menus.Popups;
using UserInterface.Menus.Research;
using UserInterface.Menus.Setting;
using UserInterface.Menus.Shop;
using UserInterface.Menus.Social;
using UserInterface.Menus.Story;

namespace UserInterface.Bridges.Setting
{
	/// <summary>
	/// Plain width and height pair in pixels, used here for the device's physical screen size.
	/// </summary>
	public struct Resolution
    {
        public int Width;
        public int Height;
        public Resolution(int width, int height)
        {
            Width = width;
            Height = height;
        }
    }

	public class GraphicsSettingsBridge : Bridge
	{
        private GraphicsSettingsComponent _settingGraphicsComponent;

        /// <summary>
        /// Filled in by GetSetting and returned from it; before the first config read it holds
        /// GraphicsSettings defaults.
        /// </summary>
        private GraphicsSettings CurrentSettings;
        private GraphicsSettings MaxSettings;
        private GraphicsSettings MinSettings;

        /// <summary>
        /// This is a field, not a property, so the constructor can assign Width and Height on it in
        /// place even though Resolution is a struct.
        /// </summary>
        public Resolution DevicePhysicalResolution;

        public string DeviceProfile { get; set; }
        public string DeviceGPUName { get; set; }
        public bool IsConfigAvailable { get; set; }

        /// <summary>
        /// Scratch dictionary that exists only while Save runs: it is filled, handed to the
        /// component, then emptied.
        /// </summary>
        private Dictionary<string, object> UserGraphicSettings_inBridge = new Dictionary<string, object>();

        public GraphicsSettingsBridge(RootManager root)
            : base(root)
        {
            _settingGraphicsComponent = Stage.World.GetGlobalComponent<GraphicsSettingsComponent>();

            CurrentSettings = new GraphicsSettings();

            MaxSettings = new GraphicsSettings();
            MaxSettings.environmentQuality = GraphicsQuality.High;
            MaxSettings.renderTargetMSAA = MSAALevel.Multisample4x;
            MaxSettings.enablePostEffects = true;
            // Scale is 1 in both reference presets, and ValidateCurrentPreset never compares it,
            // so scale has no effect on preset detection.
            MaxSettings.renderTargetSizeScale = 1;
            MaxSettings.shadowQuality = GraphicsQuality.High;
            MaxSettings.graphicsPreset = GraphicsPreset.High;

            MinSettings = new GraphicsSettings();
            MinSettings.environmentQuality = GraphicsQuality.Low;
            MinSettings.renderTargetMSAA = MSAALevel.Multisample1x;
            MinSettings.enablePostEffects = false;
            MinSettings.renderTargetSizeScale = 1;
            MinSettings.shadowQuality = GraphicsQuality.Low;
            MinSettings.graphicsPreset = GraphicsPreset.Low;

            DeviceProfile = _settingGraphicsComponent.DeviceProfile;
            DevicePhysicalResolution.Width = _settingGraphicsComponent.DevicePhysicalPixelWidth;
            DevicePhysicalResolution.Height = _settingGraphicsComponent.DevicePhysicalPixelHeight;
            DeviceGPUName = _settingGraphicsComponent.DeviceGPUName;
            IsConfigAvailable = _settingGraphicsComponent.isConfigFileAvailable;
        }

        public override void Destroy() { base.Destroy(); }

        #region get set

        public GraphicsSettings GetSetting()
        {
            // Reloads first so the values read below are the user's saved settings rather than
            // stale component state.
            LoadGraphicsSettings();

            // Without a config, the previous CurrentSettings contents are returned unchanged.
            if(IsConfigAvailable == true)
            {
                // Invariant culture makes parsing independent of the device locale. For example, a
                // stored "0.75" for the scale still becomes 0.75f on a locale that writes decimals
                // with a comma. If GetValue returns null, the Convert calls give 0 or false, and a
                // non-numeric string throws FormatException.
                CurrentSettings.graphicsPreset = (GraphicsPreset)Convert.ToInt32(_settingGraphicsComponent.GetValue("graphicsPreset"), CultureInfo.InvariantCulture);
				CurrentSettings.renderTargetSizeScale = Convert.ToSingle(_settingGraphicsComponent.GetValue("renderTargetSizeScale"), CultureInfo.InvariantCulture);
				CurrentSettings.shadowQuality = (GraphicsQuality)Convert.ToInt32(_settingGraphicsComponent.GetValue("shadowQuality"), CultureInfo.InvariantCulture);
				CurrentSettings.enablePostEffects = Convert.ToBoolean(_settingGraphicsComponent.GetValue("enablePostEffects"), CultureInfo.InvariantCulture);
				CurrentSettings.renderTargetMSAA = (MSAALevel)Convert.ToInt32(_settingGraphicsComponent.GetValue("renderTargetMSAA"), CultureInfo.InvariantCulture);
				CurrentSettings.environmentQuality = (GraphicsQuality)Convert.ToInt32(_settingGraphicsComponent.GetValue("environmentQuality"), CultureInfo.InvariantCulture);
				CurrentSettings.enableFullscreen = Convert.ToBoolean(_settingGraphicsComponent.GetValue("enableFullscreen"), CultureInfo.InvariantCulture);
				CurrentSettings.windowResolution.Width = Convert.ToInt32(_settingGraphicsComponent.GetValue("windowResolutionWidth"), CultureInfo.InvariantCulture);
				CurrentSettings.windowResolution.Height = Convert.ToInt32(_settingGraphicsComponent.GetValue("windowResolutionHeight"), CultureInfo.InvariantCulture);
				CurrentSettings.fpsLimiter = (GraphicsQuality)Convert.ToInt32(_settingGraphicsComponent.GetValue("fpsLimiter"), CultureInfo.InvariantCulture);
			}

            return CurrentSettings;
        }

        /// <summary>
        /// Writes a single value straight to the component, outside the dictionary path that Save
        /// uses.
        /// </summary>
        public void SetValue(string name, object value)
        {
            _settingGraphicsComponent.SetValue(name, value);
        }

        public void Save(GraphicsSettings settings)
        {
            //clear receive from menu
            if (UserGraphicSettings_inBridge.Count > 0)
                UserGraphicSettings_inBridge.Clear();

            //Send to Component
            UserGraphicSettings_inBridge.Add("graphicsPreset", settings.graphicsPreset);
            // Keys here must match the names GetSetting reads, or saved values will not load back.
            // Dictionary.Add throws on a key that is already present, which is why the dictionary
            // is emptied before it is filled.
            UserGraphicSettings_inBridge.Add("renderTargetSizeScale", settings.renderTargetSizeScale);
            UserGraphicSettings_inBridge.Add("shadowQuality", settings.shadowQuality);
            UserGraphicSettings_inBridge.Add("enablePostEffects", settings.enablePostEffects);
            UserGraphicSettings_inBridge.Add("renderTargetMSAA", settings.renderTargetMSAA);
            UserGraphicSettings_inBridge.Add("environmentQuality", settings.environmentQuality);
            UserGraphicSettings_inBridge.Add("enableFullscreen", settings.enableFullscreen);
            UserGraphicSettings_inBridge.Add("windowResolutionWidth", settings.windowResolution.Width);
            UserGraphicSettings_inBridge.Add("windowResolutionHeight", settings.windowResolution.Height);
            UserGraphicSettings_inBridge.Add("fpsLimiter", settings.fpsLimiter);

            _settingGraphicsComponent.InputGraphicsSettings(UserGraphicSettings_inBridge);

            //clear all
            UserGraphicSettings_inBridge.Clear();

            // From now on GetSetting reads values from the component, even if no config file
            // existed when the bridge was built.
            IsConfigAvailable = true;
        }

        #endregion 

        public void LoadGraphicsSettings()
        {
            _settingGraphicsComponent.LoadUserSettings();
        }

        #region GraphicsPreset validation

        /// <summary>
        /// Only environment quality, shadow quality, post effects and MSAA decide the result.
        /// Resolution, fullscreen, scale and FPS limit are ignored. High is tested first. For
        /// example, High/High/true/4x gives High, while the same values with 1x MSAA match neither
        /// preset and give Custom.
        /// </summary>
        public GraphicsPreset ValidateCurrentPreset(GraphicsSettings settings)
        {
            if (settings.environmentQuality == MaxSettings.environmentQuality &&
                settings.shadowQuality == MaxSettings.shadowQuality &&
                settings.enablePostEffects == MaxSettings.enablePostEffects &&
                settings.renderTargetMSAA == MaxSettings.renderTargetMSAA)
                return GraphicsPreset.High;

            if (settings.environmentQuality == MinSettings.environmentQuality &&
                settings.shadowQuality == MinSettings.shadowQuality &&
                settings.enablePostEffects == MinSettings.enablePostEffects &&
                settings.renderTargetMSAA == MinSettings.renderTargetMSAA)
                return GraphicsPreset.Low;

            return GraphicsPreset.Custom;
        }

        /// <summary>
        /// Overwrites only the four fields that ValidateCurrentPreset checks and leaves
        /// graphicsPreset and the other fields as they are, so the settings then validate as High.
        /// </summary>
        public void GetHighPreset(GraphicsSettings settings)
        {
            settings.environmentQuality = MaxSettings.environmentQuality;
            settings.shadowQuality = MaxSettings.shadowQuality;
            settings.enablePostEffects = MaxSettings.enablePostEffects;
            settings.renderTargetMSAA = MaxSettings.renderTargetMSAA;
        }

        /// <summary>
        /// Mirror of GetHighPreset for the Low reference values; afterwards ValidateCurrentPreset
        /// returns Low.
        /// </summary>
        public void GetLowPreset(GraphicsSettings settings)
        {
            settings.environmentQuality = MinSettings.environmentQuality;
            settings.shadowQuality = MinSettings.shadowQuality;
            settings.enablePostEffects = MinSettings.enablePostEffects;
            settings.renderTargetMSAA = MinSettings.renderTargetMSAA;
        }

        #endregion 

        #region Reset

        /// <summary>
        /// Restores preset, scale, shadows, post effects, MSAA, environment and FPS limit to the
        /// constructor defaults of GraphicsSettings. enableFullscreen and windowResolution keep
        /// their current values.
        /// </summary>
        public void ResetSettingsToDefault(GraphicsSettings settings)
        {
            //Set all variables to defaults

            GraphicsSettings defaultResult = new GraphicsSettings();

            settings.graphicsPreset = defaultResult.graphicsPreset;
            settings.renderTargetSizeScale = defaultResult.renderTargetSizeScale;
			settings.shadowQuality = defaultResult.shadowQuality;
			settings.enablePostEffects = defaultResult.enablePostEffects;
			settings.renderTargetMSAA = defaultResult.renderTargetMSAA;
			settings.environmentQuality = defaultResult.environmentQuality;
			settings.fpsLimiter = defaultResult.fpsLimiter;
        }

        #endregion 
    }
}
