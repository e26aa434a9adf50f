using Ixtarex.Engine;
using Ixtarex.Sequences;

namespace Game
{
	/// <summary>
	/// The skill that brings a dead ally back (in co-op): the revived character gets back a part
	/// of its health, and the world hears who revived whom.
	/// </summary>
	[Component("Game Specific/Revive Ability Skill")]
	public class ReviveAbilitySkillComponent : SkillComponent
	{
		public static readonly RoutedEvent<AnyRevivedCharacterEventArgs> AnyRevivedCharacterEvent = new RoutedEvent<AnyRevivedCharacterEventArgs>();

		/// <summary>
		/// The part of its health the revived character gets back.
		/// </summary>
		public float RevivedHealthRatio { get; set; } = 1f;

		[Scriptable]
		public bool ReviveCharacter(GameObject character)
		{
			HealthComponent health = character?.GetComponent<HealthComponent>();
			if (health == null || health.Alive)
				return false;
			health.Amount = health.Max * RevivedHealthRatio;
			World.RaiseEvent(AnyRevivedCharacterEvent, new AnyRevivedCharacterEventArgs { Reviver = SkillOwner, Revived = character });
			return true;
		}
	}
}
