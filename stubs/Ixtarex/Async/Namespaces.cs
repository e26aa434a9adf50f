// Stand-in for the engine's async helpers (Ixtarex.Async): the namespaces that files import; none
// of their members is called.
namespace Ixtarex.Async
{
}

namespace Ixtarex.Async.Extensions
{
}
