using System.Collections.Generic;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Utilities;

namespace UserInterface.Menus.HUD.Controls
{
	/// <summary>
	/// A champion's portrait in the HUD's lists: its picture (the hero's portrait, else the
	/// element's placeholder), its health bar (green, yellow, red; a pulse while in danger), shield
	/// and endured damage, death and revive marks, selection, the guild war's death count and its
	/// buff and debuff icons.
	/// </summary>
	public class HUDChampionPortrait : ButtonBase
	{
		const float BarWidth = 200f;
		const float IconSize = 24f;
		const float DangerRatio = 0.33f;

		/// <summary>
		/// The fast-access lookup its subclasses fall back to: the portrait keeps no fast member of its
		/// own, so a name goes on to ButtonBase's lookup as it is.
		/// </summary>
		protected static int byg(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level) => dte(fastTokenKey, level);

		protected ImageLoaderBase mc_portrait;

		protected Sprite mc_sagaBorder;

		protected Sprite mc_death;

		protected Sprite mc_selected;

		protected Sprite mc_pulse;

		protected Sprite mc_border;

		protected BitmapBase mc_hpBarShadow;

		protected BitmapBase mc_healthBar;

		protected Sprite mc_shield;

		protected Sprite mc_buffsHolder;

		protected TextBase tf_debug;

		protected TextBase tf_revive;

		protected TextBase tf_deathCount;

		// The picture's path.
		protected string _portrait;

		string _heroID;

		float _healthPercent = 1f;

		bool _isAlive = true;

		bool _isSelected;

		int _guildWarDeathCount;

		TweenLite tween_danger;

		public HUDChampionPortrait()
		{
			mc_portrait = new ImageLoaderBase(200f, 200f) { Name = "mc_portrait" };
			mc_content.AddChild(mc_portrait);
			mc_sagaBorder = new Sprite { Name = "mc_sagaBorder" };
			mc_content.AddChild(mc_sagaBorder);
			mc_border = new Sprite { Name = "mc_border" };
			mc_content.AddChild(mc_border);
			mc_selected = new Sprite { Name = "mc_selected", Visible = false };
			mc_selected.Graphics.LineStyle(0xFFCB18, 4f);
			mc_selected.Graphics.DrawRect(0f, 0f, 200f, 200f);
			mc_content.AddChild(mc_selected);
			mc_hpBarShadow = new BitmapBase(menuHUD.hud_portrait_bar_hp_bg) { Name = "mc_hpBarShadow", Y = 205f };
			mc_content.AddChild(mc_hpBarShadow);
			mc_healthBar = new BitmapBase(menuHUD.hud_bar_life_green) { Name = "mc_healthBar", Y = 205f };
			mc_content.AddChild(mc_healthBar);
			mc_shield = new Sprite { Name = "mc_shield", Y = 205f };
			mc_content.AddChild(mc_shield);
			mc_pulse = new Sprite { Name = "mc_pulse", Visible = false };
			mc_pulse.AddChild(new BitmapBase(menuHUD.hud_portrait_lowHP) { Name = "mc_lowHP" });
			mc_content.AddChild(mc_pulse);
			mc_death = new Sprite { Name = "mc_death", Visible = false };
			mc_death.AddChild(new BitmapBase(menuHUD.hud_icon_death) { Name = "mc_icon" });
			mc_content.AddChild(mc_death);
			mc_buffsHolder = new Sprite { Name = "mc_buffsHolder", Y = -IconSize };
			mc_content.AddChild(mc_buffsHolder);
			tf_revive = new TextBase { Name = "tf_revive", FontName = "BebasNeue", FontSize = 30, Width = 200f, Y = 80f, Visible = false };
			tf_revive.StringID = "skills.coop_revive_name";
			mc_content.AddChild(tf_revive);
			tf_deathCount = new TextBase { Name = "tf_deathCount", FontName = "BebasNeue", FontSize = 30, Width = 60f, X = 150f, Visible = false };
			mc_content.AddChild(tf_deathCount);
			tf_debug = new TextBase { Name = "tf_debug", FontSize = 20, Width = 200f, Y = 170f, Visible = false };
			mc_content.AddChild(tf_debug);
		}

		public CharacterSpawnInfo CharacterSpawnInfo { get; set; }

		public GameObject GameObject { get; set; }

		public GameMode GameMode { get; set; }

		public bool IsOpponent { get; set; }

		public Element Element { get; set; }

		public virtual TextBase AssetTimer
		{
			get { return tf_deathCount; }
			set { tf_deathCount = value; }
		}

		public virtual Sprite AssetPortrait
		{
			get { return mc_portrait; }
			set { }
		}

		public Sprite HolderBuffs => mc_buffsHolder;

		/// <summary>
		/// Setting the hero loads its portrait.
		/// </summary>
		public string HeroID
		{
			get { return _heroID; }
			set
			{
				if (_heroID == value)
					return;
				_heroID = value;
				_portrait = "heroPortraits/" + value + ".png";
				LoadPortrait();
			}
		}

		public float HealthPercent
		{
			get { return _healthPercent; }
			set
			{
				_healthPercent = value;
				mc_healthBar.Bitmap.ScaleX = value;
				RefreshHealthBarDisplay();
			}
		}

		public float WitheredPercent { get; set; }

		public bool IsAlive
		{
			get { return _isAlive; }
			set
			{
				if (_isAlive == value)
					return;
				_isAlive = value;
				RefreshDeathDisplay();
			}
		}

