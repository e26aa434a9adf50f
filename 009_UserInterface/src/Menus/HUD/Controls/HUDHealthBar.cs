using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Utilities;

namespace UserInterface.Menus.HUD.Controls
{
	/// <summary>
	/// The health bar over a character: health, shield, endured and withered parts of one bar
	/// (each a ratio of health plus shield), the part just lost (chipped), notches, the element,
	/// the buff, debuff and legendary icons of its buff component, the longest crowd control
	/// (the timed debuff with the most time left), a channeling bar, the skills' meters, the combat
	/// texts that pop over it, and a fade when it goes.
	/// </summary>
	public class HUDHealthBar : Sprite
	{
		const float BarWidth = 150f;
		const float IconSize = 24f;
		const int FadeOutMilliseconds = 300;

		readonly List<HUDCombatText> _combatTextPool;

		protected BuffComponent _buffComponent;

		protected float _channelingRemainingRatio;

		bool _meterVisible;

		bool _healthBarVisible = true;

		float _percent = 1f;

		float _percentOfShield;

		float _enduredDmgPercent;

		float _witheredPercent;

		float _chippedPercent;

		ITween _chippedTween;

		// The time a full bar's loss takes to drain (milliseconds; a loss drains in its share of
		// it), and the least loss (a ratio of the bar) that shows a chipped part at all. The debug
		// tweakers set both.
		public static int DefaultFullChipDuration = 3000;

		public static float ChipDisplayThreshold = 0.01f;

		Element _element;

		protected Sprite mc_bar;

		protected BitmapBase mc_barBackground;

		protected BitmapBase mc_barBackgroundNoElement;

		protected BitmapBase mc_barFill;

		protected BitmapBase mc_barShield;

		protected BitmapBase mc_barChippedFill;

		protected Sprite mc_barEndured;

		protected Sprite mc_barWithered;

		protected Sprite mc_notches;

		protected ImageLoaderBase mc_element;

		protected Sprite mc_buffsHolder;

		protected Sprite mc_debuffsHolder;

		protected Sprite mc_legendaryBuffsHolder;

		protected Sprite mc_channelingBar;

		protected BitmapBase mc_channelingBarFill;

		protected Sprite mc_snkMeterHolder;

		protected Sprite mc_combatTextHolder;

		protected TextBase tf_playerName;

		protected TextBase tf_debug;

