using Game;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Components;

namespace UserInterface.Menus.Inventory.Controls
{
	/// <summary>
	/// A row of a champion's stats: the stat's name and its value, with the modifier ("+30") when
	/// there is one.
	/// </summary>
	public class ChampionStatItem : Sprite
	{
		protected NineSliceBase mc_background;
		protected TextBase tf_statName;
		protected TextBase tf_statValue;

		private float _statValue;
		private float _statModifier;

		public Stats.Type StatType { get; set; }

		/// <summary>
		/// The area the row answers touches in, once a subclass sets it (its whole background);
		/// until then the row's own bounds.
		/// </summary>
		public Rectangle? HitBounds { get; set; }

		public string StatName
		{
			get { return tf_statName.Text; }
			set { tf_statName.Text = value; }
		}

		public float StatValue
		{
			get { return _statValue; }
			set
			{
				_statValue = value;
				RefreshValue();
			}
		}

		public float StatModifier
		{
			get { return _statModifier; }
			set
			{
				_statModifier = value;
				RefreshValue();
			}
		}

		public ChampionStatItem() : this(null)
		{
		}

		public ChampionStatItem(string background)
		{
			mc_background = new NineSliceBase(background, 460, 50);
			mc_background.Name = "mc_background";
			AddChild(mc_background);

			tf_statName = new TextBase();
			tf_statName.Name = "tf_statName";
			AddChild(tf_statName);

			tf_statValue = new TextBase();
			tf_statValue.Name = "tf_statValue";
			tf_statValue.X = 300;
			AddChild(tf_statValue);
		}

		private void RefreshValue()
		{
			string unit = StatType.IsPercentageStat() ? "%" : "";
			string value = _statValue.ToString("0.#") + unit;
			if (_statModifier != 0)
			{
				value += (_statModifier > 0 ? " +" : " ") + _statModifier.ToString("0.#") + unit;
			}
			tf_statValue.Text = value;
			RefreshData();
		}

		protected virtual void RefreshData()
		{
		}

		public override Rectangle UpdateLocalBounds()
		{
			return HitBounds ?? base.UpdateLocalBounds();
		}
	}
}
