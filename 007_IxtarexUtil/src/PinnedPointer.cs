/*
 * Pins an object so the garbage collector cannot move it, hands out its address through an
 * implicit IntPtr conversion, and unpins it on Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Ixtarex.Util
{
    /// <summary>
    /// This class will return a pinned pointer for the given object.
    /// </summary>
    public class PinnedPointer : IDisposable
    {
        private static List<PinnedPointer> pointers = new List<PinnedPointer>();
        private GCHandle handle;

        public PinnedPointer(object obj)
        {
            // Pinning throws an exception for objects that are not blittable, such as ones holding
            // references.
            handle = GCHandle.Alloc(obj, GCHandleType.Pinned);
        }

        public static implicit operator IntPtr(PinnedPointer pinnedPointer)
        {
            // The address stays valid only until Dispose frees the handle.
            return pinnedPointer.handle.AddrOfPinnedObject();
        }

        #region IDisposable Members

        public void Dispose()
        {
            GC.SuppressFinalize(this);
            handle.Free();
        }

        #endregion

        ~PinnedPointer()
        {
        }

        private void CheckForLatentPointers()
        {
            bool anyLatents = pointers.Any();
        }
    }
}
