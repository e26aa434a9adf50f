// Stand-in for the engine's animation: binds animation files to a model (nothing is animated); it keeps its files
// and the kinds of track they have.
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	public class AnimationBinderComponent : Component, IAnimator
	{
		public List<string> Filenames { get; set; } = new List<string>();

		public HashSet<glitch.collada.SChannel.Type> TrackTypes { get; } = new HashSet<glitch.collada.SChannel.Type>();

		public bool HasAnimationTrackOfType(glitch.collada.SChannel.Type type) => TrackTypes.Contains(type);
	}
}