		public HUDHealthBar(List<HUDCombatText> combatTextPool)
		{
			_combatTextPool = combatTextPool;
			mc_bar = new Sprite { Name = "mc_bar" };
			AddChild(mc_bar);
			mc_barBackground = new BitmapBase(menuHUD.hud_bar_life_empty01) { Name = "mc_barBackground" };
			mc_barBackground.Center();
			mc_bar.AddChild(mc_barBackground);
			mc_barBackgroundNoElement = new BitmapBase(menuHUD.hud_bar_life_empty01) { Name = "mc_barBackgroundNoElement", Visible = false };
			mc_barBackgroundNoElement.Center();
			mc_bar.AddChild(mc_barBackgroundNoElement);
			mc_barChippedFill = new BitmapBase(menuHUD.hud_enemy_lifeBar_full_white) { Name = "mc_barChippedFill" };
			mc_barChippedFill.Center();
			mc_bar.AddChild(mc_barChippedFill);
			mc_barFill = new BitmapBase(menuHUD.hud_bar_life_green) { Name = "mc_barFill" };
			mc_barFill.Center();
			mc_bar.AddChild(mc_barFill);
			mc_barShield = new BitmapBase(menuHUD.hud_enemy_lifeBar_full_white) { Name = "mc_barShield" };
			mc_barShield.Center();
			mc_barShield.Bitmap.ScaleX = 0f;
			mc_bar.AddChild(mc_barShield);
			mc_barEndured = new Sprite { Name = "mc_barEndured" };
			mc_bar.AddChild(mc_barEndured);
			mc_barWithered = new Sprite { Name = "mc_barWithered" };
			mc_bar.AddChild(mc_barWithered);
			mc_notches = new Sprite { Name = "mc_notches" };
			mc_bar.AddChild(mc_notches);
			mc_element = new ImageLoaderBase(IconSize, IconSize) { Name = "mc_element", X = -BarWidth * 0.5f - IconSize, Y = -IconSize * 0.5f };
			mc_bar.AddChild(mc_element);
			mc_buffsHolder = new Sprite { Name = "mc_buffsHolder", X = -BarWidth * 0.5f, Y = -18f };
			AddChild(mc_buffsHolder);
			mc_debuffsHolder = new Sprite { Name = "mc_debuffsHolder", Y = -18f };
			AddChild(mc_debuffsHolder);
			mc_legendaryBuffsHolder = new Sprite { Name = "mc_legendaryBuffsHolder", X = BarWidth * 0.5f, Y = -18f };
			AddChild(mc_legendaryBuffsHolder);
			mc_channelingBar = new Sprite { Name = "mc_channelingBar", Y = 12f, Visible = false };
			AddChild(mc_channelingBar);
			mc_channelingBarFill = new BitmapBase(menuHUD.hud_enemy_lifeBar_full_white) { Name = "mc_channelingBarFill" };
			mc_channelingBarFill.Center();
			mc_channelingBar.AddChild(mc_channelingBarFill);
			mc_snkMeterHolder = new Sprite { Name = "mc_snkMeterHolder", Y = 20f, Visible = false };
			AddChild(mc_snkMeterHolder);
			mc_combatTextHolder = new Sprite { Name = "mc_combatTextHolder" };
			AddChild(mc_combatTextHolder);
			tf_playerName = new TextBase { Name = "tf_playerName", FontName = "Roboto", FontSize = 24, Width = 240f, X = -120f, Y = 16f };
			tf_debug = new TextBase { Name = "tf_debug", FontSize = 20, Width = 240f, X = -120f, Y = 40f, Visible = false };
			AddChild(tf_debug);
			MouseChildren = MouseEnabled = false;
		}

		public HUDHealthBar(List<HUDCombatText> combatTextPool, CombatTextAnimationComponent combatTextAnimationComponent) : this(combatTextPool)
		{
			CombatTextAnimationComponent = combatTextAnimationComponent;
		}

		public CombatTextAnimationComponent CombatTextAnimationComponent { get; set; }

		public HudHealthBarsComponent.HealthBarType CharacterType { get; set; }

		public CharacterRole CharacterRole { get; set; }

		public bool IsLowEndDevice { get; set; }

		public Sprite BarHolder => mc_bar;

		// The bar's top and its character's feet on screen (the bar stands at the top).
		public Vector2 PositionOfTop
		{
			get { return new Vector2(X, Y); }
			set { X = value.X; Y = value.Y; }
		}

		public Vector2 PositionOfBottom { get; set; }

		public float Percent
		{
			get { return _percent; }
			set
			{
				// What was lost shows as the chipped part, which then drains down to the health
				// left (as the boss's bar does); a loss under ChipDisplayThreshold, or a gain, shows
				// none.
				float lost = _percent - value;
				_percent = value;
				mc_barFill.Bitmap.ScaleX = value;
				PlaceBarParts();
				if (lost < ChipDisplayThreshold)
				{
					// A drain under way goes on (it ends at the health left then).
					if (_chippedTween == null)
						ChippedPercent = value;
					return;
				}
				float from = Math.Max(mc_barChippedFill.Bitmap.ScaleX, value + lost);
				_chippedTween?.Kill();
				ChippedPercent = from;
				_chippedTween = TweenLite.To(mc_barChippedFill.Bitmap, (int)(DefaultFullChipDuration * (_chippedPercent - value)), new TweenLiteArgs(scaleX: value, ease: Ixtarex.Engine.UI.Animation.Easing.Linear.EaseNone, onComplete: ChipTweenCompleteHandler));
			}
		}

		public float PercentOfShield
		{
			get { return _percentOfShield; }
			set { _percentOfShield = value; PlaceBarParts(); }
		}

		public float EnduredDmgPercent
		{
			get { return _enduredDmgPercent; }
			set { _enduredDmgPercent = value; PlaceBarParts(); }
		}

