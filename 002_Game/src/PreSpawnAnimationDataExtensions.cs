using System.Collections.Generic;
using Ixtarex.Engine;
using Newtonsoft.Json;

namespace Game
{
	/// <summary>
	/// The animation groups of an animation index file (group name to its animations, in Morpheme
	/// index order), for the choice lists of a pre-spawn animation node.
	/// </summary>
	static class PreSpawnAnimationDataExtensions
	{
		private static Dictionary<string, List<string>> ReadAnimationFile(string animationFile)
		{
			string json = string.IsNullOrEmpty(animationFile) ? null : AssetStream.ReadAllText(animationFile, false);
			return string.IsNullOrEmpty(json) ? new Dictionary<string, List<string>>() : JsonConvert.DeserializeObject<Dictionary<string, List<string>>>(json);
		}

		public static Dictionary<string, string> GetAnimationSets(this IPreSpawnAnimationData data, string animationFile)
		{
			var values = new Dictionary<string, string> { { "(None)", "" } };
			foreach (string group in ReadAnimationFile(animationFile).Keys)
			{
				values[group] = group;
			}
			return values;
		}

		// The animations of the group with their Morpheme index; the bind pose is not one.
		public static Dictionary<string, int> GetAnimationNames(this IPreSpawnAnimationData data, string animationFile, string animationGroup)
		{
			var values = new Dictionary<string, int>();
			if (animationGroup != null && ReadAnimationFile(animationFile).TryGetValue(animationGroup, out List<string> animations))
			{
				for (int i = 0; i < animations.Count; i++)
				{
					if (animations[i] != "bind_pose" && !values.ContainsKey(animations[i]))
					{
						values.Add(animations[i], i);
					}
				}
			}
			return values;
		}
	}
}
