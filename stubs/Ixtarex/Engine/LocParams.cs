// Stand-in for the engine runtime's localization: the options of one formatting (none are used
// by the stand-in's formatter).
namespace Ixtarex.Engine
{
	public class LocParams
	{
	}
}
