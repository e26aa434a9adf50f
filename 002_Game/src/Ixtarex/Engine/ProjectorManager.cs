/*
 * Renders one world layer into an offscreen target the size of the screen. It publishes that
 * texture as global material parameters, along with the camera's view-projection and heights taken
 * relative to the camera's follow target, so shaders can project it onto the scene. OnStart turns
 * it on only when the VERY_HIGH_END shader define exists, picks the technique and hooks the
 * world's layer begin and end events. World_OnBeginRenderLayer sends drawing into the target for
 * ProjectionLayer, and World_OnEndRenderLayer restores the previous target, with wasPushed pairing
 * the two. The IFastAccess members and qoq map field and property names to numeric tokens for
 * reads and writes by token.
 */
using Ixtarex.Aspects;
using System;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
    [Component("Graphics/Projector",false)]
    internal class ProjectorManager: Component, IFastAccess
    {
        /// <summary>
        /// m_projectedHeight and m_projectorPlane are offsets added to the follow target's world Y
        /// on each render, while m_projectedDistance is published unchanged when its property is
        /// set.
        /// </summary>
        private float m_projectedHeight;
        private float m_projectedDistance;
        private float m_projectorPlane;
        /// <summary>
        /// Offscreen target that matches the screen size; it is null until UdpateTarget sees a
        /// nonzero screen size, and again after OnDestroy.
        /// </summary>
        private RenderTarget target;
        /// <summary>
        /// True only between a push in World_OnBeginRenderLayer and the matching pop, so a layer
        /// end never pops a target this component did not push.
        /// </summary>
        private bool wasPushed;

        /// <summary>
        /// Layer index whose drawing is sent into target, compared against the layer passed to the
        /// world's begin and end callbacks.
        /// </summary>
        public static int ProjectionLayer = -100;

        /// <summary>
        /// Static, so every instance shares it; OnStart overwrites it and OnDestroy reads it to
        /// decide whether to unsubscribe.
        /// </summary>
        public static bool EnableProjector = false;

        [System.ComponentModel.Category("003.Fade")]
        public float ProjectedHeight
        {
            get { return m_projectedHeight; }
            set { m_projectedHeight = value; }
        }


        [System.ComponentModel.Category("003.Fade")]
        public float ProjectedDistance
        {
            get { return m_projectedDistance; }
            set
            {
                m_projectedDistance = value;
                // The write goes straight to the shared global parameter, so all materials see the
                // new distance at once; setting the field through fast-access token 2 skips this.
                Material.AddGlobalParameter("ProjectorDistance", typeof(float)).SetValue(m_projectedDistance);
            }
        }
        [System.ComponentModel.Category("003.Fade")]
        public float ProjectorPlane
        {
            get { return m_projectorPlane; }
            set { m_projectorPlane = value; }
        }


        [System.ComponentModel.Category("004.Camera")]
        public Game.TopDownCameraComponent topDown { get; set; }

        public override void OnBefore3DRender(RenderInfo renderInfo)
        {
            
            // Projection defaults to off on each call and becomes 1 only when
            // World_OnBeginRenderLayer has pushed the target.
            Material.AddGlobalParameter("ProjectorIntensity", typeof(float)).SetValue(0f);

            // Without a target or a live follow target, the matrix and heights are not updated and
            // intensity stays zero.
            if(target!=null && topDown.FollowTarget != null && !topDown.FollowTarget.IsDisposed())
            {
                if(renderInfo.Camera!=null)
                {
                    Material.AddGlobalParameter("ProjectorMatrice", typeof(Matrix4)).SetValue(renderInfo.Camera.ViewProjection);
                    // Heights are relative to the followed object: ProjectedHeight 5 with the
                    // object at Y 2 publishes 7.
                    Material.AddGlobalParameter("ProjectorHeight", typeof(float)).SetValue(m_projectedHeight + topDown.FollowTarget.WorldPosition.Y);
                    Material.AddGlobalParameter("ProjectorPlane", typeof(float)).SetValue(m_projectorPlane + topDown.FollowTarget.WorldPosition.Y);
                }

            }
        }

        public void World_OnBeginRenderLayer(int layer)
        {
            if (layer == ProjectionLayer)
            {
                // Resizes the target first, so a change in screen size is picked up before
                // anything is drawn into it.
                UdpateTarget();

                if(target!=null && topDown.FollowTarget != null)
                {
                    GameApplication.Instance.PushRenderTarget(target.Handle);
                    // Clears the newly pushed target so the previous projection does not remain in
                    // it.
                    GameApplication.Instance.ClearBuffers();
                    wasPushed = true;
                    Material.AddGlobalParameter("ProjectorIntensity", typeof(float)).SetValue(1f);
                }
            }
        }

        public void World_OnEndRenderLayer(int layer)
        {
            if (layer == ProjectionLayer)
            {
                if (wasPushed)
                {
                    GameApplication.Instance.PopRenderTarget();
                    wasPushed = false;
                }
            }
        }


        /// <summary>
        /// Keeps target in step with the screen render target. It returns early when the sizes
        /// match; otherwise it disposes the old target and builds a new one, so a 1024x768 target
        /// is replaced when the screen becomes 1280x720.
        /// </summary>
        void UdpateTarget()
        {
            var queue = Ixtarex.Engine.RenderTarget.ScreenRenderTarget;

            int oldWidth = queue.Width;
            int oldHeight = queue.Height;

            if (target != null && target.Width == oldWidth && target.Height == oldHeight)
            {
                return;
            }
            if (target != null)
            {
                target.Dispose();
                target = null;
            }

            // With a 0x0 screen no target is made, and target stays null so the layer callbacks
            // skip the push.
            if (oldWidth != 0 || oldHeight != 0)
            {
                target = new RenderTarget(oldWidth, oldHeight, PixelFormat.RGB565, DepthFormat.Depth32, RenderTargetOptions.None);
                target.ColorTexture.Name = "Projection";
                // Rebinds the sampler because the old texture was disposed, and resets intensity
                // to zero until the next push.
                Material.AddGlobalParameter("ProjectorSampler", typeof(Texture2D)).SetValue(target.ColorTexture);
                Material.AddGlobalParameter("ProjectorIntensity", typeof(float)).SetValue(0f);
            }
        }

        public override void OnStart()
        {
            // The projector runs only when this shader define is found; otherwise the component
            // disables itself.
            EnableProjector = ColladaFactory.FindShaderDefine("VERY_HIGH_END");

            if (EnableProjector)
            {
                // The technique name depends on whether shadow mapping is also on.
                if (ShadowMapComponent.EnableShadowMap)
                {
                    base.World.TechniqueMap.Current = "ShadowedProjector";
                }
                else
                {
                    base.World.TechniqueMap.Current = "Projector";
                }

                UdpateTarget();

                World.OnBeginRenderLayer += new World.RenderLayerHandlerCallback(World_OnBeginRenderLayer);
                World.OnEndRenderLayer += new World.RenderLayerHandlerCallback(World_OnEndRenderLayer);
            }
            else
            {
                Enabled = false;
            }
        }
        
        protected override void OnDestroy()
        {
            // Mirrors OnStart, which adds the handlers only when EnableProjector is true.
            if (EnableProjector)
            {
                World.OnBeginRenderLayer -= new World.RenderLayerHandlerCallback(World_OnBeginRenderLayer);
                World.OnEndRenderLayer -= new World.RenderLayerHandlerCallback(World_OnEndRenderLayer);

                if (target != null)
                {
                    // A transparent black texture replaces the sampler so shaders do not sample
                    // the disposed target.
                    Texture2D black = Texture2D.FromSolidColor(new Color(0, 0, 0, 0), PixelFormat.RGBA8888);
                    Material.AddGlobalParameter("ProjectorSampler", typeof(Texture2D)).SetValue(black);
                    target.Dispose();
                    target = null;
                }

            }
        }

        void IFastAccess.SetFastValue(int token, int level, Object value)
        {
            // A nonzero level passes the request to the base class with the level lowered by one;
            // level 0 addresses this class's own members.
            if (level != 0) { base.SetFastValue(token, level - 1, value); return; }
            {
                var fieldToken = token;
                if (fieldToken == 1) 
                {
                    m_projectedHeight = (float)value;
                    return;
                }
                if (fieldToken == 2) 
                {
                    m_projectedDistance = (float)value;
                    return;
                }
                if (fieldToken == 3) 
                {
                    m_projectorPlane = (float)value;
                    return;
                }
                if (fieldToken == 4) 
                {
                    target = (RenderTarget)value;
                    return;
                }
                if (fieldToken == 5) 
                {
                    wasPushed = (bool)value;
                    return;
                }
                // Tokens 6 to 8 go through the properties, so token 7 also updates the global
                // ProjectorDistance, unlike token 2.
                if (fieldToken == 6) 
                {
                    this.ProjectedHeight = (float)value;
                    return;
                }
                if (fieldToken == 7) 
                {
                    this.ProjectedDistance = (float)value;
                    return;
                }
                if (fieldToken == 8) 
                {
                    this.ProjectorPlane = (float)value;
                    return;
                }
                if (fieldToken == 9) 
                {
                    this.topDown = (Game.TopDownCameraComponent)value;
                    return;
                }
            }
            // Any token outside 1 to 9 at level 0 throws.
            throw new FastAccessException(token);
        }
        
        Object IFastAccess.GetFastValue(int token, int level)
        {
            if (level != 0) return base.GetFastValue(token, level - 1);
            {
                var fieldToken = token;
                if (fieldToken == 1) return m_projectedHeight;
                if (fieldToken == 2) return m_projectedDistance;
                if (fieldToken == 3) return m_projectorPlane;
                if (fieldToken == 4) return target;
                if (fieldToken == 5) return wasPushed;
                if (fieldToken == 6) return this.ProjectedHeight;
                if (fieldToken == 7) return this.ProjectedDistance;
                if (fieldToken == 8) return this.ProjectorPlane;
                if (fieldToken == 9) return this.topDown;
            }
            throw new FastAccessException(token);
        }
        
        /// <summary>
        /// Name-to-token table, built on first use and shared by all instances.
        /// </summary>
        static Dictionary<FastTokenKey,int> __FastAccessMap;
        /// <summary>
        /// Synchronized, so only one thread at a time can run the first-use build and the lookup.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        protected static int qoq(FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
                __FastAccessMap = new Dictionary<FastTokenKey,int>(9) { { new FastTokenKey("[Game.dll]Ixtarex.Engine.ProjectorManager", "m_projectedHeight"), 1  } , { new FastTokenKey("[Game.dll]Ixtarex.Engine.ProjectorManager", "m_projectedDistance"), 2  } , { new FastTokenKey("[Game.dll]Ixtarex.Engine.ProjectorManager", "m_projectorPlane"), 3  } , { new FastTokenKey("[Game.dll]Ixtarex.Engine.ProjectorManager", "target"), 4  } , { new FastTokenKey("[Game.dll]Ixtarex.Engine.ProjectorManager", "wasPushed"), 5  } , { new FastTokenKey("[Game.dll]Ixtarex.Engine.ProjectorManager", "ProjectedHeight"), 6  } , { new FastTokenKey("[Game.dll]Ixtarex.Engine.ProjectorManager", "ProjectedDistance"), 7  } , { new FastTokenKey("[Game.dll]Ixtarex.Engine.ProjectorManager", "ProjectorPlane"), 8  } , { new FastTokenKey("[Game.dll]Ixtarex.Engine.ProjectorManager", "topDown"), 9  }  };
            int token;
            // Unknown names are looked up through Component's method one level further up. Known
            // names carry the level in bits 24 and above, so topDown at level 2 gives 9 | (2 <<
            // 24) = 33554441.
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out token))
            {
                token = Component.__ne3d4c169e652bd281002979e(fastTokenKey, level+1);
            }
            else token |= level<<24;
            return token;
        }
    }
}
