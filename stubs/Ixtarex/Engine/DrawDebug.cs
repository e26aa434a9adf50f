// Stand-in for the engine's debug drawing: lines, circles and polygons drawn over the scene (nothing is drawn here).
namespace Ixtarex.Engine
{
	public static class DrawDebug
	{
		public static void DrawLine(Vector3 start, Vector3 end, Color color)
		{
		}

		public static void DrawLine(Line3 line, Color color)
		{
		}

		public static void DrawCircle(Vector3 center, float radius, Color color)
		{
		}

		public static void DrawPoly(Vector3 a, Vector3 b, Vector3 c, Vector3 d, Color color, bool filled = false)
		{
		}
	}
}
