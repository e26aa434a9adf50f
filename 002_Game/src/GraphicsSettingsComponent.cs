/*
 * Keeps user graphics options as a key-to-value dictionary, stores them in a JSON file under the
 * save path next to other top-level sections, and applies each option by setting engine and game
 * static switches. On creation it takes the device profile from the first shader define, either
 * keeps or deletes the settings file according to the application stage, loads it, and applies the
 * loaded options, rewriting the file on platforms other than iOS. ApplyPerformanceOption turns
 * each key into static settings and hands unknown keys to the base class. Fast access tokens 1 to
 * 9 expose the public fields and the file name.
 */
namespace Game
{
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Runtime.CompilerServices;
	using global::Ixtarex.Aspects;
	using global::Ixtarex.Engine;
	using global::Ixtarex.Util;
	using Newtonsoft.Json;
	using Game.Components.PostProcess;
	
	[global::Ixtarex.Engine.Component("Game Definition/User Preferences", true)]
	public class GraphicsSettingsComponent : global::Ixtarex.Engine.PerformanceOptionApplierComponent, global::Ixtarex.Aspects.IFastAccess
	{
		[global::Ixtarex.Util.FileName("All", "*.json")]
		public string UserSettingsJson { get; set; } = "UserSettings.json";
		
		/// <summary>
		/// The "graphicSettings" section of the file; its keys are the option names that
		/// ApplyPerformanceOption understands.
		/// </summary>
		public Dictionary<string, object> UserGraphicSettings = new Dictionary<string, object>();
		
		/// <summary>
		/// Every other top-level section of the file, kept so SaveUserSettingsToFile can write them
		/// back unchanged.
		/// </summary>
		public Dictionary<string, Dictionary<string, object>> UserExternalSettings = new Dictionary<string, Dictionary<string, object>>();
		
		/// <summary>
		/// True after a successful load or write; false when the file is missing or deleted or the
		/// save directory is absent.
		/// </summary>
		public bool isConfigFileAvailable;
		
		public string DeviceProfile = "LOW_END";
		
		public int DevicePhysicalPixelWidth;
		
		public int DevicePhysicalPixelHeight;
		
		public bool isFullscreen;
		
		public string DeviceGPUName;
		
		protected override void OnCreate()
		{
			base.OnCreate();
			// With no shader defines the profile stays "LOW_END".
			this.DeviceProfile = (global::Ixtarex.Engine.ColladaFactory.GetShaderDefinesCount() > 0) ? global::Ixtarex.Engine.ColladaFactory.GetShaderDefine(0) : this.DeviceProfile;
			// At stage 2 the stage is moved to 1 and the file kept; at any other stage the
			// settings are cleared and the file deleted, so the load below finds no file and
			// nothing is applied.
			if (global::Ixtarex.Engine.GameOptionManager.GetStageApplicationReachedTo() == 2)
			{
				global::Ixtarex.Engine.GameOptionManager.MarkApplicationReachedToStage(1);
			}
			else
			{
				this.ResetSettings();
			}
			this.LoadPerformanceProfile();
			if (this.isConfigFileAvailable)
			{
				// iOS reloads the file and applies it without writing; other platforms apply and
				// rewrite it, and that rewrite holds only the graphicSettings section.
				if (PlatformId.iOS == global::Ixtarex.Engine.GameApplication.Instance.PlatformId)
				{
					this.ApplyPerformanceProfileFromUserSetting();
				}
				else
				{
					this.ApplyAndSaveGameSettings(this.UserGraphicSettings);
				}
			}
		}
		
		/// <summary>
		/// Reads the settings file when present and splits it into the graphic section and the
		/// external sections.
		/// </summary>
		protected void LoadPerformanceProfile()
		{
			// A missing file leaves both dictionaries as they were.
			if (!global::System.IO.File.Exists(this.GetFileConfigPath()))
			{
				this.isConfigFileAvailable = false;
				return;
			}
			using (StreamReader _0 = global::System.IO.File.OpenText(this.GetFileConfigPath()))
			{
				JsonSerializer _1 = new JsonSerializer();
				// Json.NET turns untyped numbers into long or double alongside strings and bools,
				// which is why options are read back through Convert. The file must contain a
				// "graphicSettings" section, or the indexer throws KeyNotFoundException.
				Dictionary<string, Dictionary<string, object>> currentSettings = (Dictionary<string, Dictionary<string, object>>)_1.Deserialize(_0, typeof(Dictionary<string, Dictionary<string, object>>));
				this.UserGraphicSettings = currentSettings["graphicSettings"];
				// The remaining dictionary, without that section, becomes UserExternalSettings.
				currentSettings.Remove("graphicSettings");
				this.UserExternalSettings = currentSettings;
				this.isConfigFileAvailable = true;
			}
		}
		
