// Stand-in for the engine runtime's input: a game input that devices feed and that takes in
// what it was fed once a frame.
namespace Ixtarex.Engine.Input
{
	public interface IBindableInput
	{
		void Commit();
	}
}
