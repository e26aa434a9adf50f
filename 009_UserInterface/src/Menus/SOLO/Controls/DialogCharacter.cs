/*
 * Shows a dialog character as a static image plus a 3D effect instance, both held under one
 * content sprite that is shifted left or right by the VO's alignment. PlayVFX cancels any spawn
 * still loading and starts SpawnCharacterAsync in the background. That method releases earlier
 * instances, fetches a new one from the VFX manager and places it using offsets chosen by
 * alignment. The Char* properties then read and adjust the first spawned instance relative to
 * those same offsets. The token source is shared by PlayVFX and the stage-removal handler, so
 * leaving the stage also cancels a pending load.
 */
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.VFX;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Components;
using UserInterface.Components.Interfaces;
using UserInterface.Config;
using UserInterface.Managers;

namespace UserInterface.Menus.SOLO.Controls
{
    public class DialogCharacter : Sprite, IVFXPlayable
    {
        /// <summary>
        /// Added to the instance position by SpawnCharacterAsync and subtracted again by
        /// CharPositionX/Y, so those properties work in coordinates relative to the alignment
        /// anchor.
        /// </summary>
        private float charOffsetX;
        private float charOffsetY;

        private DialogVO vo;
        /// <summary>
        /// Set a non-null value before calling PlayVFX, because RefreshDisplay here and
        /// SpawnCharacterAsync both read its Align.
        /// </summary>
        public DialogVO VO
        {
            get { return vo; }
            set
            {
                vo = value;
                RefreshDisplay();
            }
        }
        
        #region vfx

        [Category("_3D_CHARACTER_")]
        public float CharPositionX
        {
            // Example: with Right align, posX 100 is mirrored to -100 and stored as X = -100 + 950
            // = 850, so this getter returns 850 - 950 = -100. Returns 0 when nothing is spawned,
            // and the setter is then ignored.
            get { return list_vfxInstances.Count > 0 ? list_vfxInstances.FirstOrDefault().X - charOffsetX : 0; }
            set { if (list_vfxInstances.Count > 0) list_vfxInstances.FirstOrDefault().X = value + charOffsetX; }
        }

        [Category("_3D_CHARACTER_")]
        public float CharPositionY
        {
            get { return list_vfxInstances.Count > 0 ? list_vfxInstances.FirstOrDefault().Y - charOffsetY : 0; }
            set { if (list_vfxInstances.Count > 0) list_vfxInstances.FirstOrDefault().Y = value + charOffsetY; }
        }

        [Category("_3D_CHARACTER_")]
        public float CharRotationY
        {
            // Returns the stored rotation, which for Right align is the negation of the value
            // passed to PlayVFX.
            get { return list_vfxInstances.Count > 0 ? list_vfxInstances.FirstOrDefault().RotationY : 0; }
            set { if (list_vfxInstances.Count > 0) list_vfxInstances.FirstOrDefault().RotationY = value; }
        }

        [Category("_3D_CHARACTER_")]
        public float CharScale
        {
            get { return list_vfxInstances.Count > 0 ? list_vfxInstances.FirstOrDefault().UniformScale : 0; }
            set { if (list_vfxInstances.Count > 0) list_vfxInstances.FirstOrDefault().UniformScale = value; }
        }

        private VFXManager _vfxManager;
        public VFXManager VfxManager
        {
            get { return _vfxManager; }
            set { _vfxManager = value; }
        }

        /// <summary>
        /// Filled by SpawnCharacterAsync and emptied only by ReleaseVFX; the Char* properties act
        /// on its first entry.
        /// </summary>
        private List<VFX> list_vfxInstances = new List<VFX>();
        private WorldDisplay mc_vfxHolder;

        #endregion

        private ImageLoaderBase mc_image;
        private Sprite mc_content;

        public DialogCharacter()
        {
            // init content
            this.mc_content = new Sprite();
            this.mc_content.Name = "mc_content";
            this.mc_content.Y = 615;
            base.AddChild(this.mc_content);

            // create mc_image and set as child
            this.mc_image = new ImageLoaderBase();
            this.mc_image.Name = "mc_image";
            this.mc_content.AddChild(this.mc_image);

            this.mc_vfxHolder = new WorldDisplay();
            this.mc_vfxHolder.Name = "mc_vfxHolder";
            this.mc_content.AddChild(this.mc_vfxHolder);

            // Detaching from the stage cancels a spawn still awaiting its instance, so the
            // cancellation check after the await stops it before anything is added.
            this.RemovedFromStage += RemovedFromStageHandler;
        }

