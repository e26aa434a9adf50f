/*
 * Wraps a native physics rig definition behind a disposable managed class. A handle comes back
 * from a native construct call and is stored in one private field. Every query reads that handle,
 * throws ObjectDisposedException once it has been cleared, and otherwise forwards the call and its
 * indices to native code. Struct results come back in one of two ways: returned by value, or
 * written by native code through a pointer to a stack local. Dispose must run to release the
 * handle, because the finalizer only prints a warning.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using Ixtarex;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Declares Cdecl entry points in the nativemorpheme library. Each takes the native rig handle
    /// as its first argument.
    /// </summary>
    internal static class NativePhysicsRigDef
    {
        /// <summary>
        /// Releases the native object behind a handle returned by the construct entry point.
        /// </summary>
        [DllImport ("nativemorpheme", EntryPoint="PhysicsRigDef_Destruct", CallingConvention=CallingConvention.Cdecl)]
        public static extern void DestructNative ( IntPtr self);

        /// <summary>
        /// Builds a native rig definition from an existing native pointer and returns a new handle
        /// for it.
        /// </summary>
        [DllImport ("nativemorpheme", EntryPoint="PhysicsRigDef_Construct", CallingConvention=CallingConvention.Cdecl)]
        public static extern IntPtr ConstructNative ( IntPtr physicsRigDef);

        [DllImport ("nativemorpheme", CallingConvention=CallingConvention.Cdecl)]
        public static extern int PhysicsRigDef_GetNumberOfBones ( IntPtr self);

        /// <summary>
        /// Returns a pointer to a native ANSI string rather than a managed string, so the caller
        /// must marshal it.
        /// </summary>
        [DllImport ("nativemorpheme", CallingConvention=CallingConvention.Cdecl)]
        public static extern IntPtr PhysicsRigDef_GetBoneName_private ( IntPtr self,  int boneIndex);

        /// <summary>
        /// Returns the Transform struct by value, so its managed layout must match what native code
        /// returns.
        /// </summary>
        [DllImport ("nativemorpheme", CallingConvention=CallingConvention.Cdecl)]
        public static extern Transform PhysicsRigDef_GetBoneTransform_private ( IntPtr self,  int boneIndex);

        [DllImport ("nativemorpheme", CallingConvention=CallingConvention.Cdecl)]
        public static extern int PhysicsRigDef_GetNumberOfCapsuleShapes ( IntPtr self,  int boneIndex);

        /// <summary>
        /// Native code writes one capsule into the memory at ret, which must be large enough for a
        /// CapsuleShape.
        /// </summary>
        [DllImport ("nativemorpheme", CallingConvention=CallingConvention.Cdecl)]
        public static extern void PhysicsRigDef_GetCapsule ( IntPtr self,  int boneIndex,  int capsuleIndex,  IntPtr ret);

        [DllImport ("nativemorpheme", CallingConvention=CallingConvention.Cdecl)]
        public static extern int PhysicsRigDef_GetNumberOfBoxShapes ( IntPtr self,  int boneIndex);

        [DllImport ("nativemorpheme", CallingConvention=CallingConvention.Cdecl)]
        public static extern void PhysicsRigDef_GetBox ( IntPtr self,  int boneIndex,  int boxIndex,  IntPtr ret);

        [DllImport ("nativemorpheme", CallingConvention=CallingConvention.Cdecl)]
        public static extern int PhysicsRigDef_GetNumberOfJoints ( IntPtr self);

        /// <summary>
        /// Like the bone name, this returns a raw native string pointer.
        /// </summary>
        [DllImport ("nativemorpheme", CallingConvention=CallingConvention.Cdecl)]
        public static extern IntPtr PhysicsRigDef_GetJointName_private ( IntPtr self,  int jointIndex);

        /// <summary>
        /// Fills the JointData pointed to by ret. Managed code does not check jointIndex.
        /// </summary>
        [DllImport ("nativemorpheme", CallingConvention=CallingConvention.Cdecl)]
        public static extern void PhysicsRigDef_GetJointData_private ( IntPtr self,  int jointIndex,  IntPtr ret);
    }
}


namespace Ixtarex.Engine
{
    // Handcrafted
    public partial class PhysicsRigDef
    {
        /// <summary>
        /// Only assembly-internal code can wrap a native pointer. The wrapper takes ownership of
        /// the handle the native construct call returns, not of the pointer passed in.
        /// </summary>
        internal PhysicsRigDef(IntPtr nativePhysicsRigDef)
        {
            ConstructNative(nativePhysicsRigDef);
        }
    }
}

// ----------------------------- COMMON STUFF -----------------------------
namespace Ixtarex.Engine
{
    using Ixtarex;
    using Ixtarex.Async;

    using System;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    using Async = System.Threading.Tasks;

    public partial class PhysicsRigDef : INativeReference, IDisposable
    {
        /// <summary>
        /// Native handle for this rig. IntPtr.Zero means it was never set or has already been
        /// destroyed, and every query checks for that.
        /// </summary>
        [TemplateIgnore(true)]
        private IntPtr self;
        /// <summary>
        /// Makes Dispose2 run its body at most once, even if Dispose is called repeatedly.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Explicit implementation, so the handle is reachable only through an INativeReference
        /// cast, which is how each query reads it.
        /// </summary>
        [TemplateIgnore(true)]
        IntPtr INativeReference.Self => self;

        /// <summary>
        /// Raised only from an explicit Dispose call, before the native handle is released, so
        /// subscribers can still reach the handle.
        /// </summary>
        protected event Action Disposing;

        /// <summary>
        /// Stores the handle and records whether this object owns its destruction.
        /// </summary>
        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
            this.self       = _self;
            this.autoDestroy  = autoDestroy;
            // A non-owning wrapper has nothing to clean up, so it is taken off the finalization
            // queue right away.
            if (!autoDestroy) GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Defaults to owning the handle. InitSelf overwrites it.
        /// </summary>
        private bool autoDestroy = true;

        /// <summary>
        /// Destroys the native object only when a handle exists and this object owns it. With
        /// autoDestroy false, the handle is left in place.
        /// </summary>
        private void CloseHandle ( )
        {
            if (self != IntPtr.Zero && autoDestroy)
            {
                NativeMorphemeLibrary.PhysicsRigDef_Destruct ( self );
                // Clearing the handle makes any later query throw ObjectDisposedException instead
                // of passing a destroyed handle to native code.
                self = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Takes the managed-and-native path, raising Disposing before the handle is closed.
        /// </summary>
        void IDisposable.Dispose()
        {
            // true indicates managed objects should be disposed of, else only native
            // objects should be disposed of
            Dispose2(true);
            // Take this object off the finalization queue
            // and prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Public entry point that forwards to the explicit interface implementation, so both
        /// routes share one path.
        /// </summary>
        public void Dispose()
        {
            ((IDisposable)this).Dispose();
        }

        /// <summary>
        /// Overridable cleanup. The disposing flag decides only whether the Disposing event fires;
        /// CloseHandle runs either way the first time.
        /// </summary>
        protected virtual void Dispose2(bool disposing)
        {
            // Important, guard against accessing disposed managed objects once
            // the finalizer has run.
            if (!disposed)
            {
                // If disposing equals true, dispose of all managed and native
                // resources.
                if (disposing)
                {
                    // Dispose of managed resources
                    if (Disposing != null) Disposing();
                }
                // Call the appropriate methods to clean up native resources here.
                CloseHandle ( );
                // Note disposing has been done.
                disposed = true;
            }
        }

        /// <summary>
        /// Does not call Dispose2 or release the native object. It only reports on the console that
        /// Dispose was skipped.
        /// </summary>
        ~PhysicsRigDef()
        {
            System.Console.WriteLine("WARNING: Object of type PhysicsRigDef was not disposed");
        }
    }
}

namespace Ixtarex.Engine
{
    using Ixtarex;
    using Ixtarex.Async;

    using System;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    using Async = System.Threading.Tasks;

    public partial class PhysicsRigDef : INativeReference
    {
        /// <summary>
        /// Called from the internal constructor. It replaces the incoming pointer with the handle
        /// the native construct call returns, and marks that handle as owned.
        /// </summary>
        protected virtual void ConstructNative(IntPtr physicsRigDef)
        {
            InitSelf(NativeMorphemeLibrary.PhysicsRigDef_Construct(physicsRigDef), true);
        }
    }
}

namespace Ixtarex.Engine
{
    using Async = System.Threading.Tasks;
    using Ixtarex.Async;

    using System;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    // Function to query number of bones
    public partial class PhysicsRigDef
    {
        /// <summary>
        /// Retrieve Number of Bones
        /// </summary>
        public Int32 GetNumberOfBones()
        {
            // Reads the handle through the interface. Each query starts with this same guard.
            IntPtr _self = ((INativeReference)this).Self;
            if(_self == IntPtr.Zero) 
            {
                // Logs the failure with an exception attached before throwing a second, equal
                // exception to the caller.
                Log.Error("PhysicsRigDef", "Failed to call PhysicsRigDef_GetNumberOfBones. PhysicsRigDef is disposed.", new ObjectDisposedException("PhysicsRigDef", "Failed to call PhysicsRigDef_GetNumberOfBones. PhysicsRigDef is disposed."));
                throw new ObjectDisposedException("PhysicsRigDef", "Failed to call PhysicsRigDef_GetNumberOfBones. PhysicsRigDef is disposed.");
            }
            
            // The count comes straight from native code with no managed range check.
            Int32 __result = NativeMorphemeLibrary.PhysicsRigDef_GetNumberOfBones(_self);
            return __result;
        }
    }
}

namespace Ixtarex.Engine
{
    using Async = System.Threading.Tasks;
    using Ixtarex.Async;

    using System;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    public partial class PhysicsRigDef
    {
        /// <summary>
        /// Retrieve bone's name as a string
        /// </summary>
        protected string GetBoneName_private(Int32 boneIndex)
        {
            // Same disposed-handle guard as GetNumberOfBones.
            IntPtr _self = ((INativeReference)this).Self;
            if(_self == IntPtr.Zero) 
            {
                Log.Error("PhysicsRigDef", "Failed to call PhysicsRigDef_GetBoneName_private. PhysicsRigDef is disposed.", new ObjectDisposedException("PhysicsRigDef", "Failed to call PhysicsRigDef_GetBoneName_private. PhysicsRigDef is disposed."));
                throw new ObjectDisposedException("PhysicsRigDef", "Failed to call PhysicsRigDef_GetBoneName_private. PhysicsRigDef is disposed.");
            }
            
            // boneIndex is passed on unchecked, and the result is a native string pointer.
            IntPtr __result = NativeMorphemeLibrary.PhysicsRigDef_GetBoneName_private(_self, boneIndex);
            // Copies the native ANSI string into a new managed string. A zero pointer yields null.
            return Marshal.PtrToStringAnsi(__result);
        }
    }
}

namespace Ixtarex.Engine
{
    using Async = System.Threading.Tasks;
    using Ixtarex.Async;

    using System;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    public partial class PhysicsRigDef
    {
        /// <summary>
        /// Retrieve bone transform
        /// </summary>
        protected Ixtarex.Engine.Transform GetBoneTransform_private(Int32 boneIndex)
        {
            IntPtr _self = ((INativeReference)this).Self;
            if(_self == IntPtr.Zero) 
            {
                Log.Error("PhysicsRigDef", "Failed to call PhysicsRigDef_GetBoneTransform_private. PhysicsRigDef is disposed.", new ObjectDisposedException("PhysicsRigDef", "Failed to call PhysicsRigDef_GetBoneTransform_private. PhysicsRigDef is disposed."));
                throw new ObjectDisposedException("PhysicsRigDef", "Failed to call PhysicsRigDef_GetBoneTransform_private. PhysicsRigDef is disposed.");
            }
            
            // The Transform is copied out by value, so later changes on the native side do not
            // affect it.
            Transform __result = NativeMorphemeLibrary.PhysicsRigDef_GetBoneTransform_private(_self, boneIndex);
            return __result;
        }
    }
}

namespace Ixtarex.Engine
{
    using Async = System.Threading.Tasks;
    using Ixtarex.Async;

    using System;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    // Function to query number of capsules per bone
    public partial class PhysicsRigDef
    {
        /// <summary>
        /// Retrieve number of capsules per bone
        /// </summary>
        public Int32 GetNumberOfCapsuleShapes(Int32 boneIndex)
        {
            IntPtr _self = ((INativeReference)this).Self;
            if(_self == IntPtr.Zero) 
            {
                Log.Error("PhysicsRigDef", "Failed to call PhysicsRigDef_GetNumberOfCapsuleShapes. PhysicsRigDef is disposed.", new ObjectDisposedException("PhysicsRigDef", "Failed to call PhysicsRigDef_GetNumberOfCapsuleShapes. PhysicsRigDef is disposed."));
                throw new ObjectDisposedException("PhysicsRigDef", "Failed to call PhysicsRigDef_GetNumberOfCapsuleShapes. PhysicsRigDef is disposed.");
            }
            
            // GetBone uses this as the upper bound when it enumerates capsule indices for a bone.
            Int32 __result = NativeMorphemeLibrary.PhysicsRigDef_GetNumberOfCapsuleShapes(_self, boneIndex);
            return __result;
        }
    }
}

namespace Ixtarex.Engine
{
    using Async = System.Threading.Tasks;
    using Ixtarex.Async;

    using System;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    // Function to query a capsule of a bone
    public partial class PhysicsRigDef
    {
        /// <summary>
        /// Retrieve Capsule per bone (this comes specified in the MBA file)
        /// </summary>
        public unsafe CapsuleShape GetCapsule(Int32 boneIndex,Int32 capsuleIndex)
        {
            IntPtr _self = ((INativeReference)this).Self;
            if(_self == IntPtr.Zero) 
            {
                Log.Error("PhysicsRigDef", "Failed to call PhysicsRigDef_GetCapsule. PhysicsRigDef is disposed.", new ObjectDisposedException("PhysicsRigDef", "Failed to call PhysicsRigDef_GetCapsule. PhysicsRigDef is disposed."));
                throw new ObjectDisposedException("PhysicsRigDef", "Failed to call PhysicsRigDef_GetCapsule. PhysicsRigDef is disposed.");
            }
            
            // A stack local is already a fixed variable, so its address can be handed to native
            // code without pinning.
            CapsuleShape ret;
            // Native code writes every field of the CapsuleShape through this pointer, so the
            // struct layout must match the native one.
            IntPtr __ret = (IntPtr) (&ret);
            // The returned local holds exactly what native code wrote. No managed validation of
            // boneIndex or capsuleIndex happens here.
            NativeMorphemeLibrary.PhysicsRigDef_GetCapsule(_self, boneIndex, capsuleIndex, __ret);
            return ret;
        }
    }
}

namespace Ixtarex.Engine
{
    using Async = System.Threading.Tasks;
    using Ixtarex.Async;

    using System;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    // Function to query number of boxes per bone
    public partial class PhysicsRigDef
    {
        /// <summary>
        /// Retrieve number of boxes per bone
        /// </summary>
        public Int32 GetNumberOfBoxShapes(Int32 boneIndex)
        {
            IntPtr _self = ((INativeReference)this).Self;
            if(_self == IntPtr.Zero) 
            {
                Log.Error("PhysicsRigDef", "Failed to call PhysicsRigDef_GetNumberOfBoxShapes. PhysicsRigDef is disposed.", new ObjectDisposedException("PhysicsRigDef", "Failed to call PhysicsRigDef_GetNumberOfBoxShapes. PhysicsRigDef is disposed."));
                throw new ObjectDisposedException("PhysicsRigDef", "Failed to call PhysicsRigDef_GetNumberOfBoxShapes. PhysicsRigDef is disposed.");
            }
            
            // GetBone uses this as the upper bound when it enumerates box indices for a bone.
            Int32 __result = NativeMorphemeLibrary.PhysicsRigDef_GetNumberOfBoxShapes(_self, boneIndex);
            return __result;
        }
    }
}

namespace Ixtarex.Engine
{
    using Async = System.Threading.Tasks;
    using Ixtarex.Async;

    using System;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    // Function to query a box of a bone
    public partial class PhysicsRigDef
    {
        /// <summary>
        /// Retrieve Box shape data
        /// </summary>
        public unsafe BoxShape GetBox(Int32 boneIndex,Int32 boxIndex)
        {
            IntPtr _self = ((INativeReference)this).Self;
            if(_self == IntPtr.Zero) 
            {
                Log.Error("PhysicsRigDef", "Failed to call PhysicsRigDef_GetBox. PhysicsRigDef is disposed.", new ObjectDisposedException("PhysicsRigDef", "Failed to call PhysicsRigDef_GetBox. PhysicsRigDef is disposed."));
                throw new ObjectDisposedException("PhysicsRigDef", "Failed to call PhysicsRigDef_GetBox. PhysicsRigDef is disposed.");
            }
            
            // Same out-pointer pattern as GetCapsule, this time with a BoxShape local.
            BoxShape ret;
            // The BoxShape field order must match the native box layout, or the data is read
            // misaligned.
            IntPtr __ret = (IntPtr) (&ret);
            NativeMorphemeLibrary.PhysicsRigDef_GetBox(_self, boneIndex, boxIndex, __ret);
            return ret;
        }
    }
}

namespace Ixtarex.Engine
{
    using Async = System.Threading.Tasks;
    using Ixtarex.Async;

    using System;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    // Function to query number of joints
    public partial class PhysicsRigDef
    {
        /// <summary>
        /// Retrieve Number of Joints
        /// </summary>
        public Int32 GetNumberOfJoints()
        {
            IntPtr _self = ((INativeReference)this).Self;
            if(_self == IntPtr.Zero) 
            {
                Log.Error("PhysicsRigDef", "Failed to call PhysicsRigDef_GetNumberOfJoints. PhysicsRigDef is disposed.", new ObjectDisposedException("PhysicsRigDef", "Failed to call PhysicsRigDef_GetNumberOfJoints. PhysicsRigDef is disposed."));
                throw new ObjectDisposedException("PhysicsRigDef", "Failed to call PhysicsRigDef_GetNumberOfJoints. PhysicsRigDef is disposed.");
            }
            
            // GetJoint callers can use this count to bound jointIndex.
            Int32 __result = NativeMorphemeLibrary.PhysicsRigDef_GetNumberOfJoints(_self);
            return __result;
        }
    }
}

namespace Ixtarex.Engine
{
    using Async = System.Threading.Tasks;
    using Ixtarex.Async;

    using System;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    // Function to query a joint's name
    public partial class PhysicsRigDef
    {
        /// <summary>
        /// Retrieve Joint name
        /// </summary>
        protected string GetJointName_private(Int32 jointIndex)
        {
            IntPtr _self = ((INativeReference)this).Self;
            if(_self == IntPtr.Zero) 
            {
                Log.Error("PhysicsRigDef", "Failed to call PhysicsRigDef_GetJointName_private. PhysicsRigDef is disposed.", new ObjectDisposedException("PhysicsRigDef", "Failed to call PhysicsRigDef_GetJointName_private. PhysicsRigDef is disposed."));
                throw new ObjectDisposedException("PhysicsRigDef", "Failed to call PhysicsRigDef_GetJointName_private. PhysicsRigDef is disposed.");
            }
            
            // Same raw-pointer string result as the bone name.
            IntPtr __result = NativeMorphemeLibrary.PhysicsRigDef_GetJointName_private(_self, jointIndex);
            // Copied to a managed string. A zero pointer gives null, which GetJoint would then
            // call Replace on.
            return Marshal.PtrToStringAnsi(__result);
        }
    }
}

namespace Ixtarex.Engine
{
    using Async = System.Threading.Tasks;
    using Ixtarex.Async;

    using System;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    // Function to query a joint's data
    public partial class PhysicsRigDef
    {
        /// <summary>
        /// Retrieve Joint data (this comes specified in the MBA file)
        /// </summary>
        protected unsafe JointData GetJointData_private(Int32 jointIndex)
        {
            IntPtr _self = ((INativeReference)this).Self;
            if(_self == IntPtr.Zero) 
            {
                Log.Error("PhysicsRigDef", "Failed to call PhysicsRigDef_GetJointData_private. PhysicsRigDef is disposed.", new ObjectDisposedException("PhysicsRigDef", "Failed to call PhysicsRigDef_GetJointData_private. PhysicsRigDef is disposed."));
                throw new ObjectDisposedException("PhysicsRigDef", "Failed to call PhysicsRigDef_GetJointData_private. PhysicsRigDef is disposed.");
            }
            
            // Native code fills the whole JointData through the pointer taken below.
            JointData ret;
            IntPtr __ret = (IntPtr) (&ret);
            // The JointData field order must match native memory exactly, because native code
            // writes it byte for byte.
            NativeMorphemeLibrary.PhysicsRigDef_GetJointData_private(_self, jointIndex, __ret);
            return ret;
        }
    }
}
