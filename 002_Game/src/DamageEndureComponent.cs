using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The damage a character endured for now (taken later, or healed away): the HUD marks it on
	/// the health bar.
	/// </summary>
	[Component("Gameplay/Damage Endure")]
	public class DamageEndureComponent : Component
	{
		public float EnduredDamage { get; set; }
	}
}
