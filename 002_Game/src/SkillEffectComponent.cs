using System;
using System.Collections.Generic;
using Game.Util;
using Ixtarex.Engine;
using Ixtarex.Templates;

namespace Game
{
	/// <summary>
	/// The base of a skill's effects (damage, heal, buff, movement, ...): an effect sits on the
	/// skill's object, and works for the skill's owner on the targets the skill's sequence hands it.
	/// </summary>
	public class SkillEffectComponent : Component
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

		// The game's tables for the effects that read them (buffs, equations).
		protected GameDatabase gameDatabase => World.GetGameDatabase();

		/// <summary>
		/// A target is a gameplay object still in play, and not a dead character.
		/// </summary>
		protected bool IsValidTarget(GameObject target)
		{
			return target.IsValidGameplayObject() && target.GetComponent<CharacterComponent>()?.IsDead != true;
		}

		/// <summary>
		/// The values a skill's template sets, by their path: the objects' names from the template's
		/// root, then the property, as "Skill.Cooldown" or "Skill1Generic.Condition2.Duration_s".
		/// </summary>
		public static Dictionary<string, object> GetTemplateConstants(World world, TObject template)
		{
			var constants = new Dictionary<string, object>();
			if (template != null)
				AddTemplateConstants(template, null, constants);
			return constants;
		}

		static void AddTemplateConstants(TNode node, string path, Dictionary<string, object> constants)
		{
			foreach (TNode child in node.ExtendedNodes())
			{
				string name = child.Name.Name;
				if (string.IsNullOrEmpty(name))
					continue;
				if (name.StartsWith("/"))
				{
					string childPath = name.Substring(1).Replace('/', '.');
					AddTemplateConstants(child, path == null ? childPath : path + "." + childPath, constants);
				}
				else
				{
					object value = child.Value ?? child.Base?.Value;
					if (value != null && (value is string || value.GetType().IsPrimitive))
						constants[path == null ? name : path + "." + name] = value;
				}
			}
		}

		protected static int osm(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level)
		{
			return __ne3d4c169e652bd281002979e(fastTokenKey, level);
		}
	}
}
