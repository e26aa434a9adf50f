using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The sounds of a skill: its sequence plays them at the owner (or a target), and stops them
	/// by label.
	/// </summary>
	[Component("Skills/Skill Sound", false)]
	public class SkillSoundComponent : SkillEffectComponent
	{
		readonly List<SoundEmitter> playing = new List<SoundEmitter>();

		[SkillSoundMethod]
		public void PlaySound(string name, GameObject source = null)
		{
			SoundEmitter emitter = World.Audio?.PlaySound(name, source ?? SkillOwner);
			if (emitter != null)
				playing.Add(emitter);
		}

		[SkillSoundMethod]
		public void StopSound(string name)
		{
			foreach (SoundEmitter emitter in playing.Where(e => e.Label == name).ToList())
			{
				emitter.Stop();
				playing.Remove(emitter);
			}
		}

		public override void OnStop()
		{
			base.OnStop();
			foreach (SoundEmitter emitter in playing)
				emitter.Stop();
			playing.Clear();
		}
	}
}
