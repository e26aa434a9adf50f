using System;
using System.Collections.Generic;
using Game.Util;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The base of a skill's effects (damage, heal, buff, movement, ...): an effect sits on the
	/// skill's object, and works for the skill's owner on the targets the skill's sequence hands it.
	/// </summary>
	public partial class SkillEffectComponent : Component
	{
		ApplicationRole applicationRole;

		public SkillComponent Skill => GetComponent<SkillComponent>() ?? GameObject?.Parent?.GetComponent<SkillComponent>();

		public GameObject SkillOwner => Skill?.SkillOwner;

		public CharacterComponent Character => SkillOwner?.GetComponent<CharacterComponent>();

		public ApplicationRole ApplicationRole => applicationRole ?? (applicationRole = new ApplicationRole(World));

		public bool Started => IsStarted;

		/// <summary>
		/// Whether the effect is still at work (the skill waits for it before it ends).
		/// </summary>
		public virtual bool EffectInProgress => false;

		/// <summary>
		/// A target is a gameplay object still in play, and not a dead character.
		/// </summary>
		protected bool IsValidTarget(GameObject target)
		{
			return target.IsValidGameplayObject() && target.GetComponent<CharacterComponent>()?.IsDead != true;
		}

		protected static int osm(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level)
		{
			return __ne3d4c169e652bd281002979e(fastTokenKey, level);
		}
	}
}
