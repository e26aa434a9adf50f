using Game;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;

namespace UserInterface.Menus.PowerUp.Controls
{
	/// <summary>
	/// A stat row of a power-up: the stat's name and value and, after an arrow, its value once
	/// powered up; a powered-up value of int.MinValue (or PowerUpStat.INVALID_VALUE) hides the
	/// arrow and the new value. A string set after the value is shown in its place.
	/// </summary>
	public class PowerUpStatItem : Sprite
	{
		private float _statValue;
		private float _statPoweredUp = PowerUpStat.INVALID_VALUE;

		public TextBase StatNameAsset { get; private set; }
		public TextBase StatValueAsset { get; private set; }
		public TextBase StatPoweredUpAsset { get; private set; }
		public BitmapBase ArrowAsset { get; private set; }

		public Stats.Type StatType { get; set; }

		// A substat the last upgrade raised.
		public bool HasIncreased { get; set; }

		public string StatName
		{
			get { return StatNameAsset.Text; }
			set { StatNameAsset.Text = value; }
		}

		public float StatValue
		{
			get { return _statValue; }
			set
			{
				_statValue = value;
				StatValueAsset.Text = value.ToString("0.#");
			}
		}

		public string StatValueStr
		{
			get { return StatValueAsset.Text; }
			set { StatValueAsset.Text = value; }
		}

		public float StatPoweredUp
		{
			get { return _statPoweredUp; }
			set
			{
				_statPoweredUp = value;
				bool shown = value != PowerUpStat.INVALID_VALUE;
				StatPoweredUpAsset.Visible = ArrowAsset.Visible = shown;
				StatPoweredUpAsset.Text = shown ? value.ToString("0.#") : "";
			}
		}

		public string StatPoweredUpStr
		{
			get { return StatPoweredUpAsset.Text; }
			set { StatPoweredUpAsset.Text = value; }
		}

		public PowerUpStatItem() : this(443f, 74f)
		{
		}

		public PowerUpStatItem(float width, float height)
		{
			StatNameAsset = new TextBase();
			StatNameAsset.Name = "tf_statName";
			StatNameAsset.Width = width * 0.5f;
			AddChild(StatNameAsset);

			StatValueAsset = new TextBase();
			StatValueAsset.Name = "tf_statValue";
			StatValueAsset.X = width * 0.5f;
			AddChild(StatValueAsset);

			ArrowAsset = new BitmapBase(Assets.commonIcons.icon_simple_arrow);
			ArrowAsset.Name = "mc_arrow";
			ArrowAsset.X = width * 0.7f;
			ArrowAsset.Visible = false;
			AddChild(ArrowAsset);

			StatPoweredUpAsset = new TextBase();
			StatPoweredUpAsset.Name = "tf_statPoweredUp";
			StatPoweredUpAsset.X = width * 0.8f;
			StatPoweredUpAsset.Visible = false;
			AddChild(StatPoweredUpAsset);
		}
	}
}
