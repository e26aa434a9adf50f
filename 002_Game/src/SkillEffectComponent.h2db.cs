using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Templates;

namespace Game
{
	public partial class SkillEffectComponent
	{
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
	}
}
