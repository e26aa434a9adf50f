// Stand-in for the engine's Flash UI runtime: an axis-aligned rectangle.
namespace Ixtarex.Engine.UI.Flash.Geom
{
	public struct Rectangle
	{
		public float X;
		public float Y;
		public float Width;
		public float Height;

		public static readonly Rectangle Invalid = new Rectangle(float.MaxValue, float.MaxValue, -float.MaxValue, -float.MaxValue);

		public Rectangle(float x, float y, float width, float height)
		{
			X = x;
			Y = y;
			Width = width;
			Height = height;
		}

		public float Left { get { return X; } set { Width += X - value; X = value; } }
		public float Top { get { return Y; } set { Height += Y - value; Y = value; } }
		public float Right { get { return X + Width; } set { Width = value - X; } }
		public float Bottom { get { return Y + Height; } set { Height = value - Y; } }
		public Vector2 Center => new Vector2(X + Width * 0.5f, Y + Height * 0.5f);
		public Vector2 Size => new Vector2(Width, Height);
		public bool IsValid => Width >= 0 && Height >= 0;

		public static bool operator ==(Rectangle a, Rectangle b) => a.X == b.X && a.Y == b.Y && a.Width == b.Width && a.Height == b.Height;
		public static bool operator !=(Rectangle a, Rectangle b) => !(a == b);

		public override bool Equals(object obj) => obj is Rectangle r && r == this;
		public override int GetHashCode() => System.HashCode.Combine(X, Y, Width, Height);

		public bool ContainsPoint(Vector2 p)
		{
			return p.X >= Left && p.X <= Right && p.Y >= Top && p.Y <= Bottom;
		}

		public bool ContainsPoint(Vector2 p, float extendRight, float extendLeft)
		{
			return p.X >= Left - extendLeft && p.X <= Right + extendRight && p.Y >= Top && p.Y <= Bottom;
		}

		/// <summary>Grows this rectangle to hold the point (x, y).</summary>
		public void Expand(float x, float y)
		{
			Expand(new Rectangle(x, y, 0f, 0f));
		}

		/// <summary>Grows this rectangle to hold the other one; an invalid one adds nothing.</summary>
		public void Expand(Rectangle other)
		{
			if (!other.IsValid)
				return;
			if (!IsValid)
			{
				this = other;
				return;
			}
			float l = System.Math.Min(Left, other.Left), t = System.Math.Min(Top, other.Top);
			float r = System.Math.Max(Right, other.Right), b = System.Math.Max(Bottom, other.Bottom);
			X = l; Y = t; Width = r - l; Height = b - t;
		}
	}
}
