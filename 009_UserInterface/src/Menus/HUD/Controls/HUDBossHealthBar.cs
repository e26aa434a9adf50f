/*
 * Draws a boss health bar with a frame, a fill, a trailing "chipped" fill, a shield overlay, a
 * masked wither overlay, a portrait, focus arrows and rows of buff and debuff icons. Setting
 * Percent rescales the fill, moves the glow to the fill's right edge and calls
 * RefreshChippedDisplay, which either snaps the chipped fill up or tweens it down. WitheredPercent
 * shrinks and shifts the scalables holder using FullScalableWitdh, which the constructor measures.
 * The focus arrow tweens share a tag derived from BossIndex, so unfocusing or leaving the stage
 * kills them together. RefreshBuffs hides every pooled icon, then re-shows only the ones still
 * needed.
 */
#pragma warning disable 1591

namespace UserInterface.Menus.HUD.Controls
{
	using System;
	using Ixtarex.Aspects;
	using System.Collections.Generic;
	using System.Linq;
	using Game;
	using Ixtarex.Engine.UI.Animation.Easing;
	using Ixtarex.Engine.UI.Controls;
	using Ixtarex.Engine.UI.Flash.Display;
	using Ixtarex.Engine.UI.Flash.Filters;
	using Ixtarex.Engine.UI.Flash.Geom;
	using Ixtarex.Engine.UI.Flash.Text;
	using UserInterface.Components;
	using UserInterface.Utilities;

	[Fast]
	public class HUDBossHealthBar : Control
	{
		/// <summary>
		/// Tween that lowers the chipped fill; it is kept so a later change to Percent can kill it
		/// before starting another.
		/// </summary>
		private TweenLite _chippedTween;
		public int BossIndex { get; set; }
		private int TweenTag
		{
			// Tag on both arrow tweens, so KillAllByTag can stop them; BossIndex 2 gives tag 274.
			get { return this.BossIndex * 137; }
		}

		public bool IsMainBoss { get; set; }
		public TextFormatAlign Align { get; set; }
		public int FullChipDuration { get; set; }
		public HudHealthBarsComponent.HealthBarType CharacterType { get; set; }
		public CharacterRole CharacterRole { get; set; }
		public CharacterComponent CharacterComponent { get; set; }

		private float _percentOfShield;

		public float PercentOfShield
		{
			get { return this._percentOfShield; }
			set
			{
				if (this._percentOfShield == value)
				{
					return;
				}

				this._percentOfShield = value;
				// The shield's ScaleX is the fraction itself, so 0.3 draws 30% of the shield
				// bitmap; zero or less hides it.
				this.mc_barShield.Visible = value > 0.0f;
				this.mc_barShield.Bitmap.ScaleX = this._percentOfShield;
			}
		}

		private float _percent;

		public float Percent
		{
			get { return this._percent; }
			set
			{
				// Besides skipping redundant work, this keeps repeated identical values from
				// restarting the chip tween.
				if (this._percent == value)
				{
					return;
				}

				this._percent = value;
				this.mc_barFill.Bitmap.ScaleX = this._percent;
				if (this.mc_bossBarGlow != null)
				{
					// The glow bitmap was shifted left by its own width in the constructor, so
					// setting X to the fill's right edge makes the glow end there.
					Rectangle bounds = this.mc_barFill.Bitmap.GetBounds(this.mc_scalablesHolder);
					this.mc_bossBarGlow.X = bounds.Right;
					// The glow is hidden when the bar is empty or at least 0.99 full.
					this.mc_bossBarGlow.Visible = this._percent < 0.99f && this._percent > 0.0f;
					// When the fill is narrower than 31 units, the glow takes the fill's width
					// instead of its usual 31.
					this.mc_bossBarGlow.Width = this.mc_bossBarGlow.X < bounds.Left + 31.0f ? bounds.Width : 31.0f;
				}

				// This must run after _percent is stored, because RefreshChippedDisplay compares
				// against Percent.
				this.RefreshChippedDisplay();
				// At zero or below the whole control is desaturated; any positive value assigns an
				// empty filter array, which also undoes an earlier desaturation.
				if (this._percent <= 0.0f)
				{
					Colorize.Desaturate(this);
				}
				else
				{
					this.Filters = new Filter[]
					{
					};
				}
			}
		}

		public float FullScalableWitdh { get; set; }

