// Stand-in for the engine's Flash UI runtime: how a text field keeps its text inside its box.
namespace Ixtarex.Engine.UI.Flash.Text
{
	public enum AntiSpillType
	{
		Off,
		Shrink,
		Clip,
		NoClipCenter,
		Simple,
		Complex,
		Aggressive,
		Positive,
		Streched,
		ForRtl,
		AA,
		None = Off,
		NORMAL = Off,
		Normal = Off,
		CLIP = Clip
	}
}
