using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// A character's skin for one element: the values it gives the materials when the character (or
	/// what belongs to it) is of that element, in gameplay or in the menus.
	/// </summary>
	[Component("Graphics/Character Elemental Skin", false)]
	public class CharacterElementalSkinComponent : SkinComponent
	{
		public Element Element { get; set; }

		// The skin of the gameplay's visuals (else the menus').
		public bool Gameplay { get; set; } = true;
	}
}