		public float WitheredPercent
		{
			get { return _witheredPercent; }
			set { _witheredPercent = value; PlaceBarParts(); }
		}

		void ChipTweenCompleteHandler(ITween tween, object param)
		{
			_chippedTween = null;
			ChippedPercent = _percent;
		}

		public float ChippedPercent
		{
			get { return _chippedPercent; }
			set { _chippedPercent = value; mc_barChippedFill.Bitmap.ScaleX = value; }
		}

		// The health a small and a large notch stand for, and the bar's length in each.
		public int AmountPerSmallNotch { get; set; }

		public int AmountPerLargeNotch { get; set; }

		public float SmallNotches { get; set; }

		public float LargeNotches { get; set; }

		public Element Element
		{
			get { return _element; }
			set
			{
				_element = value;
				bool known = Enum.IsDefined(typeof(Element), value) && value != Element.Neutral;
				mc_element.Visible = known;
				mc_barBackground.Visible = known;
				mc_barBackgroundNoElement.Visible = !known;
				if (known)
					mc_element.ImagePath = "commonIcons/icon_element_" + value.ToString().ToLower() + ".png"; // as commonIcons names them
			}
		}

		public bool ElementVisible
		{
			get { return mc_element.Visible; }
			set { mc_element.Visible = value; }
		}

		/// <summary>
		/// The player's name under the bar (none: no label).
		/// </summary>
		public virtual string PlayerName
		{
			get { return tf_playerName.Text; }
			set
			{
				tf_playerName.Text = value ?? "";
				if (value == null)
					tf_playerName.Parent?.RemoveChild(tf_playerName);
				else if (tf_playerName.Parent == null)
					AddChild(tf_playerName);
			}
		}

		public string DebugText
		{
			get { return tf_debug.Text; }
			set
			{
				tf_debug.Text = value;
				tf_debug.Visible = !string.IsNullOrEmpty(value);
			}
		}

		public virtual float ChannelingRemainingRatio
		{
			get { return _channelingRemainingRatio; }
			set
			{
				_channelingRemainingRatio = value;
				mc_channelingBar.Visible = value > 0f && value < 1f;
				mc_channelingBarFill.Bitmap.ScaleX = value;
			}
		}

		public virtual bool MeterVisible
		{
			get { return _meterVisible; }
			set
			{
				_meterVisible = value;
				mc_snkMeterHolder.Visible = value;
			}
		}

		public virtual BuffComponent BuffComponent
		{
			get { return _buffComponent; }
			set { _buffComponent = value; }
		}

		public bool BuffsVisible
		{
			get { return mc_buffsHolder.Visible; }
			set { mc_buffsHolder.Visible = mc_debuffsHolder.Visible = mc_legendaryBuffsHolder.Visible = value; }
		}

		// The icons shown, by kind.
		public List<BuffInstance> BuffList { get; } = new List<BuffInstance>();

		public List<BuffInstance> DebuffList { get; } = new List<BuffInstance>();

		public List<BuffInstance> LegendaryBuffList { get; } = new List<BuffInstance>();

		// The buff each instance shown belongs to.
		readonly Dictionary<BuffInstance, BuffData> _buffDataByInstance = new Dictionary<BuffInstance, BuffData>();

		public bool IsAnimating { get; private set; }

		/// <summary>
		/// Called once the bar has faded out (it may then go back to the pool).
		/// </summary>
		public Action<HUDHealthBar> AnimationEndHandler { get; set; }

		/// <summary>
		/// Hiding the bar fades it out, then calls AnimationEndHandler.
		/// </summary>
		public bool HealthBarVisible
		{
			get { return _healthBarVisible; }
			set
			{
				_healthBarVisible = value;
				if (value)
				{
					IsAnimating = false;
					Alpha = 1f;
					Visible = true;
					return;
				}
				IsAnimating = true;
				TweenLite.To(this, FadeOutMilliseconds, new TweenLiteArgs { alpha = 0f, onComplete = FadeOutCompleteHandler });
			}
		}

		void FadeOutCompleteHandler(ITween tween, object param)
		{
			IsAnimating = false;
			Visible = false;
			Action<HUDHealthBar> handler = AnimationEndHandler;
			AnimationEndHandler = null;
			handler?.Invoke(this);
		}

