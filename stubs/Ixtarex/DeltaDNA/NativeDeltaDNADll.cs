// Stand-in for the analytics SDK binding's marker class (Ixtarex.DeltaDNA).
namespace Ixtarex.DeltaDNA
{
	public class NativeDeltaDNADll
	{
	}
}
