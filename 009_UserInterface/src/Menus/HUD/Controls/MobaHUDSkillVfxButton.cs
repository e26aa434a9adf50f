/*
 * Extends the HUD skill VFX button with a lock overlay. While the overlay is visible, skill VFX
 * updates are held back as one pending call, and that call runs when the button is unlocked.
 * SetUnlockCondition builds what the overlay shows, and IsLocked shows or hides it.
 */
using System;

using Game;

using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Util;

using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Managers;


namespace UserInterface.Menus.HUD.Controls
{
    public class MobaHUDSkillVfxButton : HUDSkillVfxButton
    {
        #region Members

	    /// <summary>
	    /// The overlay's Visible flag is itself the lock state; it is created hidden in the
	    /// constructor, so a new button starts unlocked.
	    /// </summary>
	    Sprite mc_locked;

        /// <summary>
        /// Holds only the most recent VFX update requested while locked, because each new request
        /// replaces the previous one.
        /// </summary>
        Action updateWhileLocked;

        #endregion

        #region Properties

	    public bool IsLocked
	    {
		    get { return mc_locked.Visible; }
		    set
		    {
			    // Setting the value it already has does nothing, so only a real change to unlocked
			    // can run the pending update.
			    if (mc_locked.Visible != value)
			    {
				    mc_locked.Visible = value;

				    if (mc_locked.Visible == false)
				    {
					    if (updateWhileLocked != null)
					    {
						    updateWhileLocked();
					    }
					    // Cleared after running, so the held-back update is applied once and a
					    // later lock and unlock will not repeat it.
					    updateWhileLocked = null;
				    }
			    }
		    }
	    }

        public BitmapBase AssetDisabled
        {
            get { return mc_disabled; }
        }

        #endregion

        #region Constructor

        public MobaHUDSkillVfxButton(HUD hud, string vfxPath) : base(hud, vfxPath)
        {
            mc_locked = new Sprite
            {
                Name = "mc_locked",
                Visible = false
            };
            mc_content.AddChild(mc_locked);
        }

        #endregion

        #region Public methods

        public void SetUnlockCondition(int level)
        {
            // Clearing the old children first keeps repeated calls from stacking overlays. This
            // does not change visibility, so IsLocked must be set separately.
            mc_locked.RemoveAllChildren();

            var background = Utilities.Draw.DrawCircleWithOutline(87.5f, 0xDD13181F, 0xDD13181F, 1f, true);
            background.X = 2;
            background.Y = 3;
            background.Name = "mc_background";
            mc_locked.AddChild(background);

            var icon = new AssetBase(Assets.commonIcons.icon_lock_small) { Name = "mc_lock" };
            icon.X = -0.5f * icon.Width;
            icon.Y = -0.5f * icon.Height - 18;
            mc_locked.AddChild(icon);
            
            var text = new TextBase { Name = "tf_level", FontSize = 40, FontName = "BebasNeue", Width = 200f, X = -100f, Y = 55f, Alpha = 0.6f };
	        text.Text = LocalizationManager.FromStringID("menu.common_level_abbr_caps") + " " + level;
            mc_locked.AddChild(text);

            // Any update held back under a previous unlock condition is dropped.
            updateWhileLocked = null;
        }

		override public void UpdateSkillVFX(MeterComponent meterComponent, int numberOfFillsToDisplayHUDVFX)
        {
            // VFX are cleared in both branches, so a locked button shows none until it is
            // unlocked.
            ClearSkillVFX();

            if (!IsLocked)
            {
                base.UpdateSkillVFX(meterComponent, numberOfFillsToDisplayHUDVFX);
            }
            else
            {
                // Captures the current arguments; the IsLocked setter runs this base call later.
                updateWhileLocked = delegate { base.UpdateSkillVFX(meterComponent, numberOfFillsToDisplayHUDVFX); };
            }
        }

        #endregion
    }
}
