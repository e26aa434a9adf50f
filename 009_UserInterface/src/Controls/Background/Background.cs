/*
 * Manages a full-screen background that shows a default image, a lazily loaded loading-hint image,
 * a see-through stripe layer, a moba loading bitmap, or nothing. Init builds the children and
 * starts the default image load without waiting. SetBackground chooses the visible layer and
 * whether the looping VFX is enabled. PlayVFX and ReleaseVFX create and free that VFX through the
 * root VFX manager, while SetBackground only toggles it, so PlayVFX must have run for the effect
 * to appear.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.VFX;
using Ixtarex.Util;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Threading;
using System;

using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Config;

namespace UserInterface.Controls.Background
{
    /// <summary>
    /// This is for backgrounds only.
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    [AddFastAccess]
    public class Background : ContainerBase
    {
        #region > DECLARATIONS -------------------------------------------------------------

        public const float BackgroundOffset = 192.0f;

        #region nodes

        private BitmapBase  bg_mobaLoading;
        private ImageLoaderBase bg_loadingHint;
        private ImageLoaderBase bg_default;
        private Sprite      bg_seeThrough;
        private WorldDisplay mc_vfxHolder;

        #endregion

        #region others

        private VFX vfx_background;

        #endregion

        #endregion

        #region > PROPERTIES ---------------------------------------------------------------

        /// <summary>
        /// Curent state of background.
        /// </summary>
        public BackgroundType BackgroundType { get; set; }

        #endregion

        #region > METHODS ------------------------------------------------------------------

        public Background()
        {}

        protected override void Init()
        {
            base.Init();

            // see through
            bg_seeThrough = new Sprite();
            bg_seeThrough.Name="bg_none";
            // Children of bg_seeThrough use its coordinates, so the bottom stripe at 1347 sits at
            // 1347 - 192 = 1155 in this container.
            bg_seeThrough.Y = -BackgroundOffset;
            {
                var stripe = new BitmapBase(uiBackground.background_topStripe);
                stripe.Name = "topStripe";
                bg_seeThrough.AddChild(stripe);
            }
            {
                var stripe = new BitmapBase(uiBackground.background_bottomStripe);
                stripe.Name = "bottomStripe";
                stripe.Y = 1347f;
                bg_seeThrough.AddChild(stripe);
            }

            // default
            bg_default = new ImageLoaderBase(Config.Global.Master);
            bg_default.Name = "bg_default";
            AddChild(bg_default);
            // The returned task is not awaited, so Init returns before the default image finishes
            // loading.
            Task defTask = bg_default.Load("../" + uiBackground.background_default);
            defTask.FireAndForgetTask();

            // loading hint
            bg_loadingHint = new ImageLoaderBase(Config.Global.Master);
            bg_loadingHint.Name = "bg_mainMenu";
            // Added empty; its image is only loaded the first time SetBackground asks for
            // LoadingHint.
            AddChild(bg_loadingHint);

            mc_vfxHolder = new WorldDisplay();
            mc_vfxHolder.Name = "mc_vfxHolder";
            mc_vfxHolder.MouseChildren = false;
            mc_vfxHolder.MouseEnabled = false;
            AddChild(mc_vfxHolder);
        }

        public override Rectangle UpdateLocalBounds()
        {
            // Bounds are fixed to the master rectangle regardless of what the children cover.
            return Config.Global.Master;
        }

        /// <summary>
        /// Set background according to passed BackgroundType.
        /// </summary>
        /// <param name="background"></param>
        public async Task SetBackground(BackgroundType background, CancellationToken ct = default(CancellationToken))
        {
            BackgroundType = background;

            #region visual upkeep

            if (background == BackgroundType.None)
                Hide();
            else
                Show();

            // The default image stays visible while the loading-hint image may be awaited below,
            // and is only switched off after that.
            bg_default.Visible = true;

            // An empty ImagePath means the hint has not been loaded yet, so the load happens once
            // and later calls skip it.
            if ((background == BackgroundType.LoadingHint) &&
                (string.IsNullOrEmpty(bg_loadingHint.ImagePath)))
            {
                var task = bg_loadingHint.Load("../" + uiBackground.background_loadingHint);
                
                await task;
                
                // If cancelled during the load this throws OperationCanceledException:
                // BackgroundType is already updated, but the layer visibility and VFX below are
                // left as they were.
                ct.ThrowIfCancellationRequested();
            }

            // For None, all three layers end up hidden in addition to the Hide() call above.
            bg_seeThrough.Visible = ((background == BackgroundType.SeeThrough) || 
                                     (background == BackgroundType.MobaLoading));
            bg_default.Visible = background == BackgroundType.Default;
            bg_loadingHint.Visible = background == BackgroundType.LoadingHint;

            Root.RefreshFillerDisplay();

            #endregion

            if (vfx_background != null && vfx_background.GameObject != null)
            {
                // The VFX only runs for Default and LoadingHint; for other types it stays
                // allocated but disabled.
                vfx_background.GameObject.Enabled = background == BackgroundType.Default || background == BackgroundType.LoadingHint;
            }

            if (bg_mobaLoading != null)
            {
                // Any previous moba bitmap is removed on every call, so a MobaLoading call always
                // creates a fresh bitmap and any other type leaves none.
                RemoveChild(bg_mobaLoading);
                bg_mobaLoading = null;
            }

            if (background == BackgroundType.MobaLoading && bg_mobaLoading == null)
            {
                bg_mobaLoading = new BitmapBase(menuMoba.moba_loading_bg);
                bg_mobaLoading.Name = "bg_mobaLoading";

                AddChild(bg_mobaLoading);
            }
        }

        #region background VFX
        /// <summary>
        /// Play background tunnel vfx.
        /// </summary>
        public void PlayVFX()
        {
            //bypass for stopping the background because it was wrongly created by a second call
            ReleaseVFX();

            // Set to loop, so it keeps running until ReleaseVFX returns it to the manager.
            vfx_background = Root.VfxManager.GetInstance("3d/VFX/menus/common/vfx_menus_common_background.bdae", VFXManager.ReleaseMode.AFTER_TIME);
            vfx_background.Loop = true;
            vfx_background.UniformScale = 100f;
            mc_vfxHolder.AddChild(vfx_background);
            mc_vfxHolder.Visible = true;
        }

        /// <summary>
        /// Release all vfx on the background.
        /// </summary>
        public void ReleaseVFX()
        {
            // Without a Root or VFX manager the instance is not released and the field stays set,
            // but the holder is still emptied and hidden.
            if (vfx_background != null && Root != null && Root.VfxManager != null)
            {
                Root.VfxManager.ReleaseInstance(vfx_background);
                vfx_background = null;
            }

            mc_vfxHolder.RemoveAllChildren();
            mc_vfxHolder.Visible = false;
        }
        #endregion
        #endregion
    }
}
