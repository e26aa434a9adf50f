// Stand-in for the engine namespace Ixtarex.Engine.Math, which files import.
namespace Ixtarex.Engine.Math
{
}