		public void InputGraphicsSettings(System.Collections.Generic.Dictionary<string, object> userSettings)
		{
			// Keeps the caller's dictionary itself rather than a copy, so later changes by either
			// side are shared.
			this.UserGraphicSettings = userSettings;
			this.ApplyAndSaveGameSettings(this.UserGraphicSettings);
		}
		
		/// <summary>
		/// Updates an existing key or adds a new one; the result is true in both cases. The loop
		/// returns straight after its write, so enumeration does not continue past the change.
		/// </summary>
		public bool SetValue(string key, object value)
		{
			foreach (global::System.Collections.Generic.KeyValuePair<string, object> pair in this.UserGraphicSettings)
			{
				if (key == pair.Key)
				{
					this.UserGraphicSettings[pair.Key] = value;
					return true;
				}
			}
			this.UserGraphicSettings[key] = value;
			return true;
		}
		
		/// <summary>
		/// A missing key and an empty dictionary both return boxed false, the same as a stored
		/// false.
		/// </summary>
		public object GetValue(string key)
		{
			if (this.UserGraphicSettings.Count == 0)
			{
				return false;
			}
			foreach (global::System.Collections.Generic.KeyValuePair<string, object> pair in this.UserGraphicSettings)
			{
				if (key == pair.Key)
				{
					return this.UserGraphicSettings[pair.Key];
				}
			}
			return false;
		}
		
		public void LoadUserSettings()
		{
			this.LoadPerformanceProfile();
		}
		
		public bool ApplyAndSaveGameSettings(System.Collections.Generic.Dictionary<string, object> inputSettings)
		{
			// Empty input applies nothing, leaves the file alone and returns false.
			if (inputSettings.Count == 0)
			{
				return false;
			}
			// Options are applied before the directory check, so with no save directory they still
			// take effect but the call returns false and the flag is cleared.
			this.ApplyPerformanceProfile(inputSettings);
			// The written file holds only this section; sections in UserExternalSettings are not
			// included.
			Dictionary<string, Dictionary<string, object>> settings = new Dictionary<string, Dictionary<string, object>>();
			settings["graphicSettings"] = inputSettings;
			if (!global::System.IO.Directory.Exists(this.GetDirectoryPath()))
			{
				this.isConfigFileAvailable = false;
				return false;
			}
			this.WriteDictionaryToFile(this.GetFileConfigPath(), settings);
			this.isConfigFileAvailable = true;
			return true;
		}
		
		protected void WriteDictionaryToFile(string fileName, Dictionary<string, Dictionary<string, object>> settings)
		{
			// CreateText replaces any existing file.
			using (StreamWriter _0 = global::System.IO.File.CreateText(fileName))
			{
				JsonSerializer _1 = new JsonSerializer
				{
					Formatting = Formatting.Indented
				}
				;
				_1.Serialize(_0, settings);
			}
		}
		
		protected string GetFileConfigPath()
		{
			// For example a save path "S" gives "S/UserSettings.json" with the default file name.
			return global::Ixtarex.Engine.TalrolinStream.SavePath + "/" + this.UserSettingsJson;
		}
		
		protected string GetDirectoryPath()
		{
			return global::Ixtarex.Engine.TalrolinStream.SavePath + "/";
		}
		
		protected void ApplyPerformanceProfile(Dictionary<string, object> currentPerformanceProfile)
		{
			// Keys are applied in dictionary order, and several write the same statics:
			// environmentQuality and anisotropicFiltering both set DefaultAnisotropy,
			// environmentQuality and lodLevel both set MasterLevel, so the later key wins.
			foreach (global::System.Collections.Generic.KeyValuePair<string, object> pair in currentPerformanceProfile)
			{
				this.ApplyPerformanceOption(pair.Key, pair.Value);
			}
		}
		
