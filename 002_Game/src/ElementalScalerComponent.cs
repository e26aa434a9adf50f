using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The elements' wheel: each element has the advantage over the one it beats (fire over
	/// nature, nature over water, water over fire; light and dark over each other).
	/// </summary>
	public class ElementalScalerComponent : Component
	{
		static readonly Dictionary<Element, Element[]> beats = new Dictionary<Element, Element[]>
		{
			{ Element.Fire, new[] { Element.Nature } },
			{ Element.Nature, new[] { Element.Water } },
			{ Element.Water, new[] { Element.Fire } },
			{ Element.Light, new[] { Element.Dark } },
			{ Element.Dark, new[] { Element.Light } },
		};

		static ElementalRelation GetRelation(Element attacker, Element defender)
		{
			if (beats.TryGetValue(attacker, out Element[] weaker) && weaker.Contains(defender))
				return ElementalRelation.Advantage;
			if (beats.TryGetValue(defender, out Element[] stronger) && stronger.Contains(attacker))
				return ElementalRelation.Weakness;
			return ElementalRelation.Neutral;
		}

		/// <summary>
		/// The element with the most advantages less weaknesses against these enemies;
		/// Element.Count when none gains, or when two gain as much.
		/// </summary>
		public static Element FindBestElement(List<Element> enemies)
		{
			var scores = beats.Keys
				.Select(e => new { Element = e, Score = enemies.Sum(x => GetRelation(e, x) == ElementalRelation.Advantage ? 1 : GetRelation(e, x) == ElementalRelation.Weakness ? -1 : 0) })
				.OrderByDescending(x => x.Score)
				.ToList();
			if (scores.Count == 0 || scores[0].Score <= 0 || (scores.Count > 1 && scores[1].Score == scores[0].Score))
				return Element.Count;
			return scores[0].Element;
		}
	}
}
