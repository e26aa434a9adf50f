/*
 * Shows one skill slot: a 105x105 icon with a circular cooldown bar over it. Setting SkillIcon
 * starts an asynchronous load that falls back to DefaultSkillIcon if the load fails.
 * CooldownRemainingRatio drives the bar's fill and sets IsInCooldown, which shows the bar and dims
 * the icon to 40% opacity.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.Drawing;
using Ixtarex.Util;

using UserInterface.Controls;
using UserInterface.Utilities;
using UserInterface.Components;

using System;
using System.Threading.Tasks;

namespace UserInterface.Menus.HUD.Controls
{
	public class HUDChampionPortraitSkill : Sprite
	{
		private string _skillIcon;
		public string SkillIcon
		{
			get
			{
                return this._skillIcon;
			}
		    set 
		    {
                if (this._skillIcon == value)
                {
                    return;
                }
                
				this._skillIcon = value;
                // The load is not awaited, so the setter returns before the image arrives.
                MoreAsync.FireAndForgetTask(this.loadSkillIcon());
		    }
		}
		
		public string DefaultSkillIcon { get; set; }
			
		
		private float _cooldownRemainingRatio;
		public float CooldownRemainingRatio
		{
			get
			{
				return this._cooldownRemainingRatio;
			}
			
			set
			{
				this._cooldownRemainingRatio = value;
				
				// The bar shows the elapsed part: 0.25 remaining gives a bar ratio of 0.75, and 0
				// remaining gives a full bar, which matches the starting value of 1.
				this.mc_cooldown.Ratio = 1 - this._cooldownRemainingRatio;
				
				// Any positive remainder counts as cooldown; 0 or less hides the bar and restores
				// full opacity.
				this.IsInCooldown = this._cooldownRemainingRatio > 0;
			}
		}
		
		private bool _isInCooldown;
		public bool IsInCooldown
		{
			get
			{
				return this._isInCooldown;
			}
			set
			{
				this._isInCooldown = value;
				
				this.mc_cooldown.Visible = this._isInCooldown;
				this.mc_skillIcon.Alpha = this._isInCooldown ? 0.4f : 1f;
			}
		}
		
		private CircularBar mc_cooldown;
		private ImageLoaderBase mc_skillIcon;
		
		public HUDChampionPortraitSkill()
		{
			this.mc_skillIcon = new ImageLoaderBase( 105, 105 );
			this.mc_skillIcon.Name = "mc_skillIcon";
			this.AddChild(this.mc_skillIcon);
			
			this.mc_cooldown = new CircularBar("./Menus/assets/png/" + UserInterface.Assets.menuHUD.hud_skill_bar_cooldown, 90f, 100 );
			this.mc_cooldown.Name = "mc_cooldown";
			this.mc_cooldown.Clockwise = true;
			this.mc_cooldown.Ratio = 1;
			// The icon must be created first, because the bar copies its width and height.
			this.mc_cooldown.Width = this.mc_skillIcon.Width;
			this.mc_cooldown.Height = this.mc_skillIcon.Height;
			this.mc_cooldown.Visible = false;
			this.AddChild( this.mc_cooldown );
		}

        private async Task loadSkillIcon()
        {
            ImageLoadingResult result = await this.mc_skillIcon.Load(this._skillIcon);
            if (!result.Success)
            {
                // The result of the fallback load is not checked.
                await this.mc_skillIcon.Load(this.DefaultSkillIcon);
            }
        }
    }
}