		private float _withered;

		public float WitheredPercent
		{
			get { return this._withered; }
			set
			{
				if (this._withered == value)
				{
					return;
				}

				// Values outside 0 to 1 are ignored and the previous wither state stays.
				if (value < 0.0f || value > 1.0f)
				{
					return;
				}

				this._withered = value;

				this.mc_scalablesHolder.ScaleX = 1.0f - this._withered;
				// Example: with FullScalableWitdh 800 and withered 0.25, ScaleX is 0.75 and X is
				// (600 - 800) * 0.5 = -100, moving the holder left by half the width it lost.
				this.mc_scalablesHolder.X = (this.FullScalableWitdh * this.mc_scalablesHolder.ScaleX - this.FullScalableWitdh) * 0.5f;

				// The constructor placed the mask's origin at half its width, so a negative scale
				// extends the mask leftward from there; 0.25 gives -0.25 and uncovers a quarter of
				// the wither bitmap.
				this.mc_wither.Mask.ScaleX = 0.0f - this._withered;
			}
		}

		public float ChippedPercent
		{
			// The chipped fill's value lives in the bitmap's ScaleX, so the chip tween on that
			// bitmap changes this property as it runs.
			get { return this.mc_barChippedFill.Bitmap.ScaleX; }
			set { this.mc_barChippedFill.Bitmap.ScaleX = value; }
		}

		public bool BuffsVisible
		{
			get { return this.mc_buffsHolder.Visible; }
			set
			{
				// The buff and debuff rows are always shown or hidden together.
				this.mc_buffsHolder.Visible = value;
				this.mc_debuffsHolder.Visible = value;
			}
		}

		public bool IsFocused
		{
			get { return this.mc_focused.Visible; }
			set
			{
				// This early return stops a repeated true from starting a second pair of arrow
				// tweens.
				if (this.mc_focused.Visible == value)
				{
					return;
				}

				this.mc_focused.Visible = value;
				if (this.mc_focused.Visible)
				{
					// Non-main bars move both arrows 90 units inward; the main left arrow starts
					// at -460 and drifts to -475, while a non-main one runs from -370 to -385.
					var rightSideAltTextPositionOffset = this.IsMainBoss ? 0 : 90;
					this.mc_leftArrow.X = -460 + rightSideAltTextPositionOffset;
					this.mc_rightArrow.X = 325 - rightSideAltTextPositionOffset;
					TweenLite.To(
						this.mc_leftArrow,
						350,
						new TweenLiteArgs(
							x: -475 + rightSideAltTextPositionOffset,
							repeat: -1,
							useFrames: true),
						tag: this.TweenTag);
					TweenLite.To(
						this.mc_rightArrow,
						350,
						new TweenLiteArgs(
							x: 340 - rightSideAltTextPositionOffset,
							repeat: -1,
							useFrames: true),
						tag: this.TweenTag);
				}
				else
				{
					// Killing the tweens leaves the arrows where they stopped; the next focus
					// resets their X before tweening again.
					TweenMax.KillAllByTag(this.TweenTag);
				}
			}
		}

		#region Debug
		public string DebugText
		{
			get { return this.tf_debug?.Text; }
			set
			{
				// The debug text field is created on the first set, so the getter returns null
				// until then.
				if (this.tf_debug == null)
				{
					this.tf_debug = new TextBase
					{
						FontName = "LatinTitle",
						FontSize = 50,
						Width = 800,
						X = -418,
						Y = 8
					};
					this.AddChild(this.tf_debug);
				}

				this.tf_debug.Text = value;
			}
		}

		#endregion Debug
		#region Gen Code
		protected BitmapBase mc_wither;
		protected Sprite mc_scalablesHolder;
		private TextBase tf_debug;
		#endregion

		/// <summary>
		/// Icon pools reused across RefreshBuffs calls; items are only ever added and are hidden
		/// when not needed.
		/// </summary>
		private List<HUDChampionPortraitBuff> BuffList = new List<HUDChampionPortraitBuff>();
		private List<HUDChampionPortraitBuff> DebuffList = new List<HUDChampionPortraitBuff>();
		private Sprite mc_bar;
		private BitmapBase mc_barFrame;
		private BitmapBase mc_barFill;
		private BitmapBase mc_barShield;
		private BitmapBase mc_bossBarGlow;
		private BitmapBase mc_barChippedFill;
		private HUDBossPortrait mc_bossPortrait;
		private Sprite mc_focused;
		private BitmapBase mc_leftArrow;
		private BitmapBase mc_rightArrow;
		private Sprite mc_buffsHolder;
		private Sprite mc_debuffsHolder;

