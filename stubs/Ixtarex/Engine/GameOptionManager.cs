// Stand-in for the engine's option manager: the startup stage the application reached (kept for the next run) and the device's options by name.
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	public static class GameOptionManager
	{
		public static int StageReached { get; private set; }

		public static Dictionary<string, double> Options { get; } = new Dictionary<string, double>();

		public static int GetStageApplicationReachedTo() => StageReached;

		public static void MarkApplicationReachedToStage(int stage) => StageReached = stage;

		public static double GetOptionFloat(string name) => Options.TryGetValue(name, out double value) ? value : 0.0;
	}
}