		public override void ApplyPerformanceOption(string setting, object value)
		{
			switch (setting)
			{
				case "extraScreenEnabled":
				// When this device check is false, this key and fpsLimiter just break out of the
				// switch, so they are ignored rather than passed to the base class.
				if (global::Ixtarex.Engine.GameApplication.Instance.isROGPhone())
				{
					// A value that converts to 1 enables the screen; any other number disables it.
					bool enabled = (System.Convert.ToInt32(value) == 1) ? true : false;
					this.EnableDisableExtraScreen(enabled);
					return;
				}
				break;
				case "fpsLimiter":
				if (global::Ixtarex.Engine.GameApplication.Instance.isROGPhone())
				{
					this.UpdateFPSLimit((float)System.Convert.ToDouble(value));
					return;
				}
				break;
				case "environmentQuality":
				global::System.Int32 environmentLevel = System.Convert.ToInt32(value, CultureInfo.InvariantCulture);
				// Levels 0, 1 and 2 give anisotropy 1, 4 and 8, any other level 4; MasterLevel
				// below is cast from the raw number either way, so 5 yields anisotropy 4 and
				// DeviceLevel 5.
				switch (environmentLevel)
				{
					case 0:
					global::Ixtarex.Engine.Texture.DefaultAnisotropy = 1f;
					break;
					case 1:
					global::Ixtarex.Engine.Texture.DefaultAnisotropy = 4f;
					break;
					case 2:
					global::Ixtarex.Engine.Texture.DefaultAnisotropy = 8f;
					break;
					default:
					global::Ixtarex.Engine.Texture.DefaultAnisotropy = 4f;
					break;
				}
				Game.TagLODComponent.MasterLevel = (TagLODComponent.DeviceLevel)environmentLevel;
				// Floating objects are limited to important ones only at the LowEnd level.
				Game.FloatingComponent.ImportantOnly = (global::Game.TagLODComponent.MasterLevel == global::Game.TagLODComponent.DeviceLevel.LowEnd);
				break;
				case "enablePostEffects":
				// One boolean drives all six post effects; RetrieveCurrentStatus reports true only
				// when all six are on.
				global::Game.Components.PostProcess.DistortionPostProcess.EnableDistortion = System.Convert.ToBoolean(value, CultureInfo.InvariantCulture);
				global::Game.Components.PostProcess.DepthOfFieldPostProcess.EnableDepthOfField = System.Convert.ToBoolean(value, CultureInfo.InvariantCulture);
				global::Game.Components.PostProcess.ZoomPostProcess.EnableZoom = System.Convert.ToBoolean(value, CultureInfo.InvariantCulture);
				global::Game.Components.PostProcess.BloomPostProcess.EnableBloom = System.Convert.ToBoolean(value, CultureInfo.InvariantCulture);
				global::Game.Components.PostProcess.ColorCorrectionPostProcess.EnableColorCorrection = System.Convert.ToBoolean(value, CultureInfo.InvariantCulture);
				global::Game.Components.PostProcess.VignettePostProcess.EnableVignette = System.Convert.ToBoolean(value, CultureInfo.InvariantCulture);
				break;
				case "renderTargetSizeScale":
				global::Ixtarex.Engine.PostProcessManager.RenderTargetSizeScale = System.Convert.ToSingle(value, CultureInfo.InvariantCulture);
				break;
				case "anisotropicFiltering":
				float CurrentLevel = 1f;
				// Compares the text form: "8x" gives 8, "4x" gives 4, anything else, including a
				// plain number 8, gives 1.
				if (value.ToString() == "8x")
				{
					CurrentLevel = 8f;
				}
				else if (value.ToString() == "4x")
				{
					CurrentLevel = 4f;
				}
				global::Ixtarex.Engine.Texture.DefaultAnisotropy = (float)System.Convert.ToDouble(CurrentLevel, CultureInfo.InvariantCulture);
				break;
				case "renderTargetMSAA":
				global::Ixtarex.Engine.AntialiasingSetting currentAntialiasingSetting = AntialiasingSetting.NoAntialiasing;
				// Values other than 2, 4, 8 and 16 leave antialiasing off.
				switch (System.Convert.ToInt32(value, CultureInfo.InvariantCulture))
				{
					case 2:
					currentAntialiasingSetting = AntialiasingSetting.MultisampleAntialiasingTwoSamples;
					break;
					case 4:
					currentAntialiasingSetting = AntialiasingSetting.MultisampleAntialiasingFourSamples;
					break;
					case 8:
					currentAntialiasingSetting = AntialiasingSetting.MultisampleAntialiasingEightSamples;
					break;
					case 16:
					currentAntialiasingSetting = AntialiasingSetting.MultisampleAntialiasingSixteenSamples;
					break;
				}
				global::Ixtarex.Engine.PostProcessManager.RenderTargetAntialiasingSetting = currentAntialiasingSetting;
				break;
				case "textureQuality":
				// Quality 2, 1, 0 skips 0, 1, 2 mipmap levels. Any skip registers the lowres DLC
				// feature, and if that feature is active one fewer level is skipped, e.g. quality
				// 0 gives 2, then 1.
				global::Ixtarex.Engine.TexturePolicySelector.SkipMipmapLevelCount = 2 - System.Convert.ToInt32(value, CultureInfo.InvariantCulture);
				if (global::Ixtarex.Engine.TexturePolicySelector.SkipMipmapLevelCount > 0)
				{
					global::Ixtarex.Engine.GameApplication.Instance.AddDefaultDLCFeatures("lowres");
					if (global::Ixtarex.Engine.GameApplication.Instance.HasActiveDLCFeature("lowres"))
					{
						global::Ixtarex.Engine.TexturePolicySelector.SkipMipmapLevelCount--;
					}
				}
				break;
				case "skipMipmapLevelCount":
				// Takes the skip count directly, with the same lowres adjustment as
				// textureQuality.
				global::Ixtarex.Engine.TexturePolicySelector.SkipMipmapLevelCount = System.Convert.ToInt32(value, CultureInfo.InvariantCulture);
				if (global::Ixtarex.Engine.TexturePolicySelector.SkipMipmapLevelCount > 0)
				{
					global::Ixtarex.Engine.GameApplication.Instance.AddDefaultDLCFeatures("lowres");
					if (global::Ixtarex.Engine.GameApplication.Instance.HasActiveDLCFeature("lowres"))
					{
						global::Ixtarex.Engine.TexturePolicySelector.SkipMipmapLevelCount--;
					}
				}
				break;
				case "disableDynamicLighting":
				global::Game.LightManagerGameComponent.DisableDynamicLighting = System.Convert.ToBoolean(value, CultureInfo.InvariantCulture);
				break;
				case "enableDynamicLighting":
				global::Game.LightManagerGameComponent.DisableDynamicLighting = !System.Convert.ToBoolean(value, CultureInfo.InvariantCulture);
				break;
				case "shadowQuality":
				global::System.Int32 shadowSplits = System.Convert.ToInt32(value, CultureInfo.InvariantCulture);
				// 0 switches to blob shadows, 1 and 2 to shadow maps with distance 50 and 25;
				// other values leave these three statics unchanged.
				switch (shadowSplits)
				{
					case 0:
					global::Game.ShadowMapGameComponent.DisableShadowMaps = true;
					global::Ixtarex.Engine.BlobShadowManagerComponent.EnableBlobShadows = true;
					global::Game.ShadowMapGameComponent.ShadowDistance = 1;
					break;
					case 1:
					global::Game.ShadowMapGameComponent.DisableShadowMaps = false;
					global::Ixtarex.Engine.BlobShadowManagerComponent.EnableBlobShadows = false;
					global::Game.ShadowMapGameComponent.ShadowDistance = 50;
					break;
					case 2:
					global::Game.ShadowMapGameComponent.DisableShadowMaps = false;
					global::Ixtarex.Engine.BlobShadowManagerComponent.EnableBlobShadows = false;
					global::Game.ShadowMapGameComponent.ShadowDistance = 25;
					break;
				}
				// The divider is set to the same raw value in every case, e.g. quality 2 gives
				// divider 2 and quality 0 gives 0.
				global::Game.ShadowMapGameComponent.ShadowMapSizeDivider = System.Convert.ToInt32(value, CultureInfo.InvariantCulture);
				break;
				case "disableShadowMaps":
				global::Game.ShadowMapGameComponent.DisableShadowMaps = System.Convert.ToBoolean(value, CultureInfo.InvariantCulture);
				global::Ixtarex.Engine.BlobShadowManagerComponent.EnableBlobShadows = !System.Convert.ToBoolean(value, CultureInfo.InvariantCulture);
				break;
				case "enableShadowMap":
				// Shadow maps and blob shadows are set together, with blob shadows following the
				// shadow map choice.
				global::Ixtarex.Engine.ShadowMapComponent.EnableShadowMap = System.Convert.ToBoolean(value);
				global::Game.ShadowMapGameComponent.DisableShadowMaps = !System.Convert.ToBoolean(value, CultureInfo.InvariantCulture);
				global::Ixtarex.Engine.BlobShadowManagerComponent.EnableBlobShadows = System.Convert.ToBoolean(value, CultureInfo.InvariantCulture);
				break;
				case "enableBlobShadows":
				global::Ixtarex.Engine.BlobShadowManagerComponent.EnableBlobShadows = System.Convert.ToBoolean(value, CultureInfo.InvariantCulture);
				break;
				case "shadowMapsSizeDivider":
				global::Game.ShadowMapGameComponent.ShadowMapSizeDivider = System.Convert.ToInt32(value, CultureInfo.InvariantCulture);
				break;
				case "enableDeferred":
				global::Game.DeferredCompositorComponent.EnableDeferred = System.Convert.ToBoolean(value, CultureInfo.InvariantCulture);
				break;
				case "enableSoftVFX":
				// Soft VFX stays off when the video driver lacks render-to-texture, whatever the
				// stored value.
				global::Game.SoftVFXComponent.EnableSoftVFX = System.Convert.ToBoolean(value, CultureInfo.InvariantCulture) && global::Ixtarex.Engine.PostProcessManager.QueryFeature(glitch.video.E_VIDEO_DRIVER_FEATURE.EVDF_RENDER_TO_TEXTURE);
				break;
				case "enableSceneNodeMultiThread":
				global::Ixtarex.Engine.StaticBatchingComponent.IsRunTimeSoftwareTransformSceneNodeMultiThread = System.Convert.ToBoolean(value, CultureInfo.InvariantCulture);
				break;
				case "SceneNodeMultiThreadMultiBufferCount":
				global::Ixtarex.Engine.StaticBatchingComponent.RunTimeSoftwareTransformSceneNodeMultiThreadMultiBufferCount = System.Convert.ToInt32(value, CultureInfo.InvariantCulture);
				break;
				case "useMorphemeDynamicJoints":
				global::Game.CharacterAnimatorComponent.UseDynamicJoints = System.Convert.ToBoolean(value, CultureInfo.InvariantCulture);
				break;
				case "lodLevel":
				global::Game.TagLODComponent.MasterLevel = (TagLODComponent.DeviceLevel)System.Convert.ToInt32(value, CultureInfo.InvariantCulture);
				global::Game.FloatingComponent.ImportantOnly = (global::Game.TagLODComponent.MasterLevel == global::Game.TagLODComponent.DeviceLevel.LowEnd);
				break;
				case "enableProjection":
				global::Ixtarex.Engine.ProjectorManager.EnableProjector = System.Convert.ToBoolean(value, CultureInfo.InvariantCulture);
				break;
				case "useLowEndCharactersInActionPhase":
				global::Game.CharacterLowEndUtil.UseLowEndCharactersInActionPhase = System.Convert.ToBoolean(value, CultureInfo.InvariantCulture);
				break;
				case "enableGPUSkinning":
				// GPU skinning is never turned on in the editor.
				global::Game.VisualCharacterLoaderComponent.UseGPUSkinning = System.Convert.ToBoolean(value, CultureInfo.InvariantCulture) && !global::Ixtarex.Engine.MainLoop.IsEditor;
				break;
				case "lowResMenu":
				global::Ixtarex.Engine.MenuManager.UseLowResMenu = System.Convert.ToBoolean(value, CultureInfo.InvariantCulture);
				break;
				case "disablePermanentVFX":
				global::Game.MenuCharacterVFXComponent.DisablePermanentVFX = System.Convert.ToBoolean(value, CultureInfo.InvariantCulture);
				break;
				case "alwaysOnMOBALeaderboard":
				global::Game.SocialHUBRoomComponent.AlwaysOnEventLeaderboard = System.Convert.ToBoolean(value, CultureInfo.InvariantCulture);
				break;
				// Accepted but not applied here, which also keeps them from reaching the base
				// class.
				case "enableFullscreen":
				case "windowResolutionWidth":
				case "windowResolutionHeight":
				case "graphicsPreset":
				break;
				default:
				// Unknown keys are left to PerformanceOptionApplierComponent.
				base.ApplyPerformanceOption(setting, value);
				break;
			}
		}

