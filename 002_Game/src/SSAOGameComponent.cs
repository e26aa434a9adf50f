/*
 * Applies screen-space ambient occlusion as a post-process pass. Each PostProcess call first
 * checks the source size for the current view and rebuilds a pair of render targets when that size
 * has changed. UpdateMaterial then loads camera matrices and settings into the material and swaps
 * which target of the pair is current. The "Default" technique renders occlusion into the current
 * target, reading the other target's earlier result together with source depth and noise. The
 * "Apply" technique then combines the source colour with that occlusion into the output target.
 */
using System;
using Ixtarex.Engine;
using System.Collections.Generic;
using Ixtarex.Util;

namespace Game
{
    [Ixtarex.Aspects.FastAccess]
    [Component("Graphics/PostProcess/SSAO", false)]
    class SSAOGameComponent : PostProcessComponent
    {
        public float Radius { get; set; }
        public bool ssaoEnabled { get; set; }
        public float ssaoStrength { get; set; }

        Matrix4 MatView;
        Matrix4 MatProjection;
        Matrix4 MatProjectionInverse;
        Matrix4 MatViewProjectionInverse;
        Matrix4 MatViewProjection;
        /// <summary>
        /// Holds the view-projection from the previous UpdateMaterial call, which the shader
        /// receives as vpMatPast.
        /// </summary>
        Matrix4 MatPastViewProjection;
        List<RenderTarget> ssaoTargets;
        int currentTargetID = 0;
        int otherTargetID = 1;
        /// <summary>
        /// Stores the last source size seen for each view id. A view with no entry reads as 0, so
        /// the first call for a view always allocates targets.
        /// </summary>
        Dictionary<IntPtr, int> previousSourceWidth = new Dictionary<IntPtr, int>(Ixtarex.Util.MoreRuntime.IntPtrEqualityComparer);
        Dictionary<IntPtr, int> previousSourceHeight = new Dictionary<IntPtr, int>(Ixtarex.Util.MoreRuntime.IntPtrEqualityComparer);
        Texture noiseTexture;

        public SSAOGameComponent()
            : base("PostProcess/SSAO.bdae", true)
        {
            Name = "SSAO";
            Radius = 3f;
            ssaoTargets = new List<RenderTarget>();
            ssaoEnabled = true;
            ssaoStrength = 1f;
            // The noise texture is loaded once and passed as-is to the occlusion blit, even if
            // loading returned null.
            noiseTexture = Texture.FromFile("3d/VFX/_texture/noise.tga");
            if (noiseTexture != null)
            {
                noiseTexture.Filter = TextureFilter.NearestNeighbourTrilinear;
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            // Releases both occlusion targets after the base class has been disposed.
            disposeRenderTargets();
            if (noiseTexture != null)
            {
                noiseTexture.Dispose();
                noiseTexture = null;
            }
        }

        private void disposeRenderTargets()
        {
            foreach (RenderTarget rt in ssaoTargets)
            {
                if (rt != null)
                {
                    rt.Dispose();
                }
            }
        }

        public override void OnRender(RenderInfo renderInfo)
        {
        }

        public override void PostProcess(RenderTarget source, RenderTarget target, RenderInfo renderInfo, int pass)
        {
            IntPtr srvID = renderInfo.ViewId;
            int srcWidth = 0, srcHeight = 0;
            previousSourceWidth.TryGetValue(srvID, out srcWidth);
            previousSourceHeight.TryGetValue(srvID, out srcHeight);
            // Example: a new view with a 1920x1080 source is compared against 0x0, so the two
            // targets get built.
            if (source.Width != srcWidth || source.Height != srcHeight)
            {
                previousSourceWidth[srvID] = source.Width;
                previousSourceHeight[srvID] = source.Height;
                // The target pair is shared by all views. The old targets are disposed before the
                // list is cleared so they are not leaked.
                disposeRenderTargets();
                ssaoTargets.Clear();
                // we use two ssao targets to decrease the ghosting
                ssaoTargets.Add(new RenderTarget(source.Width, source.Height, PixelFormat.R8G8B8A8, DepthFormat.None, 0));
                ssaoTargets.Add(new RenderTarget(source.Width, source.Height, PixelFormat.R8G8B8A8, DepthFormat.None, 0));
            }
            UpdateMaterial(renderInfo);
            material.CurrentTechnique = "Default";
            // Renders this frame's occlusion into the current target, reading the other target's
            // contents from the previous call.
            ssaoTargets[currentTargetID].BlitTexture(ssaoTargets[otherTargetID].ColorTexture,  source.DepthTexture, noiseTexture, material, 0);
            material.CurrentTechnique = "Apply";
            target.BlitTexture(source.ColorTexture, ssaoTargets[currentTargetID].ColorTexture, material, 0);
        }

        void UpdateMaterial(RenderInfo renderInfo)
        {
            // This copy must happen before MatViewProjection is overwritten. On the first call it
            // holds the default Matrix4.
            MatPastViewProjection = MatViewProjection;
            MatViewProjectionInverse = renderInfo.Camera.ViewProjectionInverse;
            MatViewProjection = renderInfo.Camera.ViewProjection;
            MatProjection = renderInfo.Camera.Projection;
            MatProjectionInverse = renderInfo.Camera.ProjectionInverse;
            MatView = renderInfo.Camera.View;
            // Switch targets
            currentTargetID = (currentTargetID + 1) % 2;
            otherTargetID = (otherTargetID + 1) % 2;
            
            material?.GetParameter("piMat").SetValue(MatProjectionInverse);
            material?.GetParameter("pMat").SetValue(MatProjection);
            material?.GetParameter("vpiMat").SetValue(MatViewProjectionInverse);
            material?.GetParameter("vpMatPast").SetValue(MatPastViewProjection);

            material?.GetParameter("radius").SetValue(Radius);
            // The shader receives this flag as an integer, 1 or 0, rather than a bool.
            material?.GetParameter("ssaoEnabled").SetValue(ssaoEnabled ? 1 : 0);
            material?.GetParameter("ssaoStrength").SetValue(ssaoStrength);
        }
    }
}
