// Stand-in for the engine's math: a curve through keys (x, y), each holding its value (Constant)
// or going straight to the next key (Linear); before the first key and after the last it is flat.
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	public class Curve
	{
		readonly List<KeyValuePair<Vector2, CurveInterpolation>> keys = new List<KeyValuePair<Vector2, CurveInterpolation>>();

		public void Add(Vector2 key, CurveInterpolation interpolation)
		{
			int index = keys.FindIndex(k => k.Key.X > key.X);
			keys.Insert(index < 0 ? keys.Count : index, new KeyValuePair<Vector2, CurveInterpolation>(key, interpolation));
		}

		public float Evaluate(float x)
		{
			if (keys.Count == 0)
				return 0;
			if (x <= keys[0].Key.X)
				return keys[0].Key.Y;
			for (int i = 0; i < keys.Count - 1; i++)
			{
				Vector2 a = keys[i].Key, b = keys[i + 1].Key;
				if (x < b.X)
					return keys[i].Value == CurveInterpolation.Constant || b.X == a.X ? a.Y : a.Y + (b.Y - a.Y) * (x - a.X) / (b.X - a.X);
			}
			return keys[keys.Count - 1].Key.Y;
		}
	}
}
