// Stand-in for the engine's animation: binds animation files to a model (nothing is animated); it keeps its files
// and the kinds of track they have.
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	public class AnimationBinderComponent : Component, IAnimator
	{
		public List<string> Filenames { get; set; } = new List<string>();

		// The clips of the bound files (none are read here: those added), the one playing and whether it loops.
		public List<string> Clips { get; } = new List<string>();

		public event System.EventHandler<Ixtarex.Engine.UI.VFX.AnimatorEventArgs> EventHandlers;

		public void RaiseEvent(string name) => EventHandlers?.Invoke(this, new Ixtarex.Engine.UI.VFX.AnimatorEventArgs(name));

		public int CurrentClip { get; set; } = -1;

		public bool Loop { get; set; }

		public int GetClipIndex(string name) => Clips.IndexOf(name);

		public HashSet<glitch.collada.SChannel.Type> TrackTypes { get; } = new HashSet<glitch.collada.SChannel.Type>();

		public bool HasAnimationTrackOfType(glitch.collada.SChannel.Type type) => TrackTypes.Contains(type);
	}
}