		public HUDBossHealthBar(bool isMainBoss, TextFormatAlign align)
		{
			this.IsMainBoss = isMainBoss;
			this.Align = align;
			this.mc_barFrame = new BitmapBase(UserInterface.Assets.menuHUD.hud_boss_healthBarFrame)
			{
				Name = "mc_barFrame",
				X = -434.5f,
				Y = -90.5f
			};
			this.AddChild(this.mc_barFrame);

			this.mc_bar = new Sprite
			{
				Name = "mc_bar",
				Y = 10
			};
			this.AddChild(this.mc_bar);

			mc_scalablesHolder = new Sprite
			{
				Name = "mc_scalablesHolder"
			};
			this.mc_bar.AddChild(this.mc_scalablesHolder);

			this.mc_barChippedFill = new BitmapBase(UserInterface.Assets.menuHUD.hud_boss_lifeBar_full)
			{
				Name = "mc_barChippedFill"
			};
			this.mc_barChippedFill.Center();
			Colorize.Tint(this.mc_barChippedFill, 0xffffff, 55);
			// Children of the holder draw in the order they are added: the tinted chipped fill,
			// then the shield, then the main fill on top.
			this.mc_scalablesHolder.AddChild(this.mc_barChippedFill);

			this.mc_barShield = new BitmapBase(UserInterface.Assets.menuHUD.hud_boss_lifeBar_shield)
			{
				Name = "mc_barShield",
			};
			this.mc_barShield.Center();
			this.mc_barShield.Visible = false;
			this.mc_scalablesHolder.AddChild(this.mc_barShield);

			this.mc_barFill = new BitmapBase(UserInterface.Assets.menuHUD.hud_boss_lifeBar_full)
			{
				Name = "mc_barFill",
			};
			this.mc_barFill.Center();
			this.mc_scalablesHolder.AddChild(this.mc_barFill);

			this.mc_wither = new BitmapBase(UserInterface.Assets.menuHUD.hud_boss_lifeBar_blocked_full)
			{
				Name = "mc_blight",
			};
			this.mc_wither.Center();
			this.mc_bar.AddChild(mc_wither);

			// The mask matches the wither bitmap's size and starts at ScaleX 0, so no wither shows
			// until WitheredPercent is set.
			Sprite mc_blightMask = UserInterface.Utilities.Draw.DrawRectangle(0, 0, this.mc_wither.Width, this.mc_wither.Height, 0);
			mc_blightMask.Name = "mc_blightMask";
			mc_blightMask.X = mc_blightMask.Width * 0.5f;
			mc_blightMask.Y = mc_blightMask.Height * -0.5f;
			mc_blightMask.ScaleX = 0.0f;
			this.mc_bar.AddChild(mc_blightMask);
			this.mc_wither.Mask = mc_blightMask;

			this.mc_buffsHolder = new Sprite
			{
				Name = "mc_buffsHolder",
				X = -230,
				Y = 54
			};
			this.AddChild(this.mc_buffsHolder);

			this.mc_debuffsHolder = new Sprite
			{
				Name = "mc_debuffsHolder",
				Y = 54
			};
			this.AddChild(this.mc_debuffsHolder);

			this.mc_bossBarGlow = new BitmapBase(UserInterface.Assets.menuHUD.hud_boss_lifeBar_progress)
			{
				Name = "mc_bossBarGlow",
				Y = -26
			};
			this.mc_bossBarGlow.Bitmap.X = -this.mc_bossBarGlow.Bitmap.Width;
			this.mc_bossBarGlow.Visible = false;
			this.mc_barFill.AddChild(this.mc_bossBarGlow);

			this.mc_focused = new Sprite
			{
				Name = "mc_focused"
			};
			{
				this.mc_leftArrow = new BitmapBase(UserInterface.Assets.menuHUD.fx_hud_arrow)
				{
					Name = "mc_leftArrow"
				};
				this.mc_leftArrow.Center();
				this.mc_leftArrow.RotationZ = 270;
				this.mc_leftArrow.ScaleX = 0.9f;
				this.mc_leftArrow.ScaleY = 0.9f;
				this.mc_leftArrow.X = -460;
				this.mc_leftArrow.Y = 5;
				this.mc_focused.AddChild(this.mc_leftArrow);

				this.mc_rightArrow = new BitmapBase(UserInterface.Assets.menuHUD.fx_hud_arrow)
				{
					Name = "mc_rightArrow"
				};
				this.mc_rightArrow.Center();
				this.mc_rightArrow.RotationZ = 90;
				this.mc_rightArrow.ScaleX = 0.9f;
				this.mc_rightArrow.ScaleY = 0.9f;
				this.mc_rightArrow.X = 325;
				this.mc_rightArrow.Y = 5;
				this.mc_focused.AddChild(this.mc_rightArrow);
			}
			this.mc_focused.Visible = false;
			this.AddChild(this.mc_focused);
			this.FullChipDuration = 3000;
			// This is measured after all holder children are added and before any wither scaling,
			// giving the unscaled width that WitheredPercent relies on.
			this.FullScalableWitdh = this.mc_scalablesHolder.Width;

			// Non-main bars are scaled to about 70%; a right-aligned one also mirrors its frame
			// with a negative ScaleX and shifts the frame and the focus arrows.
			if (!IsMainBoss)
			{
				this.mc_bar.X = -21;
				this.mc_bar.Y = 2f;
				this.mc_bar.ScaleX = 0.695f;
				this.mc_bar.ScaleY = 0.7f;

				this.mc_barFrame.X = -323;
				this.mc_barFrame.Y = -68.5f;
				this.mc_barFrame.ScaleX = 0.695f;
				this.mc_barFrame.ScaleY = 0.7f;

				this.mc_buffsHolder.X = this.mc_buffsHolder.X = -180;
				this.mc_buffsHolder.Y = this.mc_debuffsHolder.Y = 34;

				if (this.Align == TextFormatAlign.Right)
				{
					this.mc_barFrame.ScaleX = -0.695f;
					this.mc_barFrame.X = 281;
					this.mc_focused.X = 90;
				}
			}

			this.TouchEnd += this.TouchEndHandler;
			this.RemovedFromStage += this.RemovedFromStageHandler;
		}

