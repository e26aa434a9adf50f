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

		// The stages the UI names (the graphics settings read 2: the last run reached the social hub, its settings held).
		public enum ApplicationStages
		{
			SOCIAL_HUB = 2
		}

		public static void MarkApplicationReachedToStage(ApplicationStages stage) => StageReached = (int)stage;

		public static double GetOptionFloat(string name) => Options.TryGetValue(name, out double value) ? value : 0.0;
	}
}