		public void SaveUserSettingsToFile()
		{
			// Writes graphicSettings plus every external section; Add throws on a repeated key,
			// and sections loaded from the file never include graphicSettings because loading
			// removes it.
			Dictionary<string, Dictionary<string, object>> settings = new Dictionary<string, Dictionary<string, object>>();
			settings.Add("graphicSettings", this.UserGraphicSettings);
			foreach (var extra in UserExternalSettings)
			{
				settings.Add(extra.Key, extra.Value);
			}
			this.WriteDictionaryToFile(this.GetFileConfigPath(), settings);
		}
		
		public void ResetSettings()
		{
			// Clears in place, so a dictionary handed in through InputGraphicsSettings is emptied
			// too. The flag is only cleared when a file existed.
			this.UserGraphicSettings.Clear();
			if (global::System.IO.File.Exists(this.GetFileConfigPath()))
			{
				global::System.IO.File.Delete(this.GetFileConfigPath());
				this.isConfigFileAvailable = false;
			}
		}
		
		public object RetrieveCurrentStatus(string setting)
		{
			// Reports the live state for four keys; every other key yields false.
			switch (setting)
			{
				case "lodLevel":
				return (int)Game.TagLODComponent.MasterLevel;
				case "enableShadowMap":
				return global::Ixtarex.Engine.ShadowMapComponent.EnableShadowMap && !global::Game.ShadowMapGameComponent.DisableShadowMaps;
				case "enableDynamicLighting":
				return !global::Game.LightManagerGameComponent.DisableDynamicLighting;
				case "enablePostEffects":
				return global::Game.Components.PostProcess.DistortionPostProcess.EnableDistortion && global::Game.Components.PostProcess.DepthOfFieldPostProcess.EnableDepthOfField && global::Game.Components.PostProcess.ZoomPostProcess.EnableZoom && global::Game.Components.PostProcess.BloomPostProcess.EnableBloom && global::Game.Components.PostProcess.ColorCorrectionPostProcess.EnableColorCorrection && global::Game.Components.PostProcess.VignettePostProcess.EnableVignette;
				default:
				return false;
			}
		}
		
