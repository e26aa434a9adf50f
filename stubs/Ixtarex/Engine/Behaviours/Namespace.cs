// Stand-in for the engine namespace Ixtarex.Engine.Behaviours, which files import; none of its members is called.
namespace Ixtarex.Engine.Behaviours
{
}
