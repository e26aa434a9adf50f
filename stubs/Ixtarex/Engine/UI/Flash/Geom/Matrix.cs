// Stand-in for the engine's Flash UI runtime: a 2D transform (scale then translation).
namespace Ixtarex.Engine.UI.Flash.Geom
{
	public class Matrix
	{
		public float ScaleX { get; set; } = 1f;
		public float ScaleY { get; set; } = 1f;
		public float TranslateX { get; set; }
		public float TranslateY { get; set; }
		// The skews (Flash's b and c): kept, not applied by the stand-in's transforms.
		public float M12 { get; set; }
		public float M21 { get; set; }
		public float M11 { get { return ScaleX; } set { ScaleX = value; } }
		public float M22 { get { return ScaleY; } set { ScaleY = value; } }

		public static Matrix Identity => new Matrix();

		public static Matrix TranslationMatrix(Vector3 translation)
		{
			return new Matrix { TranslateX = translation.X, TranslateY = translation.Y };
		}

		public static Matrix ScaleMatrix(Vector3 scale)
		{
			return new Matrix { ScaleX = scale.X, ScaleY = scale.Y };
		}

		public static Matrix ScaleTranslationMatrix(Vector3 scale, Vector3 translation)
		{
			return new Matrix { ScaleX = scale.X, ScaleY = scale.Y, TranslateX = translation.X, TranslateY = translation.Y };
		}

		public static float Deg2Rad(float degrees)
		{
			return degrees * (float)System.Math.PI / 180f;
		}

		public Matrix Inverse()
		{
			return new Matrix { ScaleX = 1f / ScaleX, ScaleY = 1f / ScaleY, TranslateX = -TranslateX / ScaleX, TranslateY = -TranslateY / ScaleY };
		}

		public static Vector2 operator *(Matrix m, Vector2 p) => m.Transform(p);

		public Vector2 Transform(Vector2 p)
		{
			return new Vector2(p.X * ScaleX + TranslateX, p.Y * ScaleY + TranslateY);
		}
	}
}
