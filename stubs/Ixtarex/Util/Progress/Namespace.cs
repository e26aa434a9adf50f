// Stand-in for the engine namespace Ixtarex.Util.Progress, which files import; none of its members is called.
namespace Ixtarex.Util.Progress
{
}