        void RemovedFromStageHandler(object sender, EventArgs e)
        {
            if (this.cancellationTokenSource != null)
            {
                MoreAsync.CancelAndDispose(ref this.cancellationTokenSource);
            }
        }

        /// <summary>
        /// Starts loading the file into mc_image; callers cannot await it because the method is
        /// async void.
        /// </summary>
        public async void LoadImage(string filename)
        {
            ImageLoadingResult result = await this.mc_image.Load(filename);
        }

        private string currentFilename;
        private CancellationTokenSource cancellationTokenSource;
        public void PlayVFX(string filename, float posX, float posY, float scale, float rotationX, float rotationY, VFXManager vfxManager = null)
        {
            // Asking again for the file last spawned does nothing. currentFilename is only
            // recorded once a spawn has loaded and was not cancelled.
            if (filename == this.currentFilename)
            {
                return;
            }

            // A newer request supersedes one still loading: the old token is cancelled before a
            // fresh source is created.
            if (this.cancellationTokenSource != null)
            {
                MoreAsync.CancelAndDispose(ref this.cancellationTokenSource);
            }

            this.cancellationTokenSource = new CancellationTokenSource();
            MoreAsync.FireAndForgetTask(this.SpawnCharacterAsync(this.cancellationTokenSource.Token, filename, posX, posY, scale, rotationX, rotationY, vfxManager));
        }

        private async Task SpawnCharacterAsync(CancellationToken ct, string filename, float posX, float posY, float scale, float rotationX, float rotationY, VFXManager vfxManager)
        {
            // Clears instances from earlier spawns before the new one is fetched.
            this.ReleaseVFX();

            // Left align anchors at (50, 310) and Right at (950, 550); for Right, posX and later
            // rotationY are negated so the figure is mirrored.
            this.charOffsetX = this.vo.Align == DialogAlign.Left ? 50 : 950;
            this.charOffsetY = this.vo.Align == DialogAlign.Left ? 310 : 550;

            posX = this.vo.Align == DialogAlign.Left ? posX : -posX;

            // A manager passed in is kept only if none is set yet, so later calls ignore their
            // argument. With no manager at all nothing spawns and currentFilename stays unchanged.
            if (this._vfxManager == null)
            {
                this._vfxManager = vfxManager;
            }

            if (this._vfxManager != null)
            {
                VFX instance = await this._vfxManager.GetInstanceAsync(ct, filename, VFXManager.ReleaseMode.SKIP_ANIMATIONS);
                // If a newer PlayVFX or stage removal cancelled this spawn during loading, this
                // throws, and the instance is neither placed nor recorded.
                ct.ThrowIfCancellationRequested();
                this.currentFilename = filename;

                instance.Name = "mc_instance";
                instance.UniformScale = scale;
                instance.Loop = true;

                instance.X = posX + this.charOffsetX;
                instance.Y = posY + this.charOffsetY;
                instance.RotationX = rotationX;
                instance.RotationY = this.vo.Align == DialogAlign.Left ? rotationY : -rotationY;

                this.mc_vfxHolder.AddChild(instance);
                this.list_vfxInstances.Add(instance);

                MainMenuRoomComponent.SetupSkinAndVFXForMenuHierarchy(instance.GameObject, this.currentFilename != filename);
            }
        }

        /// <summary>
        /// Acts only while on stage and when a root is found by Global.RootName. Instances are
        /// returned to that root's VfxManager; otherwise the list and holder are left as they are.
        /// </summary>
        public void ReleaseVFX()
        {
            if (this.Stage != null)
            {
                RootManager root = (RootManager)this.Stage.GetChildByName(Global.RootName);
                if (root != null)
                {
                    foreach (VFX vfxInstance in this.list_vfxInstances)
                    {
                        root.VfxManager.ReleaseInstance(vfxInstance);
                    }
                    this.list_vfxInstances.Clear();
                    this.mc_vfxHolder.RemoveAllChildren();
                }
            }
        }

        /// <summary>
        /// Moves the whole content sprite, so the image and the 3D holder shift to the left or
        /// right side together.
        /// </summary>
        private void RefreshDisplay()
        {
            if (this.VO.Align == DialogAlign.Left)
            {
                this.mc_content.X = 360;
            }
            else
            {
                this.mc_content.X = -1095;
            }
        }
    }
}
