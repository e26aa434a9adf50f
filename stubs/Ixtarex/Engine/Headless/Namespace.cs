// Stand-in for the engine runtime's headless (server without renderer) helpers: the namespace
// that files import; none of its members is called.
namespace Ixtarex.Engine.Headless
{
}
