// Stand-in for the engine's P3D helpers (Ixtarex.P3D): the namespace that files import; none of
// its members is called.
namespace Ixtarex.P3D
{
}
