// Stand-in for the engine's JSON data helpers (Ixtarex.JsonData): the namespace that files
// import; none of its members is called.
namespace Ixtarex.JsonData
{
}
