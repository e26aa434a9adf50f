/*
 * Demo menu that plays a character intro on a loop and holds a VFXPool child for a chosen effect
 * path. Init adds a hidden HUDCharacterIntro and starts a delay tween on the menu; when it
 * completes, the intro is named, animated and shown, and the intro's OnComplete calls
 * StartCharacterIntro again, so the cycle repeats. While the menu is pushed, a stage tap replays
 * the intro at once. Assigning VFXPath swaps in a new pool, and the IFastAccess members read and
 * write fields and properties by integer token.
 */
#region Using Directives

using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.VFX;
using UserInterface.Components;
using Ixtarex.Engine.UI.Animation;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using UserInterface.Menus.HUD.Controls;
using UserInterface.Utilities;

#endregion

namespace UserInterface.Menus.Debug
{
    public class VFXDemoMenu : MenuBase, IFastAccess
    {
        /// <summary>
        /// Every assignment, including the same path again, replaces the pool through
        /// RebuildVFXPool.
        /// </summary>
        public string VFXPath
        {
            get { return _vfxPath; }
            set
            {
                _vfxPath = value;

                RebuildVFXPool();
            }
        }

        public float VFXUniformScale { get; set; }

        #region Constructors

        public VFXDemoMenu()
        {
            Name = "menu_vfxDemo";

            // Attached once for the menu's lifetime; they keep the stage tap subscription limited
            // to the time between Push and Pop.
            Push += VFXDemo_Push;
            Pop += VFXDemo_Pop;
        }
        #endregion

        #region DisplayObject methods

        protected override void Init()
        {
            base.Init();

            // Hidden until the first delay completes, since completeTrigger is what sets Visible.
            mc_characterIntro = new HUDCharacterIntro();
            mc_characterIntro.Name = "mc_characterIntro";
            mc_characterIntro.Visible = false;
            // Completion restarts the delay, so the intro replays until the shared cancellation
            // token stops it.
            mc_characterIntro.OnComplete = StartCharacterIntro;

            AddChild(mc_characterIntro);

            StartCharacterIntro();

            // Goes through the property rather than _vfxPath so that the first pool is actually
            // built.
            VFXPath = "3d/VFX/menus/gacha/vfx_menus_gacha_result_star_normal.bdae";
            VFXUniformScale = 100;
        }

        #endregion

        #region Helper methods

        private void StartCharacterIntro()
        {
            // Sets the name and starts the animation before making the intro visible.
            TweenDelegate completeTrigger = (t, p) =>
            {
                mc_characterIntro.CharacterName = "Elder Drake";

                mc_characterIntro.Animate(tweenCancellationToken);
                mc_characterIntro.Visible = true;
            };

            // Only a completion callback and the cancellation token are passed, so this tween on
            // the menu serves as a delay of 500 before completeTrigger runs.
            TweenLite.To(this, 500, new TweenLiteArgs(complete: completeTrigger, tweenCancellationToken: tweenCancellationToken));
        }

        #endregion

        #region Event handlers

        private void VFXDemo_Push(object sender, MenuEventArgs e)
        {
            // Removed again in VFXDemo_Pop, so a tap on the stage reaches this menu only while it
            // is pushed.
            Stage.TouchTap += Stage_TouchTap;
        }

        private void VFXDemo_Pop(object sender, EventArgs e)
        {
            Stage.TouchTap -= Stage_TouchTap;
        }

        private void Stage_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            // Replays immediately, skipping the delay used by StartCharacterIntro.
            mc_characterIntro.Animate(tweenCancellationToken);
        }

        private void TweenCompleteHandler(object sender)
        {
            var tween = sender as Tween;
            // Detaches itself first so it does not run again for this tween, then returns the
            // tween's target to the current pool.
            tween.Complete -= TweenCompleteHandler;

            vfxPool.ReleaseInstance(tween.Target as VFX);
        }
        #endregion

        #region Inner methods

        private void RebuildVFXPool()
        {
            // The first call finds no pool; later calls detach the old one before replacing it.
            if (vfxPool != null)
            {
                RemoveChild(vfxPool);
            }

            // Built for the current _vfxPath, so the setter must store the path before calling
            // this.
            vfxPool = new VFXPool(_vfxPath, 1, false);
            vfxPool.Name = "vfxPool";

            AddChild(vfxPool);
        }

        #endregion

        #region Fields

        private string _vfxPath;
        private int rotation;
        private VFXPool vfxPool;
        private HUDCharacterIntro mc_characterIntro;

        #endregion

        #region IFastAccess implemented

        /// <summary>
        /// At level 0, tokens 1 to 4 write fields directly, while 5 and 6 go through properties;
        /// token 5 therefore rebuilds the pool, but token 1 changes the path without rebuilding.
        /// Any other token throws FastAccessException, and a non-zero level is decremented and sent
        /// to the base class.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level != 0)
            {
                base.SetFastValue(token, level - 1, value);
                return;
            }
            switch (token)
            {
                case 1:
                    this._vfxPath = (string)value;
                    break;
                case 2:
                    this.rotation = (int)value;
                    break;
                case 3:
                    this.vfxPool = (VFXPool)value;
                    break;
                case 4:
                    this.mc_characterIntro = (HUDCharacterIntro)value;
                    break;
                case 5:
                    this.VFXPath = (string)value;
                    break;
                case 6:
                    this.VFXUniformScale = (float)value;
                    break;
                default:
                    throw new FastAccessException(token);
            }
        }

        /// <summary>
        /// Read counterpart of SetFastValue; token 5 returns the same string as token 1.
        /// </summary>
        object IFastAccess.GetFastValue(int token, int level)
        {
            if (level != 0)
            {
                return base.GetFastValue(token, level - 1);
            }
            switch (token)
            {
                case 1:
                    return this._vfxPath;
                case 2:
                    return this.rotation;
                case 3:
                    return this.vfxPool;
                case 4:
                    return this.mc_characterIntro;
                case 5:
                    return this.VFXPath;
                case 6:
                    return this.VFXUniformScale;
                default:
                    throw new FastAccessException(token);
            }
        }

        /// <summary>
        /// Maps type-and-member keys to this class's six tokens; built on the first cvu call.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        /// <summary>
        /// Synchronized guards the lazy map build. A found key returns token | (level &lt;&lt; 24),
        /// e.g. VFXUniformScale at level 1 gives 6 + 16777216 = 16777222. A key not found goes to
        /// MenuBase.dsl with level + 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected static new int cvu(FastTokenKey fastTokenKey, int level)
        {
            if (VFXDemoMenu.__FastAccessMap == null)
            {
                VFXDemoMenu.__FastAccessMap = new Dictionary<FastTokenKey, int>
                {
                { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.VFXDemoMenu", "_vfxPath"), 1 },
                { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.VFXDemoMenu", "rotation"), 2 },
                { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.VFXDemoMenu", "vfxPool"), 3 },
                { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.VFXDemoMenu", "mc_characterIntro"), 4 },
                { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.VFXDemoMenu", "VFXPath"), 5 },
                { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.VFXDemoMenu", "VFXUniformScale"), 6 }
                };
            }
            int result;
            if (!VFXDemoMenu.__FastAccessMap.TryGetValue(fastTokenKey, out result))
            {
                result = MenuBase.dsl(fastTokenKey, level + 1);
            }
            else
            {
                result |= level << 24;
            }
            return result;
        }

        #endregion
    }
}
