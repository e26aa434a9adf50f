using System;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;

namespace UserInterface.Controls.CommonMisc
{
	/// <summary>
	/// A number picker of the debug screens: its label, the value with its unit, and the arrows
	/// that take Step off or add it, kept between Minimum and Maximum.
	/// </summary>
	public class NumericUpDown : Sprite
	{
		private float _value;
		private string _unit;
		private TextBase tf_label;
		private TextBase tf_value;
		private SimpleButton btn_down;
		private SimpleButton btn_up;

		public float Minimum { get; private set; }
		public float Maximum { get; private set; }
		public float Step { get; private set; }

		/// <summary>Told the new value and the one before it each time the value changes.</summary>
		public Action<float, float> OnChange { get; set; }

		public float Value
		{
			get { return _value; }
			set
			{
				float prevValue = _value;
				_value = Math.Max(Minimum, Math.Min(Maximum, value));
				RefreshText();
				if (_value != prevValue)
					OnChange?.Invoke(_value, prevValue);
			}
		}

		public string Unit
		{
			get { return _unit; }
			set
			{
				_unit = value;
				RefreshText();
			}
		}

		public NumericUpDown(float minimum, float maximum, float step, string label, float value, string unit = "")
		{
			Minimum = minimum;
			Maximum = maximum;
			Step = step;

			tf_label = new TextBase();
			tf_label.Name = "tf_label";
			tf_label.Text = label;
			tf_label.Width = 300f;
			AddChild(tf_label);

			btn_down = new SimpleButton(commonButton.btn_left_arrow);
			btn_down.Name = "btn_down";
			btn_down.X = 300f;
			btn_down.TouchEnd += (sender, e) => Value -= Step;
			AddChild(btn_down);

			tf_value = new TextBase();
			tf_value.Name = "tf_value";
			tf_value.X = 400f;
			tf_value.Width = 200f;
			AddChild(tf_value);

			btn_up = new SimpleButton(commonButton.btn_right_arrow);
			btn_up.Name = "btn_up";
			btn_up.X = 600f;
			btn_up.TouchEnd += (sender, e) => Value += Step;
			AddChild(btn_up);

			_unit = unit;
			Value = value;
		}

		private void RefreshText()
		{
			if (tf_value != null)
			{
				tf_value.Text = _value + (_unit ?? "");
			}
		}
	}
}
