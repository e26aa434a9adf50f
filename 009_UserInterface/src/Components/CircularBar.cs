namespace UserInterface.Components
{
	/// <summary>
	/// A ring gauge drawn from an image: Ratio (0 to 1) of the ring is shown, from StartAngle
	/// (degrees), turning clockwise or not. MaxValue is the gauge's full value; Layer the order of
	/// the gauges drawn on one another.
	/// </summary>
	public class CircularBar : BitmapBase
	{
		private float _ratio;

		public float StartAngle { get; set; }

		public float MaxValue { get; set; }

		public int Layer { get; set; }

		public bool Clockwise { get; set; } = true;

		public float Ratio
		{
			get { return _ratio; }
			set { _ratio = value < 0f ? 0f : (value > 1f ? 1f : value); }
		}

		/// <summary>The part of the ring shown, in degrees.</summary>
		public float SweepAngle => (Clockwise ? 1f : -1f) * 360f * _ratio;

		public CircularBar(string img, float startAngle, float maxValue, int layer = 0) : base(img)
		{
			StartAngle = startAngle;
			MaxValue = maxValue;
			Layer = layer;
		}
	}
}