		/// <summary>
		/// Lays the shield after the health, the endured damage over the health's end and the
		/// withered part at the bar's end.
		/// </summary>
		void PlaceBarParts()
		{
			mc_barShield.Bitmap.ScaleX = Math.Min(1f, _percent + _percentOfShield);
			DrawPart(mc_barEndured, Math.Max(0f, _percent - _enduredDmgPercent), _enduredDmgPercent, 0xFFA500);
			DrawPart(mc_barWithered, 1f - _witheredPercent, _witheredPercent, 0x333333);
		}

		static void DrawPart(Sprite part, float from, float length, uint color)
		{
			part.Graphics.Clear();
			if (length <= 0f)
				return;
			part.Graphics.BeginFill(color);
			part.Graphics.DrawRect(-BarWidth * 0.5f + from * BarWidth, -4f, length * BarWidth, 8f);
			part.Graphics.EndFill();
		}

		/// <summary>
		/// Draws a small notch every small notches' length and a large one every large notches'.
		/// </summary>
		public void RefreshNotches()
		{
			Graphics graphics = mc_notches.Graphics;
			graphics.Clear();
			DrawNotches(graphics, SmallNotches, 4f);
			DrawNotches(graphics, LargeNotches, 8f);
		}

		static void DrawNotches(Graphics graphics, float count, float height)
		{
			if (count <= 1f || float.IsInfinity(count) || float.IsNaN(count))
				return;
			graphics.LineStyle(0x000000, 1f);
			for (int i = 1; i < count; i++)
			{
				float x = -BarWidth * 0.5f + BarWidth * i / count;
				graphics.MoveTo(x, -height * 0.5f);
				graphics.LineTo(x, height * 0.5f);
			}
		}

		/// <summary>
		/// The bar's look for its character's role (the MOBA's bar has its own).
		/// </summary>
		public virtual void RefreshBar()
		{
			switch (CharacterRole)
			{
				case CharacterRole.Player:
					mc_barFill.Img = menuHUD.hud_bar_life_green;
					break;
				case CharacterRole.Enemy:
					mc_barFill.Img = menuHUD.hud_enemy_lifeBar_full;
					break;
				default:
					mc_barFill.Img = menuHUD.hud_bar_life_red;
					break;
			}
			mc_barFill.Center();
			mc_barFill.Bitmap.ScaleX = _percent;
		}

		/// <summary>
		/// Reads the buff component's active instances again and shows one icon each.
		/// </summary>
		public void RefreshBuffsData()
		{
			BuffList.Clear();
			DebuffList.Clear();
			LegendaryBuffList.Clear();
			_buffDataByInstance.Clear();
			if (_buffComponent != null)
			{
				foreach (KeyValuePair<BuffData, List<BuffInstance>> buff in _buffComponent.Buffs)
				{
					List<BuffInstance> list = (buff.Key.Type & BuffTypeExtensions.Legendary) != 0 ? LegendaryBuffList : (buff.Key.Type & BuffTypeExtensions.Debuffs) != 0 ? DebuffList : (buff.Key.Type & BuffTypeExtensions.Buffs) != 0 ? BuffList : null;
					if (list == null || string.IsNullOrEmpty(buff.Key.Icon))
						continue;
					foreach (BuffInstance instance in buff.Value)
					{
						list.Add(instance);
						_buffDataByInstance[instance] = buff.Key;
					}
				}
			}
			ShowIcons(mc_buffsHolder, BuffList);
			ShowIcons(mc_debuffsHolder, DebuffList);
			ShowIcons(mc_legendaryBuffsHolder, LegendaryBuffList);
		}

		void ShowIcons(Sprite holder, List<BuffInstance> instances)
		{
			holder.RemoveAllChildren();
			for (int i = 0; i < instances.Count; i++)
			{
				ImageLoaderBase icon = new ImageLoaderBase(IconSize, IconSize) { Name = "mc_buff" + i, X = i * IconSize };
				icon.ImagePath = _buffDataByInstance[instances[i]].Icon;
				holder.AddChild(icon);
			}
		}

