/*
 * Displays one hero strength from a gacha result as a row with a frame, a quality-tinted icon, a
 * localized label, a help button and, for Epic and Legendary quality, a looping visual effect. The
 * constructor builds every visual under one holder sprite and leaves it hidden off to the left.
 * Callers set Strength (and optionally StrengthData), call RefreshDisplay to fill the visuals,
 * then call Animate or AnimateVertical to bring the row in. Effect instances come from the root's
 * VfxManager and go back to it through ClearVfxs, both on each refresh and when the row leaves the
 * stage. IsSelected toggles input and the selection frame together.
 */
using System;
using Game;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.VFX;
using Ixtarex.Engine.UI.Flash.Media;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Utilities;
using UserInterface.Assets;

namespace UserInterface.Menus.Gacha.Controls
{
	public class GachaResultStrenghtItem : Sprite
	{
		public StrengthData StrengthData     { get; set; }
	
		public HeroStrength Strength
		{
			get; set;
		}
	
		/// <summary>
		/// Derived from MouseEnabled, so anything else that changes MouseEnabled also changes the
		/// reported selection.
		/// </summary>
		public bool IsSelected
		{
			get { return !MouseEnabled; }
			set
			{ 
				// The hint button is disabled along with the row, so a selected row takes no
				// clicks at all.
				MouseEnabled     = btn_hint.MouseEnabled = !value;
				mc_selected.Visible = value;
			}
		}
		
		// Components
		private VFXManager      VfxManager;
		/// <summary>
		/// All visuals are parented here so the entry tweens move and fade one container instead of
		/// each child.
		/// </summary>
		private Sprite          mc_holder;
		private BitmapBase      mc_icon;
		private TextBase        tf_label;
		private SimpleButton    btn_hint;
		private WorldDisplay    mc_vfxHolder;
		private BitmapBase      mc_background;
		private NineSliceBase   mc_selected;
		
		
		public GachaResultStrenghtItem()
		{ 
			mc_holder                   = new Sprite();
			mc_holder.Name              = "mc_holder";
			AddChild(mc_holder);
			
			mc_background               = new BitmapBase();
			mc_background.Name          = "mc_background";
			mc_holder.AddChild(mc_background);
			
			mc_vfxHolder                = new WorldDisplay();
			mc_vfxHolder.Name           = "mc_vfxHolder";
			mc_vfxHolder.X              = 284;
			mc_vfxHolder.Y              = 50;
			mc_holder.AddChild(mc_vfxHolder);
			
			// Inserted at index 0 so the frame draws behind the background; the -34 offsets place
			// it around the row.
			mc_selected                 = new NineSliceBase(menuHeroInventory.rating_frame_selected, 635, 169, 2);
			mc_selected.Name            = "mc_selected";
			mc_selected.X               = -34;
			mc_selected.Y               = -34;
			mc_selected.Visible         = false;
			mc_holder.AddChildAt (mc_selected, 0);
			
			btn_hint                    = new SimpleButton(commonButton.button_help);
			btn_hint.Name               = "btn_hint";
			btn_hint.X                  = 516;
			btn_hint.Y                  = 50;
			btn_hint.SetDisabledStateMethod = null;
			mc_holder.AddChild(btn_hint);
			
			tf_label                    = new TextBase();
			tf_label.Name               = "tf_label";
			tf_label.X                  = 134;
			tf_label.Y                  = 10;
                       
			tf_label.Width              = 340;
			tf_label.Height             = 80;
			tf_label.FontName           = "BebasNeue";
			tf_label.FontSize           = 50;
			tf_label.Align              = TextFormatAlign.Left;
			tf_label.Multiline          = true;
			mc_holder.AddChild(tf_label);
			
			mc_icon                     = new BitmapBase();
			mc_icon.Name                = "mc_icon";
			mc_icon.X                   = 54;
			mc_icon.Y                   = 50;
			mc_holder.AddChild(mc_icon);
			
			// The row starts invisible and shifted left, the start point Animate slides from.
			ResetAnimState();

			// Lets effect instances go back to the manager when the row is taken off stage.
			this.RemovedFromStage += RemovedFromStageHandler;
		}

		private void RemovedFromStageHandler(object sender, EventArgs e)
		{
			ClearVfxs();
		}
		
		private void ResetAnimState ()
		{
			mc_holder.Alpha = 0f;
			// Uses the row's width at the moment of the call, so the off-screen distance depends
			// on content already loaded.
			mc_holder.X     = -this.Width;
		}
		
