// Stand-in for the engine's UI: a tag (a label shown above an object; nothing is drawn).
namespace Ixtarex.Engine
{
	public class TagComponent : Component
	{
		public string Text { get; set; }
	}
}