		/// <summary>
		/// Each timed icon fades as its time runs out.
		/// </summary>
		public void UpdateBuffProgress()
		{
			UpdateProgress(mc_buffsHolder, BuffList);
			UpdateProgress(mc_debuffsHolder, DebuffList);
			UpdateProgress(mc_legendaryBuffsHolder, LegendaryBuffList);
		}

		static void UpdateProgress(Sprite holder, List<BuffInstance> instances)
		{
			for (int i = 0; i < instances.Count && i < holder.NumChildren; i++)
				holder.GetChildAt(i).Alpha = 1f - Progress(instances[i]);
		}

		// The part of a timed instance's time that has run (0 for an untimed one).
		static float Progress(BuffInstance instance)
		{
			if (instance.Duration == null || instance.RemainingTime == null || instance.Duration.Value.Seconds <= 0)
				return 0f;
			return 1f - (float)(instance.RemainingTime.Value.Seconds / instance.Duration.Value.Seconds);
		}

		BuffInstance CCDebuff => DebuffList.Where(x => x.RemainingTime != null).OrderByDescending(x => x.RemainingTime.Value.Seconds).FirstOrDefault();

		public bool HasGotCC => CCDebuff != null;

		public string GetCCDebuffIcon()
		{
			BuffInstance cc = CCDebuff;
			return cc != null ? _buffDataByInstance[cc].Icon : null;
		}

		public float GetCCDebuffProgress()
		{
			BuffInstance cc = CCDebuff;
			return cc != null ? Progress(cc) : 0f;
		}

		/// <summary>
		/// One mark on the meter holder per full fill of each meter.
		/// </summary>
		public void UpdateMeters(List<MeterComponent> meters)
		{
			mc_snkMeterHolder.Graphics.Clear();
			int fills = meters?.Sum(x => x.CurrentNumberOfFills) ?? 0;
			for (int i = 0; i < fills; i++)
			{
				mc_snkMeterHolder.Graphics.BeginFill(0xFFCB18);
				mc_snkMeterHolder.Graphics.DrawRect(i * 12f, 0f, 10f, 6f);
				mc_snkMeterHolder.Graphics.EndFill();
			}
		}

		public virtual void AddCombatTexts(List<CombatText> combatTexts)
		{
			AddCombatText(combatTexts, true);
		}

		/// <summary>
		/// Pops each text over the bar (from the pool when one is free); with alternateSides the
		/// texts go left and right in turn, else all to the right.
		/// </summary>
		protected void AddCombatText(List<CombatText> combatTexts, bool alternateSides)
		{
			for (int i = 0; i < combatTexts.Count; i++)
			{
				CombatText text = combatTexts[i];
				HUDCombatText item = _combatTextPool != null && _combatTextPool.Count > 0 ? ListUtilities.Pop(_combatTextPool) : new HUDCombatText();
				item.CombatTextAnimationComponent = CombatTextAnimationComponent;
				item.CombatText = text.StackNum > 1 ? text.Text + " x" + text.StackNum : text.Text;
				mc_combatTextHolder.AddChild(item);
				Vector2 direction = new Vector2(alternateSides && i % 2 == 1 ? -1f : 1f, 0f);
				item.Animate(text.Type, CharacterRole, text.Role, default(ElementalRelation), direction);
			}
		}

		/// <summary>
		/// Empties the bar before it goes back to the pool.
		/// </summary>
		public void Clear()
		{
			foreach (HUDCombatText text in mc_combatTextHolder.Children.OfType<HUDCombatText>().ToList())
			{
				mc_combatTextHolder.RemoveChild(text);
				_combatTextPool?.Add(text);
			}
			_buffComponent = null;
			BuffList.Clear();
			DebuffList.Clear();
			LegendaryBuffList.Clear();
			_buffDataByInstance.Clear();
			mc_buffsHolder.RemoveAllChildren();
			mc_debuffsHolder.RemoveAllChildren();
			mc_legendaryBuffsHolder.RemoveAllChildren();
			AnimationEndHandler = null;
			IsAnimating = false;
			Alpha = 1f;
			_healthBarVisible = true;
		}
	}
}