		private void RemovedFromStageHandler(object sender, EventArgs e)
		{
			// The handler unsubscribes itself and kills the arrow tweens, so they stop animating
			// once the bar leaves the stage.
			this.RemovedFromStage -= this.RemovedFromStageHandler;
			TweenMax.KillAllByTag(this.TweenTag);
		}

		private void TouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// A touch asks the world's HudHealthBarsComponent to focus this bar's character;
			// nothing happens while CharacterComponent is unset.
			if (this.CharacterComponent != null)
			{
				this.CharacterComponent.World.GetGlobalComponent<HudHealthBarsComponent>().FocusTarget(this.CharacterComponent);
			}
		}

		public void LoadBossPortrait(CharacterComponent charComp)
		{
			// Any earlier portrait is removed before the new one is created.
			if (this.mc_bossPortrait != null)
			{
				this.mc_bossPortrait.Parent.RemoveChild(this.mc_bossPortrait);
			}

			this.mc_bossPortrait = new HUDBossPortrait
			{
				Name = "mc_bossPortrait"
			};
			// Index 0 puts the portrait beneath the holder and wither overlay inside mc_bar.
			this.mc_bar.AddChildAt(this.mc_bossPortrait, 0);
			this.mc_bossPortrait.X = -430f;
			this.mc_bossPortrait.Y = -95;

			this.mc_bossPortrait.CharComp = charComp;
			if (this.Align == TextFormatAlign.Right)
			{
				this.mc_bossPortrait.ScaleX = -1;
				this.mc_bossPortrait.X = 430.0f;
			}
		}

		private void RefreshChippedDisplay()
		{
			// A rise snaps the chipped fill up at once; a drop tweens it down linearly over a time
			// proportional to the lost fraction. With a FullChipDuration of 3000, chipped at 0.8
			// and Percent at 0.5, the tween lasts 900.
			if (this.Percent == this.ChippedPercent)
			{
				return;
			}

			if (this.Percent > this.ChippedPercent)
			{
				this.ChippedPercent = this.Percent;

				this.ClearChippedTween();
			}
			else
			{
				this.ClearChippedTween();
				this._chippedTween = TweenLite.To(
					this.mc_barChippedFill.Bitmap,
					(int)(this.FullChipDuration * (this.ChippedPercent - this.Percent)),
					new TweenLiteArgs(scaleX: this.Percent, ease: Ixtarex.Engine.UI.Animation.Easing.Linear.EaseNone));
			}
		}