		public void ApplyPerformanceProfileFromUserSetting()
		{
			this.LoadUserSettings();
			this.ApplyPerformanceProfile(this.UserGraphicSettings);
		}
		
		public void UpdateFPSLimit(float newLimit)
		{
			float currentLimit = (float)global::Ixtarex.Engine.GameOptionManager.GetOptionFloat("framerateLimit");
			// Limits under 60 fall back to the stored framerateLimit option, e.g. 30 keeps the
			// stored value and 90 sets 90; the result is truncated to an integer.
			float setLimit = (newLimit < 60f) ? (float)currentLimit : (float)newLimit;
			global::Ixtarex.Engine.GameApplication.Instance.SetFrameRateLimit((System.Int32)setLimit);
		}
		
		public void EnableDisableExtraScreen(bool enabled)
		{
			global::Ixtarex.Engine.GameApplication.Instance.OnExtraScreenValueChanged(enabled);
		}
		
		void global::Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
		{
			// A nonzero level belongs to an ancestor class, so the call passes on with the level
			// one lower.
			if (level != 0)
			{
				this.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
				return;
			}
			global::Game.GraphicsSettingsComponent _this = this;
			// Tokens match the numbers given in ResolveFastToken; a value of the wrong type throws
			// InvalidCastException on the cast.
			switch (token)
			{
				case 1:
				_this.UserGraphicSettings = (global::System.Collections.Generic.Dictionary<string, object>)value;
				break;
				case 2:
				_this.UserExternalSettings = (global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.Dictionary<string, object>>)value;
				break;
				case 3:
				_this.isConfigFileAvailable = (bool)value;
				break;
				case 4:
				_this.DeviceProfile = (string)value;
				break;
				case 5:
				_this.DevicePhysicalPixelWidth = (int)value;
				break;
				case 6:
				_this.DevicePhysicalPixelHeight = (int)value;
				break;
				case 7:
				_this.isFullscreen = (bool)value;
				break;
				case 8:
				_this.DeviceGPUName = (string)value;
				break;
				case 9:
				// Token 9 goes through the auto-property, while the other tokens set fields.
				_this.UserSettingsJson = (string)value;
				break;
				default:
				throw new FastAccessException(token);
			}
		}
		