		public void Animate (int delay)
		{
			// Slides from the ResetAnimState position to X 0 while fading in; if the holder is
			// already at X 0 and full alpha, only the delay elapses visibly.
			TweenLite.To ( mc_holder, 465, new TweenLiteArgs { 
															Alpha     = 1f, 
															Ease      = Ixtarex.Engine.UI.Animation.Easing.Exponential.EaseIn,
															Delay     = delay,
															X         = 0f,
			});
		}
		
		/// <summary>
		/// Sets its own start state, 40 below and transparent with X at 0, so it does not depend on
		/// ResetAnimState.
		/// </summary>
		public void AnimateVertical (int delay)
		{
			mc_holder.Alpha = 0f;
			mc_holder.X     = 0f;
			mc_holder.Y     = 40f;
			
			TweenLite.To ( mc_holder, 465, new TweenLiteArgs { 
															Alpha     = 1f, 
															Y         = 0f,
															Delay     = delay,
			});
		}

		
		
		/// <summary>
		/// Strength must be set, since it is read without a null check; without root, no effect is
		/// shown. Passing resetAnimation false shows the row at its final position at once.
		/// </summary>
		public void RefreshDisplay (RootManager root = null, bool resetAnimation = true)
		{
			if (resetAnimation)
			{
				ResetAnimState();
			}
			else
			{
				mc_holder.Alpha = 1f;
				mc_holder.X     = 0f;
			}
			
			mc_background.Img = Strength.FrameImagePath;

			mc_icon.Img       = Strength.IconImagePath;
			// The tint colour is looked up by the strength's quality.
			Colorize.Tint(mc_icon, HeroStrength.QualityColors[Strength.Quality]);
			mc_icon.Center(0.5f);
			
			// Label text
			if (StrengthData?.UseAdjective == true && Strength.Quality >= StrengthData.MinShownQualityType)
			{
				// The adjective form needs StrengthData with UseAdjective true and a quality at or
				// above MinShownQualityType; a null StrengthData falls through to the tag-only
				// label.
				tf_label.Text = LocalizationManager.ParseStringID("championinfo.strength_syntax", Strength.QualityStrId, Strength.TagStrId);
			}
			else
			{
				tf_label.Text = LocalizationManager.FromStringID(Strength.TagStrId);
			}
			
			// VFX
			ClearVfxs();
			
			var vfx                = GetVfxByQuality();
			// Replaced only after ClearVfxs has released old instances through the previous
			// manager; it is kept so the stage-removal handler releases through the same one.
			VfxManager             = root?.VfxManager;
			
			if (VfxManager != null && string.IsNullOrEmpty(vfx) == false)
			{
				// Each instance loops at scale 92, with position and rotation set explicitly to
				// the holder origin.
				var vfxInstance        = root.VfxManager.GetInstance(vfx);
				vfxInstance.Name       = "mc_instance";
				vfxInstance.UniformScale = 92;
				vfxInstance.Loop       = true;
				vfxInstance.X          = 0;
				vfxInstance.Y          = 0;
				vfxInstance.RotationX  = 0;
				vfxInstance.RotationY  = 0;
				mc_vfxHolder.AddChild(vfxInstance);
			}
		}

		/// <summary>
		/// Only Epic and Legendary map to an effect path; any other quality returns null, which
		/// skips the effect in RefreshDisplay.
		/// </summary>
		private string GetVfxByQuality()
		{
			if (Strength.Quality == QualityType.Epic)
			{
				return "Templates/vfx/menus/gacha/visual/v_vfx_menus_gacha_result_strength_purple.tx";
			}
			if (Strength.Quality == QualityType.Legendary)
			{
				return "Templates/vfx/menus/gacha/visual/v_vfx_menus_gacha_result_strength_orange.tx";
			}
			return null;
		}

		/// <summary>
		/// Returns each effect child to the manager before removing all children. Nothing is
		/// removed inside the loop, so the indexes stay valid.
		/// </summary>
		private void ClearVfxs()
		{
			for (int i = 0; i < mc_vfxHolder.NumChildren; i++)
			{
				var child              = mc_vfxHolder.GetChildAt(i);
				if (child is Ixtarex.Engine.UI.VFX.VFX)
				{
					VfxManager.ReleaseInstance(child as Ixtarex.Engine.UI.VFX.VFX);
				}
			}

			mc_vfxHolder.RemoveAllChildren();
		}
	}
}
