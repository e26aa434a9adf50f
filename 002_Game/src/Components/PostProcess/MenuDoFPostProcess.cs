/*
 * Two components that change how the menu scene is rendered. MenuOverlayComponent moves mesh and
 * particle components onto render layer 8000, and MenuDoFPostProcess applies a depth-of-field blur
 * as a post effect. The post effect loads its material and subscribes to the world's object-added
 * event only when the static EnableMenuDoF flag is true at construction. Each PostProcess call
 * first runs updateDof, which resizes the quarter-size buffer and pushes blur intensity, focus
 * distance and focus width to the shaders. Then it downsamples the source and blends the two
 * images. In Automatic mode the focus comes from the followed character's faction; otherwise the
 * manual props are used.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Game.Components.PostProcess
{
    class MenuOverlayComponent : Component
    {
        /// <summary>
        /// Defaults to false, unlike OverlayMeshes below which defaults to true, so by default only
        /// meshes are re-layered.
        /// </summary>
        public bool OverlayParticles { get; set; }
        public override void OnPostStart()
        {
            if(OverlayMeshes)
            {
                // Only components of this GameObject that are active at post-start are affected;
                // ones activated later keep their layers.
                foreach (var meshComponent in GameObject.AllActiveComponents.OfType<MeshComponent>().ToList())
                {
                    // render with higher priority to overlay the content
                    meshComponent.UserData.ClearLayers();
                    // Clearing first leaves 8000 as the component's only layer instead of adding
                    // it beside the old ones.
                    meshComponent.UserData.AddLayer(8000);
                }
            }
            if(OverlayParticles)
            {
                foreach (var particleSystemComponent in GameObject.AllActiveComponents.OfType<ParticleSystemComponent>().ToList())
                {
                    // render with higher priority to overlay the content
                    particleSystemComponent.UserData.ClearLayers();
                    particleSystemComponent.UserData.AddLayer(8000);
                }
            }
        }

        public bool OverlayMeshes { get; set; } = true;
    }
}
namespace Game.Components.PostProcess
{
    /// A depth of field post-processing for the Menu scene.
    /// This post-processing can be disabled globally with the "EnableMenuDoF" flag.
    [KeepInHeadlessModeAttribute(false)]
    class MenuDoFPostProcess : Component, IPostProcess, IDisposable
    {
       /// <summary>
       /// Quarter-size buffer for the downscaled source. It stays null until the first updateDof,
       /// which also rebuilds it when the source size changes.
       /// </summary>
       RenderTarget resizeRT = null;
       Material resizeMaterial = null;
       /// <summary>
       /// Last source width and height seen for each view id. A missing entry reads as 0, so the
       /// first frame of any view counts as a size change.
       /// </summary>
       Dictionary<IntPtr, int> previousSourceWidth = new Dictionary<IntPtr, int>(MoreRuntime.IntPtrEqualityComparer);
       Dictionary<IntPtr, int> previousSourceHeight = new Dictionary<IntPtr, int>(MoreRuntime.IntPtrEqualityComparer);
        /// 
        /// Editor Props
        /// 
        [System.ComponentModel.Category("010.Depth-of-field")]
        [Ixtarex.Sequences.Scriptable]
        public bool DepthOfFieldEnabled { get; set; } = false;
        
        [System.ComponentModel.Category("010.Depth-of-field")]
        [Ixtarex.Sequences.Scriptable]
        [EnabledIf("DepthOfFieldEnabled")]
        public bool Automatic { get; set; } = true;

        /// <summary>
        /// Named by the EnabledIf attributes on DepthOfFieldDistance and DepthOfFieldWidth, tying
        /// those props to Automatic being off.
        /// </summary>
        bool notAutomatic { get { return !this.Automatic; } }
        [System.ComponentModel.Category("010.Depth-of-field")]
        [Ixtarex.Sequences.Scriptable]
        [EnabledIf("Automatic")]
        public float AutomaticAdditionalWidth { get; set; } = 0.5f;

        [System.ComponentModel.Category("010.Depth-of-field")]
        [Ixtarex.Sequences.Scriptable]
        [EnabledIf("DepthOfFieldEnabled")]
        public float DepthOfFieldIntensity { get; set; } = 7.0f;

        [System.ComponentModel.Category("010.Depth-of-field")]
        [Ixtarex.Sequences.Scriptable]
        [EnabledIf("notAutomatic")]
        public float DepthOfFieldDistance { get; set; } = 20.0f;
        [System.ComponentModel.Category("010.Depth-of-field")]
        [Ixtarex.Sequences.Scriptable]
        [EnabledIf("notAutomatic")]
        public float DepthOfFieldWidth { get; set; } = 1.0f;

        [System.ComponentModel.Category("010.Depth-of-field")]
        [EnabledIf("DepthOfFieldEnabled")]
        public bool ViewRange { get; set; } = false;

        [System.ComponentModel.Category("020.Overlay")]
        public List<GameObject> ToOverlay { get; set; }

        ///
        /// Material that performs the processing
        ///
        protected Material material = null;

        ///
        /// Keep this flag so that we can enable/disable the post effect without 
        /// destroying material data. 
        ///
        public bool PostProcessEnabled { get { return material != null && this.DepthOfFieldEnabled && EnableMenuDoF; } }

        ///
        /// Returns 1 since this is a single-pass effect.
        ///
        public int PostProcessPassCount { get { return 1; } }

        string IPostProcess.RenderLayer { get { return "100"; } }

        ///
        /// Default constructor loads post-processing material.
        ///
        public MenuDoFPostProcess()
        {
            DepthOfFieldEnabled = false;
            Automatic = true;
            AutomaticAdditionalWidth = 0.5f;
            DepthOfFieldIntensity = 7.0f;
            DepthOfFieldDistance = 20.0f;
            DepthOfFieldWidth = 1.0f;
            ViewRange = false;

            // The flag is read only here for loading. An instance built while it was false never
            // gets a material, so PostProcessEnabled stays false even if the flag is set later.
            if(EnableMenuDoF)
            {
                // Same file as the resize material in updateDof, which passes "Resize" as the
                // second argument instead of an empty string.
                material = Ixtarex.Engine.Material.FromFile("PostProcess/MenuDoF.bdae", "");
                // Re-applies the overlay layering each time any object is added to the world.
                // CleanUp removes this handler.
                this.World.AnyObjectAdded += this.OnItemAdded;
            }
        }
        
        ///
        /// Apply the post-process by blitting a downscaled copy of the source, then blitting the source
        /// into the destination with the depth of field material.
        ///
        public void PostProcess(Ixtarex.Engine.RenderTarget source, Ixtarex.Engine.RenderTarget target, RenderInfo renderInfo, int pass)
        {
            // Must run first: it creates resizeRT and resizeMaterial, which the next lines use.
            updateDof(renderInfo, source);

            // Downscales the full-resolution color into the quarter-size buffer with the resize
            // material, which received dofIntensity in updateDof.
            this.resizeRT.BlitTexture(source.ColorTexture, this.resizeMaterial, BlitTextureOptions.Default);
            // Without a camera, camNearFar keeps whatever value the material last held.
            if (renderInfo.Camera != null)
                material.GetParameter("camNearFar").SetValue(new Vector2(renderInfo.Camera.Near, renderInfo.Camera.Far));
            material.GetParameter("depthTexture").SetValue(source.DepthTexture);
            material.GetParameter("dofTexture").SetValue(this.resizeRT.ColorTexture);
            material.GetParameter("viewRange").SetValue(this.ViewRange ? 1f : 0f);
            // Final pass reads full-resolution color, depth and the downscaled copy, and writes
            // into target.
            target.BlitTexture(source.ColorTexture, material, BlitTextureOptions.DepthOfField);
        }
        /// <summary>
        /// Static, so it is shared by every instance. It gates both material loading in the
        /// constructor and PostProcessEnabled.
        /// </summary>
        public static bool EnableMenuDoF = true;
        /// <summary>
        /// Ignores the event argument and re-layers every ToOverlay object on each addition, so
        /// components that became active since the last pass are also moved to layer 8000.
        /// </summary>
        public void OnItemAdded(GameObjectListItemArgs e)
        {
            if(ToOverlay != null)
            {
                foreach (var obj in ToOverlay)
                {
                    // Null entries in the list are skipped.
                    if( obj != null )
                    {
                        foreach (var meshComponent in obj.AllActiveComponents.OfType<MeshComponent>().ToList())
                        {
                            // render with higher priority to overlay the content
                            meshComponent.UserData.ClearLayers();
                            meshComponent.UserData.AddLayer(8000);
                        }
                        foreach (var particleSystemComponent in obj.AllActiveComponents.OfType<ParticleSystemComponent>().ToList())
                        {
                            // render with higher priority to overlay the content
                            particleSystemComponent.UserData.ClearLayers();
                            particleSystemComponent.UserData.AddLayer(8000);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Each resource is nulled after disposal, so running this from both OnDestroy and Dispose
        /// disposes nothing twice.
        /// </summary>
        void CleanUp()
        {
            if(material != null)
            {
                material.Dispose();
                material = null;
            }
            if( resizeRT != null)
            {
                resizeRT.Dispose();
                resizeRT = null;
            }
            if( resizeMaterial != null)
            {
                resizeMaterial.Dispose();
                resizeMaterial = null;
            }
            // Counterpart of the subscription made in the constructor.
            this.World.AnyObjectAdded -= this.OnItemAdded;
        }
        protected override void OnDestroy()
        {
            CleanUp();
        }

        public void Dispose()
        {
            CleanUp();
        }

        /// <summary>
        /// Looked up in OnPostStart. While it is null, automatic mode finds no focus objects and
        /// sets intensity to 0.
        /// </summary>
        MainCharacterManagerComponent mainCharacterManager;
        void updateDof(RenderInfo renderInfo, RenderTarget source)
        {
            var viewId = renderInfo.ViewId;
            int lastSourceWidth = 0;
            int lastSourceHeight = 0;
            // TryGetValue leaves 0 on a miss, so an unseen view always triggers buffer creation.
            this.previousSourceWidth.TryGetValue(viewId, out lastSourceWidth);
            this.previousSourceHeight.TryGetValue(viewId, out lastSourceHeight);
            if(source.Width != lastSourceWidth || source.Height != lastSourceHeight)
            {
                this.previousSourceWidth[viewId] = source.Width;
                this.previousSourceHeight[viewId] = source.Height;
                if( this.resizeRT != null )
                {
                    this.resizeRT.Dispose();
                    this.resizeRT = null;
                }
                // The size check uses the source dimensions, but allocation uses renderInfo's,
                // with integer division: 1920x1080 gives 480x270.
                this.resizeRT = new RenderTarget(renderInfo.Width / 4, renderInfo.Height / 4, PixelFormat.RGBA, DepthFormat.R32F);
            }
            // Loaded lazily on the first frame rather than in the constructor.
            if( this.resizeMaterial == null )
            {
                this.resizeMaterial = Ixtarex.Engine.Material.FromFile("PostProcess/MenuDoF.bdae", "Resize");
            }

            // With DepthOfFieldEnabled off, intensity is 0 and the shaders get no blur strength.
            float intensity = this.DepthOfFieldEnabled? this.DepthOfFieldIntensity / 10.0f : 0f;
            float width = this.DepthOfFieldWidth;
            float distance = this.DepthOfFieldDistance;

            // Without a camera, automatic mode is skipped and the manual distance and width are
            // used.
            if(this.Automatic && renderInfo.Camera != null)
            {
                // Any null link in this chain gives null focusObjects, which falls through to
                // intensity 0.
                var focusObjects = this.mainCharacterManager?.CharacterFollowed?.Faction?.CharactersInTheFaction?.Select(x => x.GameObject).ToList();
                if(focusObjects != null)
                {
                    Vector3 targetForCamera = new Vector3();
                    foreach (var f in focusObjects)
	                    targetForCamera += f.WorldPosition;
                    // Average of the focus positions. For example, characters at (0,0,0) and
                    // (4,0,0) give (2,0,0).
                    targetForCamera /= focusObjects.Count;

                    // When that centre is outside the camera frustum, the blur is turned off for
                    // this frame.
                    if(!renderInfo.Camera.IsInFrustum(targetForCamera))
                    {
                        intensity = 0f;
                    }
                    else
                    {
                        // Focus distance is the camera-to-centre distance.
                        distance = (renderInfo.Camera.GameObject.WorldPosition - targetForCamera).Length;
                        width = 0f;
                        // Width becomes the largest distance from the centre to any focus object:
                        // 2 in the example above, before the extra width is added.
                        foreach(var f in focusObjects)
                        {
                            float w = (targetForCamera - f.WorldPosition).Length;
                            if(w > width) width = w;
                        }
                    }
                }
                else
                {
                    intensity = 0f;
                }

                // Added in every automatic case, including those where intensity was zeroed.
                width += this.AutomaticAdditionalWidth;
            }

            // The resize pass receives only intensity; distance and width go to the main material
            // alone.
            this.resizeMaterial.GetParameter("dofIntensity").SetValue(intensity);
            material.GetParameter("dofIntensity").SetValue(intensity);
            material.GetParameter("dofDistance").SetValue(distance);
            material.GetParameter("dofWidth").SetValue(width);
        }

        public override void OnPostStart()
        {
            base.OnPostStart();
            // Takes the first active MainCharacterManagerComponent in the world, or null if the
            // enumeration is null or empty.
            mainCharacterManager = this.World.EnumerateActiveComponents<MainCharacterManagerComponent>()?.FirstOrDefault();
            // Same layering as OnItemAdded, applied once at start for objects already present.
            if(ToOverlay != null)
            {
                foreach (var obj in ToOverlay)
                {
                    if( obj != null )
                    {
                        foreach (var meshComponent in obj.AllActiveComponents.OfType<MeshComponent>().ToList())
                        {
                            // render with higher priority to overlay the content
                            meshComponent.UserData.ClearLayers();
                            meshComponent.UserData.AddLayer(8000);
                        }
                        foreach (var particleSystemComponent in obj.AllActiveComponents.OfType<ParticleSystemComponent>().ToList())
                        {
                            // render with higher priority to overlay the content
                            particleSystemComponent.UserData.ClearLayers();
                            particleSystemComponent.UserData.AddLayer(8000);
                        }
                    }
                }
            }
        }
    }
}
