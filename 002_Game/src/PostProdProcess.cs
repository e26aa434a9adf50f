/*
 * Composites the final post-processed frame by loading a shader material keyed by tone-map type
 * and filling its parameters from exposure, bloom, depth-of-field, color-correction and vignette
 * settings before blitting the source into the target. The exposure and bloom work is done by
 * sibling components on the same game object, fetched lazily and refreshed when they are
 * recreated. Depth of field uses a second material and a quarter-size render target kept per view.
 * It renders into that target before the main blit reads it. Color-correction values pass through
 * every active color adjuster in the world each frame, and the vignette can be driven toward a red
 * low-health look or made to pulse.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using Ixtarex.Engine;
using Ixtarex.TimeManagement;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util.DebugTools;
using Ixtarex.Util;

namespace Game
{
	[Component("Graphics/Post Process/PostProd", false)]
	[Serializable]
	public class PostProdProcess : PostProcessComponent
	{
		/// <summary>
		/// Global switches that are ANDed into each instance's effect flags in OnCreate, so they
		/// can only turn an effect off, never on.
		/// </summary>
		public static bool EnableDepthOfFieldProfiler = true;
		public static bool EnableBloomProfiler = true;
		public static bool EnableExposureProfiler = true;
		public static bool EnableColorCorrectionProfiler = true;

		public static bool EnableVignetteProfiler = true;

		public static int MaxBurCount { get; set; } = 3;
		public static bool ForceClearBuffer { get; set; } = false;

		/// <summary>
		/// Setting a different value rebuilds the material, because the enum name is passed as the
		/// shader macro. Setting the current value does nothing.
		/// </summary>
		[Category("000.Tone Map")]
		public ToneMapTypes ToneMapType
		{
			get { return toneMapType; }
			set
			{
				if (toneMapType != value)
				{
					toneMapType = value;
					UpdateMaterial();
				}
			}
		}


		#region Depth of Field
		[Scriptable]
		[Category("010.Depth-of-field")]
		public bool DepthOfFieldEnabled { get; set; }

		[Scriptable]
		[EnabledIf("DepthOfFieldEnabled")]
		[Category("010.Depth-of-field")]
		public bool Automatic { get; set; }

		/// <summary>
		/// Negated Automatic, named so EnabledIf can grey out the manual distance and width when
		/// automatic focus is on.
		/// </summary>
		private bool notAutomatic { get { return !Automatic; } }

		[Scriptable]
		[EnabledIf("Automatic")]
		[Category("010.Depth-of-field")]
		public float AutomaticAdditionalWidth { get; set; }

		[Scriptable]
		[Category("010.Depth-of-field")]
		[EnabledIf("DepthOfFieldEnabled")]
		public float DepthOfFieldIntensity { get; set; }

		[Category("010.Depth-of-field")]
		[Scriptable]
		[EnabledIf("notAutomatic")]
		public float DepthOfFieldDistance { get; set; }

		[Scriptable]
		[EnabledIf("notAutomatic")]
		[Category("010.Depth-of-field")]
		public float DepthOfFieldWidth { get; set; }

		[EnabledIf("DepthOfFieldEnabled")]
		[Category("010.Depth-of-field")]
		public bool ViewRange { get; set; }
		#endregion

		#region Bloom
		[Category("020.Bloom")]
		[Scriptable]
		public bool BloomEnabled { get; set; }

		public float BloomClamp { get; set; }
		#endregion

		#region Exposure
		[Category("025.Exposure")]
		[Scriptable]
		public bool ExposureEnabled { get; set; }

		[Category("025.Exposure")]
		[EnabledIf("ExposureEnabled")]
		[Scriptable]
		public bool FixedExposure { get; set; }

		[Category("025.Exposure")]
		[Scriptable]
		[EnabledIf("ExposureEnabled")]
		public float FixedExposureValue { get; set; }
		#endregion

		#region Color Correction

		[Category("030.Color Correction")]
		[Scriptable]
		public bool ColorCorrectEnabled { get; set; }

		[Scriptable]
		[EnabledIf("ColorCorrectEnabled")]
		[Category("030.Color Correction")]
		public Vector3 ColorCorrectBlackPoint { get; set; }

		[EnabledIf("ColorCorrectEnabled")]
		[Scriptable]
		[Category("030.Color Correction")]
		public Vector3 ColorCorrectWhitePoint { get; set; }

		[Scriptable]
		[EnabledIf("ColorCorrectEnabled")]
		[Category("030.Color Correction")]
		public float ColorCorrectSaturation { get; set; }

		#endregion

		#region Vignette
		[Scriptable]
		[Category("050.Vignette")]
		public bool VignetteEnable { get; set; }

		[Scriptable]
		[EnabledIf("VignettteEnable")]
		[Category("050.Vignette")]
		public float VignetteIntensity { get; set; }

		[EnabledIf("VignettteEnable")]
		[Category("050.Vignette")]
		[Scriptable]
		public float VignetteContrast { get; set; }

		[Category("050.Vignette")]
		[EnabledIf("VignettteEnable")]
		[Scriptable]
		public Color VignetteColor { get; set; }
		#endregion

		[TemplateIgnore(true)]
		[Browsable(false)]
		public float WhitePoint { get; set; }


		private Texture2D fixedExposureTexture;

		private Color vColor;
		private float vIntens;
		private float vContrast;
		public bool isPulsing = false;
		private MainCharacterManagerComponent mainCharacterManager;
		private ColorAdjustParameters colorAdjustParameters;

		private ToneMapTypes toneMapType = ToneMapTypes.Hable;

		private ExposureComponent exposureComponent;
		private BloomComponent bloomComponent;
		/// <summary>
		/// Keyed by view id, so each view keeps its own last source size and DOF target. Several
		/// cameras therefore do not keep forcing each other to reallocate.
		/// </summary>
		private Dictionary<IntPtr, int> previousSourceWidth = new Dictionary<IntPtr, int>(MoreRuntime.IntPtrEqualityComparer);
		private Dictionary<IntPtr, int> previousSourceHeight = new Dictionary<IntPtr, int>(MoreRuntime.IntPtrEqualityComparer);

		private RenderTarget dofRT = null;
		private Dictionary<IntPtr, RenderTarget> dofRTs = new Dictionary<IntPtr, RenderTarget>(MoreRuntime.IntPtrEqualityComparer);
		private Material dofMaterial = null;

		/// <summary>
		/// Assigning ToneMapType here does not reload anything, because the field already starts at
		/// Hable and the setter skips equal values. The explicit UpdateMaterial at the end creates
		/// the first material.
		/// </summary>
		public PostProdProcess()
			: base("PostProcess/PostProd.bdae", true)
		{
			this.Name = "PostProd";

			ToneMapType = ToneMapTypes.Hable;

			DepthOfFieldEnabled = false;
			Automatic = true;
			AutomaticAdditionalWidth = 0.5f;
			DepthOfFieldIntensity = 7.0f;
			DepthOfFieldDistance = 20.0f;
			DepthOfFieldWidth = 1.0f;
			ViewRange = false;
			ColorCorrectEnabled = true;
			ColorCorrectBlackPoint = new Vector3(0f, 0f, 0f);
			ColorCorrectWhitePoint = new Vector3(1f, 1f, 1f);
			ColorCorrectSaturation = 1f;

			VignetteEnable = true;
			VignetteIntensity = 0.5f;
			VignetteContrast = 6.6f;
			VignetteColor = Color.Black;

			BloomEnabled = false;
			BloomClamp = 10.0f;

			ExposureEnabled = false;
			FixedExposure = false;
			FixedExposureValue = 3f;
			this.fixedExposureTexture = Texture2D.FromSolidColor(Color.Grey, PixelFormat.RGB_888);

			colorAdjustParameters = new ColorAdjustParameters { BlackPoint = ColorCorrectBlackPoint, WhitePoint = ColorCorrectWhitePoint, Saturation = ColorCorrectSaturation };

			this.UpdateMaterial();
		}

		protected override void OnCreate()
		{
			// Runs once at creation. For example, with EnableBloomProfiler false, BloomEnabled
			// stays false even if the template set it true.
			ExposureEnabled &= EnableExposureProfiler;
			BloomEnabled &= EnableBloomProfiler;
			DepthOfFieldEnabled &= EnableDepthOfFieldProfiler;
			ColorCorrectEnabled &= EnableColorCorrectionProfiler;
			VignetteEnable &= EnableVignetteProfiler;
		}

		public override void OnStart()
		{
			// Captures the authored vignette as the baseline that LowHpVignette blends away from.
			// If LowHpVignette runs before this, it blends from default values.
			vColor = VignetteColor;
			vIntens = VignetteIntensity;
			vContrast = VignetteContrast;
		}

		public override void OnPostStart()
		{
			base.OnPostStart();
			mainCharacterManager = World.EnumerateActiveComponents<MainCharacterManagerComponent>()?.FirstOrDefault();
		}

		/// <summary>
		/// Fires when the loaded material reports changed data. It rebuilds the material and
		/// subscribes the new instance in turn.
		/// </summary>
		private void material_DataChanged()
		{
			UpdateMaterial();
		}

		protected override void UpdateMaterial()
		{
			string toneMapMacro = ToneMapType.ToString();
			// The old material is released before the new one is loaded with the tone-map name as
			// its macro.
			DisposeMaterial();
			material = Material.FromFile("PostProcess/PostProd.bdae", toneMapMacro);
			material.DataChanged += material_DataChanged;
		}

		public override void PostProcess(RenderTarget source, RenderTarget target, RenderInfo renderInfo, int pass)
		{
			// With every effect off, the component disables itself and returns without writing to
			// the target. Nothing in this method turns it back on.
			if (!ExposureEnabled && !BloomEnabled && !DepthOfFieldEnabled && !ColorCorrectEnabled && !VignetteEnable)
			{
				Enabled = false;
				return;
			}

			if (renderInfo.Camera != null && !renderInfo.Camera.GameObject.IsDisposed())
			{
				if (ExposureComponent.Active && ExposureEnabled && !FixedExposure)
				{
					ExposureComponent.UpdateExposure(source, renderInfo);
				}

				// Fixed exposure writes global parameters whether or not ExposureEnabled is set.
				// Automatic updates run only when neither is blocking them.
				if (FixedExposure)
				{
					Material.GetGlobalParameter("exposureCompensation").SetValue(FixedExposureValue);
					Material.GetGlobalParameter("exposureTexture").SetValue(fixedExposureTexture);
				}
				
				if (BloomComponent.Active && BloomEnabled)
				{
					BloomComponent.UpdateBloom(source, renderInfo, MaxBurCount);
				}

				// Must run before the DOF blit below, because it selects or recreates dofRT for
				// this view and sets dofIntensity on dofMaterial.
				updateDof(renderInfo, source);
				
				if (DepthOfFieldEnabled)
				{
					dofRT.BlitTexture(source.ColorTexture, dofMaterial, BlitTextureOptions.None);
				}

				material.GetParameter("exposureCompensation").SetValue(ExposureComponent.GetEffectiveCompensation(renderInfo));
				material.GetParameter("luminanceTexture").SetValue(ExposureComponent.GetLuminanceTexture(renderInfo));
				material.GetParameter("exposureEnabled").SetValue(ExposureEnabled ? 1 : 0);

				if (BloomComponent.Active && BloomEnabled)
				{
					// Bloom mip textures bind in enumeration order as blur0, blur1 and so on, so
					// the shader must declare at least as many blurN slots as the bloom component
					// yields.
					int i = 0;

					foreach (Texture tex in BloomComponent.GetBloomTextures(renderInfo))
					{
						material.GetParameter(string.Format("blur{0}", i)).SetValue(tex);
						i++;
					}
				}

				material.GetParameter("bloomIntensity").SetValue((BloomComponent.Active && BloomEnabled) ? BloomComponent.Intensity : 0);
				material.GetParameter("bloomClamp").SetValue(BloomClamp);

				UpdateColorAdjustParameters();

				// Maps colors linearly with scale = white - black and offset = black. Black 0.1
				// and white 0.9 give scale 0.8 and offset 0.1, while the defaults give the
				// identity (1,1,1) and (0,0,0).
				material.GetParameter("colorCorrectScale").SetValue(ColorCorrectEnabled ? (colorAdjustParameters.WhitePoint - colorAdjustParameters.BlackPoint) : new Vector3(1f, 1f, 1f));
				material.GetParameter("colorCorrectOffset").SetValue(ColorCorrectEnabled ? colorAdjustParameters.BlackPoint : new Vector3(0f, 0f, 0f));
				material.GetParameter("colorCorrectSaturation").SetValue(ColorCorrectEnabled ? colorAdjustParameters.Saturation : 1f);

				material.GetParameter("vignetteIntensity").SetValue(VignetteEnable ? VignetteIntensity : 0f);
				material.GetParameter("vignetteContrast").SetValue(VignetteContrast);
				material.GetParameter("vignetteColor").SetValue(VignetteColor);
				
				// Replaces the intensity set just above with a ±0.02 sine pulse. The angle in
				// radians is total seconds times 6, giving a period of about 1.05 s. While the
				// world is not running the angle stays 0, so the offset is 0.
				if (isPulsing)
				{
					Angle angle = new Angle();
					if (World.IsRunning)
						angle.Radians = World.TotalTime.Seconds;
					material.GetParameter("vignetteIntensity").SetValue(VignetteEnable ? VignetteIntensity + GameMath.Sin(angle * 6f) * 0.02f : 0f);
				}

				material.GetParameter("camNearFar").SetValue(new Vector2(renderInfo.Camera.Near, renderInfo.Camera.Far));
				material.GetParameter("depthTexture").SetValue(source.DepthTexture);

				material.GetParameter("dofTexture").SetValue(dofRT.ColorTexture);

				material.GetParameter("viewRange").SetValue(ViewRange ? 1 : 0);

				// By default the target is not cleared before the blit. Setting ForceClearBuffer
				// clears it first.
				target.BlitTexture(source.ColorTexture, material, ForceClearBuffer ? BlitTextureOptions.None : BlitTextureOptions.NoClear);
			}
		}

		/// <summary>
		/// Caches the sibling ExposureComponent and drops the cache once that instance is no longer
		/// Created, so a replaced component is found again. It returns null if the object has none.
		/// </summary>
		public ExposureComponent ExposureComponent
		{
			get
			{
				// We may have an old exposureComponent
				if (exposureComponent != null && !exposureComponent.Created)
					exposureComponent = null;

				if (exposureComponent == null)
					exposureComponent = GameObject.GetComponent<ExposureComponent>();

				return exposureComponent;
			}
		}

		/// <summary>
		/// Same lazy lookup as ExposureComponent, but for bloom.
		/// </summary>
		public BloomComponent BloomComponent
		{
			get
			{
				// We may have an old bloomComponent
				if (bloomComponent != null && !bloomComponent.Created)
					bloomComponent = null;

				if (bloomComponent == null)
					bloomComponent = GameObject.GetComponent<BloomComponent>();

				return bloomComponent;
			}
		}

		// Update DOF's width and intensity
		private void updateDof(RenderInfo renderInfo, RenderTarget source)
		{
			// TryGetValue leaves 0 for a view not seen before, so the first frame of a new view
			// counts as a resize and allocates its target. It also loads the stored target into
			// the shared dofRT field, which later code in PostProcess reads.
			IntPtr viewId = renderInfo.ViewId;
			int prevSourceWidth = 0;
			int prevSourceHeight = 0;
			previousSourceWidth.TryGetValue(viewId, out prevSourceWidth);
			previousSourceHeight.TryGetValue(viewId, out prevSourceHeight);
			dofRTs.TryGetValue(viewId, out dofRT);
			if (source.Width != prevSourceWidth || source.Height != prevSourceHeight)
			{
				previousSourceWidth[viewId] = source.Width;
				previousSourceHeight[viewId] = source.Height;

				// Recreate DOF RT
				if (dofRT != null)
				{
					dofRT.Dispose();
					dofRT = null;
				}

				// The size comparison uses the source dimensions but allocation uses renderInfo at
				// a quarter per axis, with integer division, so 1920x1080 yields 480x270.
				dofRT = new RenderTarget(renderInfo.Width / 4, renderInfo.Height / 4, PixelFormat.Luminance_16, DepthFormat.None, RenderTargetOptions.WithoutMips);
				dofRTs[viewId] = dofRT;
			}

			if (dofMaterial == null)
			{
				dofMaterial = Material.FromFile("PostProcess/PostProd.bdae", "Dof"); 
			}

			// The authored intensity is divided by ten, so the default 7 becomes 0.7. A disabled
			// effect sends 0 to both materials.
			float finalDepthOfFieldIntensity = DepthOfFieldEnabled ? DepthOfFieldIntensity / 10f : 0f;
			float finalDepthOfFieldWidth = DepthOfFieldWidth;
			float finalDepthOfFieldDistance = DepthOfFieldDistance;

			if (Automatic)
			{
				// If any link in the chain is null this returns early, so the dofIntensity,
				// distance and width parameters keep last frame's values.
				var characters = mainCharacterManager?.CharacterFollowed?.Faction?.CharactersInTheFaction?.Select(x => x.GameObject).ToList();
				if (characters == null) return;
				GameObject mainCharacter = null;
				foreach (GameObject character in characters)
				{
					// When several faction members report IsPlayer, the last one enumerated wins.
					if (character.GetComponent<CharacterComponent>().IsPlayer)
						mainCharacter = character;
				}
				
				// Focus distance is the camera-to-player distance. With no player found, the blur
				// is switched off rather than left at the manual distance.
				if (mainCharacter != null)
					finalDepthOfFieldDistance = (renderInfo.Camera.GameObject.WorldPosition - mainCharacter.WorldPosition).Length;
				else
					finalDepthOfFieldIntensity = 0.0f;
				
				// Width is the authored width plus the extra width, so the defaults give 1.0 + 0.5
				// = 1.5.
				finalDepthOfFieldWidth += AutomaticAdditionalWidth;

			}
			
			dofMaterial.GetParameter("dofIntensity").SetValue(finalDepthOfFieldIntensity);
			material.GetParameter("dofIntensity").SetValue(finalDepthOfFieldIntensity);

			material.GetParameter("dofDistance").SetValue(finalDepthOfFieldDistance);
			material.GetParameter("dofWidth").SetValue(finalDepthOfFieldWidth);
		}

		private void UpdateColorAdjustParameters()
		{
			// Rebuilt from the authored values every frame so adjuster effects do not accumulate.
			// Each adjuster receives the previous adjuster's output, in world enumeration order.
			colorAdjustParameters = new ColorAdjustParameters { BlackPoint = ColorCorrectBlackPoint, WhitePoint = ColorCorrectWhitePoint, Saturation = ColorCorrectSaturation };

			if (ColorCorrectEnabled)
			{
				foreach (IColorAdjuster colorAdjuster in World.EnumerateActiveComponents<IColorAdjuster>())
				{
					colorAdjustParameters = colorAdjuster.ApplyColorAdjustParameters(colorAdjustParameters);
				}
			}
		}

		/// <summary>
		/// Blends from the OnStart baseline toward a red vignette, with t clamped to 0..1. Color
		/// reaches full red at t = 0.5 because it uses t*2, while intensity and contrast move
		/// linearly. With the defaults, t = 0.25 gives color halfway, intensity 0.5625 and contrast
		/// 5.7.
		/// </summary>
		public void LowHpVignette(float t)
		{
			Color lowHpColor = new Vector4(0.75f, 0.0f, 0.0f, 1).ToColor();
			float lowHpIntens = 0.75f;
			float lowHpContrast = 3f;

			VignetteColor = new Vector4(GameMath.Lerp(vColor.ToVector3(), lowHpColor.ToVector3(), GameMath.Clamp01(t * 2f)), 1).ToColor();

			VignetteIntensity = GameMath.Lerp(vIntens, lowHpIntens, GameMath.Clamp01(t));
			VignetteContrast = GameMath.Lerp(vContrast, lowHpContrast, GameMath.Clamp01(t));
		}

		private Time GetTime()
		{
			// Test play mode uses the world delta, and any other mode uses the application-wide
			// delta.
			if (World.PlayMode == PlayMode.Test)
				return World.DeltaTime;

			return GameApplication.Instance.ApplicationDeltaTime;
		}

		public override void Dispose()
		{
			base.Dispose();
			DisposeMaterial();

			if (dofMaterial != null)
			{
				dofMaterial.Dispose();
				dofMaterial = null;
			}

			// dofRT is also one of the dictionary values. It is skipped here and disposed once
			// below, so it is not disposed twice.
			foreach (RenderTarget rt in dofRTs.Values)
			{
				if (rt != null && rt != dofRT)
					rt.Dispose();
			}
			dofRTs.Clear();

			if (dofRT != null)
			{
				dofRT.Dispose();
				dofRT = null;
			}

			if (fixedExposureTexture != null)
			{
				fixedExposureTexture.Dispose();
				fixedExposureTexture = null;
			}
		}

		/// <summary>
		/// Each name is passed verbatim as a shader macro by UpdateMaterial, so renaming a member
		/// changes which shader variant loads.
		/// </summary>
		public enum ToneMapTypes
		{
			Linear,
			Filmic,
			Reinhard,
			Hable,
			Compare
		}
	}
}
