using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// An area of effect placed in the level; characters keep the zones they stand in.
	/// </summary>
	public class ZoneComponent : Component
	{
	}
}
