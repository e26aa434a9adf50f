/*
 * Shows one champion's row on a victory reward screen: the gained experience as text, a level
 * progress bar, a level label, and an experience effect that follows the bar's fill edge. Setting
 * Experience rewrites the text. Setting LevelPercent moves the bar and then places the effect at
 * the right edge of the bar's mask. Setting HasLeveledUp chooses the label text and, on a
 * level-up, starts a tween that drives the Glow property. PlayExpVFX must run before LevelPercent
 * can move the effect, and ReleaseExpVFX frees it again.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.VFX;

using EaseMethod = Ixtarex.Engine.UI.Animation.Tween.EaseDelegate;
using UserInterface.Controls.ChampionPortraitItem;

namespace UserInterface.Menus.ActionResult.Controls
{
	public class VictoryRewardChampionItem: ChampionLevelUpPortraitItem
	{
		private int _experience;
		private bool _hasLeveledUp;
		private int _glow;

		private TextBase tf_experience;
		private TextBase tf_levelUp;
		private Sprite mc_levelUp;
		private ProgressBar cmp_level;
		private WorldDisplay mc_expVfxHolder;
		private VFX vfx_exp;

		public int Experience
		{
			get { return _experience; }
			set
			{
				_experience = value;
				DisplayExperience();
			}
		}

		/// <summary>
		/// Getter/Setter for progress bar percentage
		/// </summary>
		public float LevelPercent
		{
			get
			{
				return cmp_level.Percent;
			}
			set
			{
				cmp_level.Percent = value;

				if (vfx_exp != null)
				{
					// Uses the right edge of the bar's mask, measured in this item's coordinates,
					// so the effect sits where the fill ends; this step is skipped until
					// PlayExpVFX has created the effect.
					vfx_exp.X = cmp_level.AssetMask.GetBounds(this).Right;
				}
			}
		}

		public bool HasLeveledUp
		{
			get { return _hasLeveledUp; }
			set
			{
				_hasLeveledUp = value;
				if (_hasLeveledUp)
				{
					tf_levelUp.Text = LocalizationManager.FromStringID("menu.common_level_up");

					// Runs when the glow tween finishes and removes the last GlowFilter that the
					// Glow setter left on the label.
					TweenDelegate callback = delegate(ITween tween, object param)
					{
						tf_levelUp.Filters = new Filter[] { };
					};
					// Tweens this item's Glow property to 5 over a duration of 300 with one linear
					// yoyo repeat, so the glow rises and falls back; each tween step goes through
					// the Glow setter, which rebuilds the filter.
					TweenMax.To(this, 300, new { Glow = 5, repeat = 1, yoyo = true, ease = new EaseMethod(Ixtarex.Engine.UI.Animation.Easing.Linear.EaseNone), onComplete = callback },
						int.MinValue, null);
				}
				else
				{
					// Without a level-up, the label shows the localized text, a space and the
					// inherited Level value.
					tf_levelUp.Text = LocalizationManager.FromStringID("menu.common_level_lower") + " " + Level;
				}
				// Both branches show the label, which the constructor creates hidden.
				tf_levelUp.Visible = true;
			}
		}

		public int Glow
		{
			get { return _glow; }
			set
			{
				tf_levelUp.Filters = new Filter[] { new GlowFilter(Ixtarex.Engine.Color32.FromARGB(0xFFFFFFFF), _glow, 0f, 2f) };
				_glow = value;
			}
		}

		/// <summary>
		/// Hides the base IsEmpty so that a set also toggles the level label; only calls made
		/// through this type reach this setter.
		/// </summary>
		public new bool IsEmpty
		{
			get { return base.IsEmpty; }
			set
			{
				base.IsEmpty = value;
				tf_levelUp.Visible = !value;
			}
		}

		public TextBase LevelUpTF
		{
			get { return tf_levelUp; }
			private set { tf_levelUp = value; }
		}

		public Sprite AssetLevelUp
		{
			get { return mc_levelUp; }
			private set { }
		}

		public ProgressBar LevelProgressBar
		{
			get { return cmp_level; }
			private set { cmp_level = value; }
		}

		public VictoryRewardChampionItem() : base()
		{
			// tf_experience
			tf_experience = new TextBase();
			tf_experience.Name = "tf_experience";
			tf_experience.X = 80.0f;
			tf_experience.Y = 12.0f;
			tf_experience.FontName = "Roboto";
			tf_experience.FontSize = 30;
			tf_experience.TextColor = 0xD0D6F5u;
			tf_experience.Align = TextFormatAlign.Left;
			tf_experience.Width = 220.0f;
			AddChild(tf_experience);
			// cmp_level
			cmp_level = new ProgressBar(UserInterface.Assets.menuVictory.victory_xpBar_empty, UserInterface.Assets.menuVictory.victory_xpBar_full, 0.0f);
			cmp_level.Name = "cmp_level";
			cmp_level.X = 82.0f;
			cmp_level.Y = -52.0f;
			AddChild(cmp_level);
			// mc_levelUp
			mc_levelUp = new Sprite();
			mc_levelUp.X = 179.0f;
			mc_levelUp.Y = -82.0f;
			mc_levelUp.MouseChildren = false;
			mc_levelUp.MouseEnabled = false;

			// tf_levelUp
			tf_levelUp = new TextBase();
			tf_levelUp.Name = "tf_levelUp";
			tf_levelUp.X = -110.0f;
			tf_levelUp.FontName = "BebasNeue";
			tf_levelUp.FontSize = 40;
			tf_levelUp.TextColor = 0xEAECF6u;
			tf_levelUp.Text = LocalizationManager.FromStringID("menu.common_level_up");
			tf_levelUp.Width = 220.0f;
			tf_levelUp.Visible = false;
			mc_levelUp.AddChild(tf_levelUp);
			AddChild(mc_levelUp);
			// mc_expVfxHolder
			mc_expVfxHolder = new WorldDisplay();
			mc_expVfxHolder.Name = "mc_expVfxHolder";
			AddChild(mc_expVfxHolder);
			// Widens the inherited bounds by 200 to cover the experience text and the bar, which
			// are placed to the right at X 80 and 82.
			BoundsRect = new Ixtarex.Engine.UI.Flash.Geom.Rectangle(BoundsRect.X, BoundsRect.Y, BoundsRect.Width + 200, BoundsRect.Height);
			MouseEnabled = false;
		}

		protected override void RefreshEmptyDisplay()
		{
			base.RefreshEmptyDisplay();
			// When the base reports the item as empty, the bar, experience text and level label
			// are hidden with the portrait.
			cmp_level.Visible = !IsEmpty;
			tf_experience.Visible = !IsEmpty;
			tf_levelUp.Visible = !IsEmpty;
		}


		private void DisplayExperience()
		{
			// For example, an Experience of 150 gives "+150 " followed by the localized XP word.
			tf_experience.Text = "+" + _experience + " " + LocalizationManager.FromStringID("menu.common_xp");
		}

		public void PlayExpVFX()
		{
			// Creates the effect only once, so repeated calls keep the existing instance.
			if (vfx_exp == null)
			{
				vfx_exp = PlayVFX("3d/VFX/menus/victory/vfx_menus_victory_exp_progression.bdae", mc_expVfxHolder, 0f, -32f, 200f, 0f, 0f, null);
			}
		}

		public void ReleaseExpVFX()
		{
			// Releases only when the item is on stage under a root and an effect exists; in every
			// other case the instance is left in place.
			if (Stage != null && Root != null  && VfxManager != null && vfx_exp != null)
			{
				Root.VfxManager.ReleaseInstance(vfx_exp);
				// Clearing the field lets PlayExpVFX create a new effect and stops LevelPercent
				// from moving a released one.
				vfx_exp = null;
				mc_expVfxHolder.RemoveAllChildren();
			}
		}
	}
}