		object global::Ixtarex.Aspects.IFastAccess.GetFastValue(int token, int level)
		{
			object return_;
			if (level != 0)
			{
				return_ = this.__n7e112281d370f3d69a0cd4d1(token, level - 1);
				return return_;
			}
			global::Game.GraphicsSettingsComponent _this = this;
			switch (token)
			{
				case 1:
				return_ = _this.UserGraphicSettings;
				return return_;
				case 2:
				return_ = _this.UserExternalSettings;
				return return_;
				case 3:
				return_ = _this.isConfigFileAvailable;
				return return_;
				case 4:
				return_ = _this.DeviceProfile;
				return return_;
				case 5:
				return_ = _this.DevicePhysicalPixelWidth;
				return return_;
				case 6:
				return_ = _this.DevicePhysicalPixelHeight;
				return return_;
				case 7:
				return_ = _this.isFullscreen;
				return return_;
				case 8:
				return_ = _this.DeviceGPUName;
				return return_;
				case 9:
				return_ = _this.UserSettingsJson;
				return return_;
				default:
				throw new FastAccessException(token);
			}
		}
		
		[MethodImpl(MethodImplOptions.Synchronized)]
		protected static int ResolveFastToken(FastTokenKey fastTokenKey, int level)
		{
			// Built once on first use; Synchronized locks on the type for static methods, so
			// concurrent callers don't build it twice.
			if (Game.GraphicsSettingsComponent.__FastAccessMap == null)
			{
				Game.GraphicsSettingsComponent.__FastAccessMap = new System.Collections.Generic.Dictionary<FastTokenKey, int>(9);
				Game.GraphicsSettingsComponent.__FastAccessMap[new FastTokenKey("[Game.dll]Game.GraphicsSettingsComponent", "UserGraphicSettings")] = 1;
				Game.GraphicsSettingsComponent.__FastAccessMap[new FastTokenKey("[Game.dll]Game.GraphicsSettingsComponent", "UserExternalSettings")] = 2;
				Game.GraphicsSettingsComponent.__FastAccessMap[new FastTokenKey("[Game.dll]Game.GraphicsSettingsComponent", "isConfigFileAvailable")] = 3;
				Game.GraphicsSettingsComponent.__FastAccessMap[new FastTokenKey("[Game.dll]Game.GraphicsSettingsComponent", "DeviceProfile")] = 4;
				Game.GraphicsSettingsComponent.__FastAccessMap[new FastTokenKey("[Game.dll]Game.GraphicsSettingsComponent", "DevicePhysicalPixelWidth")] = 5;
				Game.GraphicsSettingsComponent.__FastAccessMap[new FastTokenKey("[Game.dll]Game.GraphicsSettingsComponent", "DevicePhysicalPixelHeight")] = 6;
				Game.GraphicsSettingsComponent.__FastAccessMap[new FastTokenKey("[Game.dll]Game.GraphicsSettingsComponent", "isFullscreen")] = 7;
				Game.GraphicsSettingsComponent.__FastAccessMap[new FastTokenKey("[Game.dll]Game.GraphicsSettingsComponent", "DeviceGPUName")] = 8;
				Game.GraphicsSettingsComponent.__FastAccessMap[new FastTokenKey("[Game.dll]Game.GraphicsSettingsComponent", "UserSettingsJson")] = 9;
			}
			int token;
			if (!Game.GraphicsSettingsComponent.__FastAccessMap.TryGetValue(fastTokenKey, out token))
			{
				// Keys not listed here are resolved by the base class one level up.
				token = global::Ixtarex.Engine.PerformanceOptionApplierComponent.__ne3d4c169e652bd281002979e(fastTokenKey, level + 1);
			}
			else
			{
				// Level goes into bits 24 and up, e.g. token 9 at level 1 becomes 9 | (1 << 24) =
				// 16777225.
				token |= level << 24;
			}
			return token;
		}
		
		private static System.Collections.Generic.Dictionary<FastTokenKey, int> __FastAccessMap;
	}
}
