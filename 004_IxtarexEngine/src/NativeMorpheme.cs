/*
 * Names the native library that the engine's platform-invoke declarations load.
 */
using Ixtarex;

namespace Ixtarex.Engine
{
    internal static class NativeMorpheme
    {
        public const string DllName = "nativemorpheme";
    }
}