		private void ClearChippedTween()
		{
			// The field is cleared after Kill so the same tween is never killed twice.
			if (this._chippedTween != null)
			{
				this._chippedTween.Kill();
				this._chippedTween = null;
			}
		}

		private void HideBuffItems()
		{
			foreach (HUDChampionPortraitBuff buffItem in this.BuffList)
			{
				buffItem.Visible = false;
			}

			foreach (HUDChampionPortraitBuff debuffItem in this.DebuffList)
			{
				debuffItem.Visible = false;
			}
		}

		public void RefreshBuffs(BuffComponent buffs)
		{
			this.HideBuffItems();
			int visibleBuffsCount = 0;
			int visibleDebuffsCount = 0;
			// Sorting on false before true puts OTF and DOT last, and within each group Permanent
			// and Persistent after the rest; entries with a missing or zero stack count are
			// skipped.
			foreach (BuffData buffData in buffs.Buffs.Keys.OrderBy(x => x.Type == BuffType.OTF || x.Type == BuffType.DOT).ThenBy(x => x.Type == BuffType.Permanent || x.Type == BuffType.Persistent))
			{
				if (!(buffs.Buffs.GetValueOrDefault(buffData)?.Count > 0)) continue;
				HUDChampionPortraitBuff buffItem = null;
				switch (buffData.Type)
				{
					case BuffType.None:
						break;
					case BuffType.DOT:
					case BuffType.OTF:
						// DOT and OTF entries without an icon take no slot and do not advance the
						// buff count.
						if (!string.IsNullOrEmpty(buffData.Icon))
						{
							buffItem = this.GetBuffItem(buffData.Type, visibleBuffsCount);
							visibleBuffsCount++;
						}

						break;
					case BuffType.Buff:
					case BuffType.Permanent:
					case BuffType.Persistent:
						buffItem = this.GetBuffItem(buffData.Type, visibleBuffsCount);
						visibleBuffsCount++;
						break;
					case BuffType.Debuff:
						buffItem = this.GetBuffItem(buffData.Type, visibleDebuffsCount);
						visibleDebuffsCount++;
						break;
				}

				if (buffItem != null)
				{
					buffItem.IconPath = buffData.Icon;
					buffItem.BuffType = buffData.Type;
					buffItem.BuffStack = buffs.Buffs[buffData].Count;
					buffItem.Visible = true;
				}
			}

			// The debuff row starts after the visible buffs at 52 units each plus a 5-unit gap;
			// three buffs give the buffs row X plus 161. With no buffs, the two rows start at the
			// same X.
			this.mc_debuffsHolder.X = visibleBuffsCount == 0 ? this.mc_buffsHolder.X : this.mc_buffsHolder.X + 52 * visibleBuffsCount + 5;
		}

		private HUDChampionPortraitBuff GetBuffItem(BuffType type, int index)
		{
			// Types in the Buffs, Legendary or Passive flag sets use the buff pool; any other type
			// uses the debuff pool.
			if (BuffTypeExtensions.Buffs.HasFlag(type) || BuffTypeExtensions.Legendary.HasFlag(type) || BuffTypeExtensions.Passive.HasFlag(type))
			{
				// When index is past the end of the pool, one item is added at X = index * 52, so
				// index 2 lands at 104.
				if (this.BuffList.Count <= index)
				{
					var hUDChampionPortraitBuff = new HUDChampionPortraitBuff
					{
						Name = "buffItem_" + index,
						X = index * 52
					};
					this.BuffList.Add(hUDChampionPortraitBuff);
					this.mc_buffsHolder.AddChild(hUDChampionPortraitBuff);
				}
				return this.BuffList[index];
			}

			{
				if (this.DebuffList.Count <= index)
				{
					var hUDChampionPortraitBuff = new HUDChampionPortraitBuff
					{
						Name = "debuffItem" + index,
						X = index * 52
					};
					this.DebuffList.Add(hUDChampionPortraitBuff);
					this.mc_debuffsHolder.AddChild(hUDChampionPortraitBuff);
				}
				return this.DebuffList[index];
			}
		}
	}
}
