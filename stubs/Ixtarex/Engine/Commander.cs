// Stand-in for the engine runtime's commander (the world's command and random source).
namespace Ixtarex.Engine
{
	public class Commander
	{
		public System.Random Random { get; set; } = new System.Random();
	}
}
