// Stand-in for the engine's cinematics: a cinematic's clips and its tracks (each animates a property of an
// object); the cinematic files are not read here, so it holds what is added.
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	public class Cinematic
	{
		public class Clip
		{
			public string Name { get; set; }
		}

		public class TrackProperty
		{
			public object Instance { get; set; }

			public string Name { get; set; }
		}

		public class Track
		{
			public TrackProperty Property { get; set; }
		}

		public List<Clip> Clips { get; } = new List<Clip>();

		public List<Track> AllTracks { get; } = new List<Track>();
	}
}