		public bool IsSelected
		{
			get { return _isSelected; }
			set
			{
				_isSelected = value;
				mc_selected.Visible = value;
			}
		}

		public int GuildWarDeathCount
		{
			get { return _guildWarDeathCount; }
			set
			{
				_guildWarDeathCount = value;
				tf_deathCount.Text = value.ToString();
				tf_deathCount.Visible = value > 0;
			}
		}

		public List<BuffInstance> BuffList { get; } = new List<BuffInstance>();

		public List<BuffInstance> DebuffList { get; } = new List<BuffInstance>();

		readonly Dictionary<BuffInstance, BuffData> _buffDataByInstance = new Dictionary<BuffInstance, BuffData>();

		/// <summary>
		/// Health, shield and endured damage, as ratios of health plus shield: the shield follows
		/// the health on the bar.
		/// </summary>
		public void UpdateHealth(float healthPercent, float shieldPercent, float enduredPercent)
		{
			HealthPercent = healthPercent;
			mc_shield.Graphics.Clear();
			if (shieldPercent > 0f)
			{
				mc_shield.Graphics.BeginFill(0xFFFFFF);
				mc_shield.Graphics.DrawRect(healthPercent * BarWidth, 0f, shieldPercent * BarWidth, 10f);
				mc_shield.Graphics.EndFill();
			}
			if (enduredPercent > 0f)
			{
				mc_shield.Graphics.BeginFill(0xFFA500);
				mc_shield.Graphics.DrawRect((healthPercent - enduredPercent) * BarWidth, 0f, enduredPercent * BarWidth, 10f);
				mc_shield.Graphics.EndFill();
			}
		}

		/// <summary>
		/// The bar's colour by health; in danger (a third of health or less) the low-health frame
		/// pulses, twice as slowly at half speed.
		/// </summary>
		public virtual void RefreshHealthBarDisplay(bool isHalfSpeed = false)
		{
			mc_healthBar.Img = _healthPercent >= 0.66f ? menuHUD.hud_bar_life_green : _healthPercent > DangerRatio ? menuHUD.hud_bar_life_yellow : menuHUD.hud_bar_life_red;
			mc_healthBar.Bitmap.ScaleX = _healthPercent;
			KillInDangerTweens();
			bool inDanger = _isAlive && _healthPercent <= DangerRatio;
			mc_pulse.Visible = inDanger;
			if (inDanger)
				tween_danger = TweenLite.To(mc_pulse, isHalfSpeed ? 1000 : 500, new TweenLiteArgs { alpha = 0.3f, repeat = -1, yoyo = true });
		}

		public void KillInDangerTweens()
		{
			tween_danger?.Kill();
			tween_danger = null;
			mc_pulse.Alpha = 1f;
		}

		protected virtual void RefreshDeathDisplay()
		{
			mc_death.Visible = !_isAlive;
			mc_border.Visible = _isAlive;
			mc_portrait.Alpha = _isAlive ? 1f : 0.5f;
			if (!_isAlive)
			{
				KillInDangerTweens();
				mc_pulse.Visible = false;
			}
		}

		public void ShowReviveLabel(bool show)
		{
			tf_revive.Visible = show;
		}

		/// <summary>
		/// The hero's portrait, else its element's placeholder.
		/// </summary>
		protected virtual async void LoadPortrait()
		{
			ImageLoadingResult result = await mc_portrait.Load(_portrait);
			tf_debug.Visible = !result.Success;
			if (!result.Success)
				await mc_portrait.Load(string.Format("{0}placeholder/default_{1}.png", "heroPortraits/", Element.ToString().ToLower()));
		}

		/// <summary>
		/// One icon for each buff and debuff instance the component holds (legendary ones with them).
		/// </summary>
		public virtual void RefreshBuffs(BuffComponent buffs)
		{
			BuffList.Clear();
			DebuffList.Clear();
			_buffDataByInstance.Clear();
			mc_buffsHolder.RemoveAllChildren();
			if (buffs == null)
				return;
			foreach (KeyValuePair<BuffData, List<BuffInstance>> buff in buffs.Buffs)
			{
				List<BuffInstance> list = (buff.Key.Type & BuffTypeExtensions.Debuffs) != 0 ? DebuffList : (buff.Key.Type & BuffTypeExtensions.Buffs) != 0 ? BuffList : null;
				if (list == null || string.IsNullOrEmpty(buff.Key.Icon))
					continue;
				foreach (BuffInstance instance in buff.Value)
				{
					list.Add(instance);
					_buffDataByInstance[instance] = buff.Key;
					ImageLoaderBase icon = new ImageLoaderBase(IconSize, IconSize) { Name = "mc_buff" + mc_buffsHolder.NumChildren, X = mc_buffsHolder.NumChildren * IconSize };
					icon.ImagePath = buff.Key.Icon;
					mc_buffsHolder.AddChild(icon);
				}
			}
		}

		/// <summary>
		/// Each timed icon fades as its time runs out.
		/// </summary>
		public void UpdateBuffProgress()
		{
			int index = 0;
			foreach (BuffInstance instance in BuffList)
				Fade(index++, instance);
			foreach (BuffInstance instance in DebuffList)
				Fade(index++, instance);
		}

		void Fade(int index, BuffInstance instance)
		{
			if (index >= mc_buffsHolder.NumChildren || instance.Duration == null || instance.RemainingTime == null || instance.Duration.Value.Seconds <= 0)
				return;
			mc_buffsHolder.GetChildAt(index).Alpha = instance.RemainingTime.Value.Seconds / instance.Duration.Value.Seconds;
		}
	}
}
