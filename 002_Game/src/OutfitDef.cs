using System;
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// An outfit the player owns: the element it is set to, the elements it was unlocked for and
	/// its level for each element.
	/// </summary>
	public class OutfitDef
	{
		public string OutfitID { get; set; }

		/// <summary>
		/// The element the outfit is set to now.
		/// </summary>
		public Element Element { get; set; }

		public List<Element> UnlockedElements { get; set; } = new List<Element>();

		public Dictionary<Element, int> Levels { get; set; } = new Dictionary<Element, int>();

		public void SetElement(Element element)
		{
			Element = element;
		}

		// Unlocks the outfit for the element it is set to.
		public void AddToUnlocked()
		{
			if (!UnlockedElements.Contains(Element))
				UnlockedElements.Add(Element);
		}

		public bool IsUnlocked(Element element)
		{
			return UnlockedElements.Contains(element);
		}

		// 0 for an element the outfit has no level for.
		public int GetLevel(Element element)
		{
			int level;
			return Levels.TryGetValue(element, out level) ? level : 0;
		}

		public void SetLevel(Element element, int level)
		{
			Levels[element] = level;
		}
	}
}
