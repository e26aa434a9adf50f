/*
 * Shows a visual effect, named by file, inside a world display child of the control. On being
 * added to the stage it takes the effect manager from the root and loads the effect if a file name
 * is set. On removal it releases the effect only when ReleaseMode is Remove. Loading copies scale,
 * loop and release mode onto a new instance from the manager, and releasing returns the instance
 * and tears down the display.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.VFX;
using UserInterface.Utilities;

namespace UserInterface.Components
{
    public class VFXBase : ControlBase
    {
        private VFXManager _manager;
        private string _filename;
        private WorldDisplay mc_worldDisplay;

        public string FileName
        {
            get { return _filename; }
            set { _filename = value; }
        }

        private VFXManager.ReleaseMode _releaseMode = VFXManager.ReleaseMode.Remove;
        public VFXManager.ReleaseMode ReleaseMode
        {
            get { return _releaseMode; }
            set { _releaseMode = value; }
        }

        private bool _loop = true;
        public bool Loop
        {
            get { return _loop; }
            set { _loop = value; }
        }

        /// <summary>
        /// Copied to the instance only in LoadVFX, as is Loop, so later changes need a reload.
        /// </summary>
        private float _uniformScale = 100.0f;
        public float UniformScale
        {
            get { return _uniformScale; }
            set { _uniformScale = value; }
        }

        private VFX vfx;
        public VFX VFX
        {
            get { return vfx; }
        }

        public VFXBase():this("")
        {
        }

        public VFXBase(string filename)
        {
            _filename = filename;
            this.AddedToStage += AddedToStageHandler;
            this.RemovedFromStage += RemovedFromStageHandler;
        }

        private void AddedToStageHandler(object sender, System.EventArgs e)
        {
            // The manager is looked up once and kept across later stage additions.
            if (_manager == null)
            {
                _manager = DisplayObjectUtilities.GetRoot(this).VfxManager;
            }
            if (!String.IsNullOrEmpty(_filename))
            {
                LoadVFX();
            }
        }

        private void RemovedFromStageHandler(object sender, System.EventArgs e)
        {
            if (ReleaseMode == VFXManager.ReleaseMode.Remove)
            {
                ReleaseVFX();
            }
        }

        public void LoadVFX() {
            // ReleaseVFX also disposes and drops the world display, so a reload always builds a
            // new one below.
            if (vfx != null)
            {
                ReleaseVFX();
            }
            if (mc_worldDisplay == null)
            {
                mc_worldDisplay = new WorldDisplay();
                mc_worldDisplay.Name = "mc_worldDisplay";
                mc_worldDisplay.CameraScale = 0.01f;
                this.AddChild(mc_worldDisplay);
                // The name keeps the last slash: fx/spark gives VfxUI_/spark, and a name with no
                // slash, where LastIndexOf is -1, is used whole.
                mc_worldDisplay.RootObject.Name = "VfxUI_" + _filename.Substring(Math.Max(0, _filename.LastIndexOf("/")));
            }
            // Needs _manager, which is only set when the control is added to the stage.
            vfx = _manager.GetInstance(_filename, _releaseMode);
            vfx.Name = "vfx";
            vfx.UniformScale = _uniformScale;
            vfx.Loop = Loop;
            mc_worldDisplay.AddChild(vfx);
        }

        public void ReleaseVFX()
        {
            // Each step is guarded, so a second call does nothing.
            if (mc_worldDisplay != null)
            {
                if (vfx != null)
                {
                    if (_manager != null)
                    {
                        _manager.ReleaseInstance(vfx);
                    }
                    mc_worldDisplay.RemoveChild(vfx);
                    vfx = null;
                }
                mc_worldDisplay.Dispose();
                this.RemoveChild(mc_worldDisplay);
                mc_worldDisplay = null;
            }
        }
    }
}
