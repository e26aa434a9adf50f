// Stand-in for the engine's audio: plays sounds and makes emitters (nothing is heard); it keeps what plays.
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	public class AudioComponent : Component
	{
		public List<SoundEmitter> Emitters { get; } = new List<SoundEmitter>();

		// Loads the sound banks of the packs (no sound is played here).
		public bool PacksLoaded { get; private set; }

		public void LoadPacks() => PacksLoaded = true;

		// The reverb preset that replaces the level's (null: the level's own).
		public string ReverbOverride { get; private set; }

		public void OverrideReverb(string preset) => ReverbOverride = preset;

		public void RemoveReverbOverride() => ReverbOverride = null;

		public SoundEmitter PlaySound(string label, GameObject source = null)
		{
			SoundEmitter emitter = CreateEmitter(label, source?.WorldPosition ?? Vector3.Zero);
			emitter.Play();
			return emitter;
		}

		public SoundEmitter PlaySound(string label, Vector3 position)
		{
			SoundEmitter emitter = CreateEmitter(label, position);
			emitter.Play();
			return emitter;
		}

		// An emitter of the UI, at no place; disposeOnStop is the engine's (the stand-in's emitters
		// stay until disposed).
		public SoundEmitter CreateEmitter(string label, bool disposeOnStop = false) => CreateEmitter(label, Vector3.Zero);

		public SoundEmitter CreateEmitter(string label, Vector3 position, float minDistance = -1, float maxDistance = -1, bool loop = false, float volume = -1, bool autoDispose = true)
		{
			var emitter = new SoundEmitter(label, position);
			Emitters.Add(emitter);
			emitter.Disposed += e => Emitters.Remove(e);
			return emitter;
		}
	}
}
