// Stand-in for the engine runtime's DLC component: only the failure of a pack's download that its
// callers retry on.
namespace Ixtarex.Engine
{
	public class DlcComponent : Component
	{
		public class Exception : System.Exception
		{
			public Exception(string message) : base(message)
			{
			}
		}
	}
}
