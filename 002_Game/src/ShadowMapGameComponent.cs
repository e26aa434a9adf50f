/*
 * Configures a cascaded shadow map from the device quality tier and applies it to global shader
 * parameters. OnCreate fills any missing per-tier settings from the current cascade split. It then
 * turns shadows off unless one of three shader defines is present, and otherwise applies the
 * selected tier's fade and split. After that it sizes the map and uploads two sample tables for
 * the shader. The static fields act as global switches that OnCreate and OnRender read. While
 * active, gameValidate filters shadow casters, and each render takes light direction and shadow
 * colour from the active light rig and updates the cascades from the main camera.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;
using glitch.scene;

namespace Game
{
    [Scriptable]
    [Component("Graphics/Lighting/ShadowMap", false)]
    public class ShadowMapGameComponent : ShadowMapComponent
    {
        /// <summary>
        /// OnCreate overwrites this from the shader defines, so a value set beforehand does not
        /// survive creation.
        /// </summary>
        public static bool DisableShadowMaps = false;
        /// <summary>
        /// Used as a power of two on non-desktop devices: a divider of 2 turns a 2048 map into 512,
        /// and 0 leaves the size unchanged.
        /// </summary>
        public static int ShadowMapSizeDivider = 0;
        /// <summary>
        /// Values above 1 replace CascadeSplit0 after the tier setting has been applied; 1 or less
        /// leaves the tier's split in place.
        /// </summary>
        public static int ShadowDistance = 1;
        public static float ShadowMapFadeScale = 1.0f;

        /// <summary>
        /// Used only when TagLODComponent.MasterLevel is Desktop, where it replaces ShadowMapSize
        /// outright instead of dividing it.
        /// </summary>
        public int DesktopShadowMapSize { get; set; } = 4096;
        /// <summary>
        /// Selects which tier SetShadowMapLevel applies, while map sizing separately checks
        /// TagLODComponent.MasterLevel.
        /// </summary>
        public static TagLODComponent.DeviceLevel ShadowQuality;

        public ShadowMapGameComponent()
        {
            SetName("DH_ShadowMap", false);
        }

        /// <summary>
        /// Per-tier settings; any left null are seeded in OnCreate from the current cascade split.
        /// </summary>
        private ShadowMapLevel desktopSetting;
        public ShadowMapLevel DesktopSetting { get { return desktopSetting; } set { desktopSetting = value; } }
        private ShadowMapLevel highEndSetting;
        public ShadowMapLevel HighEndSetting { get { return highEndSetting; } set { highEndSetting = value; } }
        private ShadowMapLevel midEndSetting;
        public ShadowMapLevel MidEndSetting { get { return midEndSetting; } set { midEndSetting = value; } }
        private ShadowMapLevel lowEndSetting;
        public ShadowMapLevel LowEndSetting { get { return lowEndSetting; } set { lowEndSetting = value; } }

        private float shadowMapFade;
        [Ixtarex.Sequences.Scriptable]
        public float ShadowMapFade { get { return shadowMapFade; }
            set
            {
                shadowMapFade = value;
                // Every assignment pushes the value into the global "ShadowMapFade" shader
                // parameter, so the tier code in SetShadowMapLevel reaches shaders through this
                // setter.
                Material.AddGlobalParameter("ShadowMapFade", typeof(float)).SetValue(shadowMapFade);
            }
        }

        public class ShadowMapLevel
        {
            public float ShadowMapFade { get; set; } = 1.0f;
            public float CascadeSplit { get; set; } = 25f;
        }

        /// <summary>
        /// Builds a snapshot with full fade and whatever CascadeSplit0 holds at call time.
        /// </summary>
        private ShadowMapLevel GetCurrentShadowMapLevel()
        {
            return new ShadowMapLevel {ShadowMapFade = 1.0f, CascadeSplit = CascadeSplit0};
        }

        void SetShadowMapLevel()
        {

            // A ShadowQuality matching no case leaves fade and split untouched. Desktop ignores
            // ShadowMapFadeScale; for the other tiers a fade of 0.8 with scale 0.5 gives 0.4.
            switch (ShadowQuality)
            {
                case TagLODComponent.DeviceLevel.Desktop:
                    ShadowMapFade = desktopSetting.ShadowMapFade;
                    CascadeSplit0 = desktopSetting.CascadeSplit;
                    break;

                case TagLODComponent.DeviceLevel.HighEnd:
                    ShadowMapFade = highEndSetting.ShadowMapFade * ShadowMapFadeScale;
                    CascadeSplit0 = highEndSetting.CascadeSplit;
                    break;

                case TagLODComponent.DeviceLevel.MidEnd:
                    ShadowMapFade = midEndSetting.ShadowMapFade * ShadowMapFadeScale;
                    CascadeSplit0 = midEndSetting.CascadeSplit;
                    break;

                case TagLODComponent.DeviceLevel.LowEnd:
                    ShadowMapFade = lowEndSetting.ShadowMapFade * ShadowMapFadeScale;
                    CascadeSplit0 = lowEndSetting.CascadeSplit;
                    break;
            }
        }

        protected override void OnCreate()
        {
            if (desktopSetting == null)
                desktopSetting = GetCurrentShadowMapLevel();

            if (highEndSetting == null)
                highEndSetting = GetCurrentShadowMapLevel();

            if (midEndSetting == null)
                midEndSetting = GetCurrentShadowMapLevel();

            if (lowEndSetting == null)
                lowEndSetting = GetCurrentShadowMapLevel();

            // Shadows stay on only if at least one of the VERY_HIGH_END, HIGH_END or MID_END
            // defines is found.
            DisableShadowMaps = !ColladaFactory.FindShaderDefine("VERY_HIGH_END") && !ColladaFactory.FindShaderDefine("HIGH_END") && !ColladaFactory.FindShaderDefine("MID_END");

            if (DisableShadowMaps)
                Enabled = false;
            else
                SetShadowMapLevel();

            if (TagLODComponent.MasterLevel == TagLODComponent.DeviceLevel.Desktop)
                ShadowMapSize = DesktopShadowMapSize;
            else
                ShadowMapSize /= (int)GameMath.Pow(2, ShadowMapSizeDivider);

            // Runs after SetShadowMapLevel, so a configured distance wins over the tier's split.
            if (ShadowDistance > 1)
                CascadeSplit0 = ShadowDistance;

            Material.GetGlobalParameter("PoissonDiskX").SetValue(new Matrix4(-0.94201624f, 0.9455861f, -0.0941841f, 0.34495938f, -0.9158858f, -0.8154423f, -0.38277543f, 0.974844f, 0.44323325f, 0.5374298f, -0.2649691f, 0.79197514f, -0.2418884f, -0.81409955f, 0.19984126f, -0.1410079f));
            Material.GetGlobalParameter("PoissonDiskY").SetValue(new Matrix4(-0.39906216f, -0.76890725f, -0.9293887f, 0.2938776f, 0.45771432f, -0.87912464f, 0.27676845f, 0.7564838f, -0.97511554f, -0.4737342f, -0.41893023f, 0.19090188f, 0.99706507f, 0.9143759f, 0.78641367f, -0.1410079f));
        }

        public override void OnActivate()
        {
            // Installs the game's caster filter before the base activation runs.
            TagShadowCaster.ValidateCastShadow = gameValidate;
            base.OnActivate();
        }

        public override void OnDeactivate()
        {
            base.OnDeactivate();
        }

        /// <summary>
        /// Returns true as soon as one material has blending off and a file name containing neither
        /// "Basic" nor "Sky"; a mesh with no materials returns false.
        /// </summary>
        public static bool gameValidate(MeshComponent mc)
        {
            foreach (var m in mc.Materials)
            {
                if (!m.BlendMode.Enabled && !m.FileName.Contains("Basic") && !m.FileName.Contains("Sky"))
                    return true;
            }
            return false;
        }

        public override void OnRender(RenderInfo renderInfo)
        {
            if (DisableShadowMaps == false && Enabled)
            {
                var rigGO = World.GetGlobalComponent<LightManagerGameComponent>()?.currentlyActiveLightRig;

                if (rigGO != null)
                {
                    // Only the first directional light in the rig is used; with no rig or no such
                    // light, direction and colour keep their previous values.
                    var me = rigGO.AllComponents.OfType<DirectionalLightGameComponent>().FirstOrDefault();
                    if (me != null)
                    {
                        SetDirection(me.Direction);
                        Color = me.ShadowColor;
                    }
                }

                // Skips the cascade update when there is no main camera or its object has been
                // disposed.
                if (World.MainCamera != null && !World.MainCamera.GameObject.IsDisposed())
                    UpdateCascades_private(World.MainCamera.Self);

                ShowRenderDebug(renderInfo.DebugVisible);
            }
        }
    }
}
