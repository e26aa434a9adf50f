/*
 * Pre-spawn animation kinds; Skill reveals a node's skill-animation settings.
 */
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Newtonsoft.Json;

namespace Game
{
	public enum PreSpawnAnimation
	{ 
		Cast,
		Skill,
	}
}
