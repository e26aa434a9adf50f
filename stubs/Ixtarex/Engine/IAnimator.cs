// Stand-in for the engine's animation: something that plays animations on an object.
namespace Ixtarex.Engine
{
	public interface IAnimator
	{
	}
}
