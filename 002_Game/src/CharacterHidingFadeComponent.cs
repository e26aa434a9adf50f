using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// How visible a hidden character is drawn: each source that hides it (a skill, a bush) asks
	/// for an opacity, and the lowest one asked wins; with none the character is fully visible.
	/// </summary>
	[Component("Game Specific/Character Hiding Fade")]
	public class CharacterHidingFadeComponent : Component
	{
		readonly Dictionary<object, float> targets = new Dictionary<object, float>();

		public float Opacity => targets.Count == 0 ? 1f : targets.Values.Min();

		public void AddTarget(object source, float opacity)
		{
			targets[source] = opacity;
		}

		public void RemoveTarget(object source)
		{
			targets.Remove(source);
		}
	}
}
