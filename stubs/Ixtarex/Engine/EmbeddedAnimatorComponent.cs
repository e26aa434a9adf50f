// Stand-in for the engine's animation: the animator embedded in an imported model (nothing is animated); it keeps
// the clip chosen and raises the events it is given. The model's clips are not read here: they are the ones set.
using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.VFX;

namespace Ixtarex.Engine
{
	public class EmbeddedAnimatorComponent : Component, IAnimator
	{
		public event EventHandler<AnimatorEventArgs> EventHandlers;

		public List<string> Clips { get; } = new List<string>();

		public int CurrentClip { get; set; } = -1;

		public bool Loop { get; set; }

		// The clip chosen by its name (setting an unknown name adds it to the clips, as the model would hold it).
		public string CurrentClipName
		{
			get => CurrentClip >= 0 && CurrentClip < Clips.Count ? Clips[CurrentClip] : null;
			set
			{
				if (value == null) { CurrentClip = -1; return; }
				if (!Clips.Contains(value)) Clips.Add(value);
				CurrentClip = Clips.IndexOf(value);
				Time = 0f;
			}
		}

		// How far the current clip has played, in seconds (nothing advances it here: it is what was set).
		public float Time { get; set; }

		public int GetClipIndex(string name) => Clips.IndexOf(name);

		// The kinds of track of its clips (none read from the model here: those added).
		public HashSet<glitch.collada.SChannel.Type> TrackTypes { get; } = new HashSet<glitch.collada.SChannel.Type>();

		public bool HasAnimationTrackOfType(glitch.collada.SChannel.Type type) => TrackTypes.Contains(type);

		// Advances the animation by a time (nothing to advance here).
		public void FakeUpdate(float seconds)
		{
		}

		public void RaiseEvent(string name) => EventHandlers?.Invoke(this, new AnimatorEventArgs(name));
	}
}
