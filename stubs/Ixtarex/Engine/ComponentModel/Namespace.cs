// Stand-in for the engine namespace Ixtarex.Engine.ComponentModel, which files import; none of its members is called.
namespace Ixtarex.Engine.ComponentModel
{
}
