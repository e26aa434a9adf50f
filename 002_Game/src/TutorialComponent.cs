using System;
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
	public partial class TutorialComponent : Component
	{
		public bool IsTutorialEnabled { get; set; }

		/// <summary>
		/// The level a player goes back to outside a match.
		/// </summary>
		public string DefaultLevel { get; set; }

		public string GetDefaultLevel()
		{
			return DefaultLevel;
		}

		/// <summary>
		/// The sequence files that the tutorial replaces by its own variant, by original path.
		/// </summary>
		public Dictionary<string, string> AltFilenames { get; } = new Dictionary<string, string>();

		/// <summary>
		/// Swaps a sequence file for the tutorial's variant while the tutorial is on.
		/// </summary>
		public void GetAltFilename(ref string filename)
		{
			if (IsTutorialEnabled && filename != null && AltFilenames.TryGetValue(filename, out string alt))
				filename = alt;
		}
	}
}
