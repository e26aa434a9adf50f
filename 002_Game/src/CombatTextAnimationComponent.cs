using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// One step of a combat text's flight: its font, start, bezier and end points, scales and
	/// alphas, easing, duration and delays (milliseconds), and the side it flies to.
	/// </summary>
	public class CombatTextAnimationData
	{
		public string FontName { get; set; } = "BebasNeue";
		public int FontSize { get; set; } = 60;
		public float Duration { get; set; } = 1100;
		public float StartX { get; set; }
		public float StartY { get; set; } = 275;
		public float BezierX { get; set; }
		public float BezierY { get; set; } = 120;
		public float EndX { get; set; }
		public float EndY { get; set; } = 200;
		public float StartScale { get; set; } = 0.9f;
		public float EndScale { get; set; } = 1f;
		public float StartAlpha { get; set; } = 4;
		public float EndAlpha { get; set; } = 0.05f;
		public bool IsBackward { get; set; }
		public CombatTextEasingBehaviorTypes EaseBehavior { get; set; } = CombatTextEasingBehaviorTypes.None;
		public CombatTextEasingTypes EaseType { get; set; }
		// Before the step moves, and after it ends.
		public float PreDelay { get; set; }
		public float Delay { get; set; } = 550;
		// X above 0: to the right, else mirrored to the left.
		public Vector2 Direction { get; set; }

		public CombatTextAnimationData Copy() => (CombatTextAnimationData)MemberwiseClone();

		/// <summary>
		/// The key of a text's steps: its kind, the role of the character hit and of the one who hit.
		/// </summary>
		public static int GetKey(CombatTextType type, CharacterRole target, CharacterRole source)
		{
			return ((int)type * 256 + (int)target) * 256 + (int)source;
		}
	}

	/// <summary>
	/// The combat texts' steps, by key (GetKey of a text's kind and roles), as the level's design
	/// gives them.
	/// </summary>
	[Component("Game Specific/HUD/Combat Text Animation")]
	public class CombatTextAnimationComponent : Component
	{
		public Dictionary<int, List<CombatTextAnimationData>> Animations { get; set; } = new Dictionary<int, List<CombatTextAnimationData>>();

		public bool ContainsKey(int key) => Animations.ContainsKey(key);

		/// <summary>
		/// The key's steps, a copy of each (the HUD sets their direction and delay); none for a key it lacks.
		/// </summary>
		public List<CombatTextAnimationData> GetCombatTextAnimationData(int key)
		{
			List<CombatTextAnimationData> steps = new List<CombatTextAnimationData>();
			if (Animations.TryGetValue(key, out List<CombatTextAnimationData> data))
				foreach (CombatTextAnimationData step in data)
					steps.Add(step.Copy());
			return steps;
		}
	}
}
