using System;
using Ixtarex.Engine.UI.Controls;

namespace UserInterface.Components
{
	/// <summary>
	/// A bar of two images: the fill is cut to Percent (0 to 1) of the background's width; a label
	/// sits above it.
	/// </summary>
	public class ProgressBar : Control
	{
		private float percent;

		public BitmapBase AssetBackground { get; private set; }
		public BitmapBase AssetFill { get; private set; }
		public TextBase TextfieldLabel { get; private set; }

		public string Label
		{
			get { return TextfieldLabel.Text; }
			set { TextfieldLabel.Text = value; }
		}

		public float Percent
		{
			get { return percent; }
			set
			{
				percent = Math.Max(0f, Math.Min(1f, value));
				AssetFill.ScaleX = percent;
			}
		}

		public ProgressBar(string background, string fill, float percent = 0f)
		{
			AssetBackground = new BitmapBase(background) { Name = "mc_background" };
			AddChild(AssetBackground);
			AssetFill = new BitmapBase(fill) { Name = "mc_fill" };
			AddChild(AssetFill);
			TextfieldLabel = new TextBase { Name = "tf_label" };
			AddChild(TextfieldLabel);
			Percent = percent;
		}

		/// <summary>What the fill shows of the bar: the fill's image, cut to Percent.</summary>
		public Ixtarex.Engine.UI.Flash.Display.Sprite AssetMask => AssetFill;

		/// <summary>Lays one more fill image over the bar (a second colour), cut to the same Percent.</summary>
		public void AddFill(string fill)
		{
			var extra = new BitmapBase(fill) { Name = "mc_fill" + NumChildren };
			extra.Bitmap.Width = AssetFill.Bitmap.Width;
			extra.Bitmap.Height = AssetFill.Bitmap.Height;
			extra.ScaleX = percent;
			AddChildAt(extra, GetChildIndex(TextfieldLabel));
			AssetFill = extra;
		}

		public void SetSize(float width, float height)
		{
			AssetBackground.Bitmap.Width = AssetFill.Bitmap.Width = width;
			AssetBackground.Bitmap.Height = AssetFill.Bitmap.Height = height;
			TextfieldLabel.Width = width;
		}
	}
}
