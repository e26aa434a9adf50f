// Stand-in for the engine's baking: a component whose data is baked to a file in the editor.
namespace Ixtarex.Engine
{
	public interface IBakeable
	{
		bool UseBaseFileName { get; set; }

		void Bake();
	}
}
