/*
 * Wraps a native engine object for the CRM component and exposes it to managed code. The
 * constructor passes its instance id to ConstructNative, which stores the returned handle in self
 * through InitSelf. The wrapper methods then pass that handle to the native entry points and
 * refuse to run once it is zero. Disposal runs the Disposing event and then destroys the native
 * object, and the finalizer destroys it if Dispose is never called. A static name-to-token table
 * and a token-keyed setter let the aspect system write fields by number, handing unknown names and
 * deeper levels to the base component.
 */
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using System;
using System.IO.Compression;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.Engine
{
    public partial class CRMComponent : CrmBaseComponent, IDisposable, INativeReference, Aspects.IFastAccess
    {
        [Templates.TemplateIgnore(true)]
        private IntPtr self;
        /// <summary>
        /// Set once Dispose2 has run, so a second Dispose or a later finalizer call does nothing.
        /// </summary>
        private bool disposed;
        /// <summary>
        /// Lazily built map from member key to token, shared by all instances and filled under the
        /// type lock in GetFastTokenFromName.
        /// </summary>
        private static System.Collections.Generic.Dictionary<Aspects.FastTokenKey, int> __FastAccessMap;

        [Templates.TemplateIgnore(true)]
        IntPtr INativeReference.Self { get { return self; } }
        /// <summary>
        /// Raised only on explicit disposal, before the native object is destroyed. The constructor
        /// subscribes a handler that removes this instance from the instance-id map.
        /// </summary>
        protected event Action Disposing;

        /// <summary>
        /// Stores the native handle and whether this wrapper owns it. Without ownership CloseHandle
        /// never destroys the object, so the finalizer is suppressed at once because it would have
        /// nothing to release.
        /// </summary>
        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
            self = _self;
            this.autoDestroy = autoDestroy;

            if (!autoDestroy)
            {
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Destroys the native object only when a handle exists and this wrapper owns it. It then
        /// zeroes the handle, so a later call cannot destroy the same object twice.
        /// </summary>
        private void CloseHandle()
        {
            if (self != IntPtr.Zero && autoDestroy)
            {
                NativeEngineLibrary.CRMComponent_Destruct(self);
                self = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Raises Disposing and releases the native object, then suppresses the finalizer because
        /// nothing is left for it to do.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose2(true);
            GC.SuppressFinalize(this);
        }

        public void Dispose()
        {
            ((IDisposable)this).Dispose();
        }

        /// <summary>
        /// Shared by Dispose and the finalizer. The finalizer passes false, which skips the
        /// Disposing handlers because the managed objects they touch may already be finalized. The
        /// native handle is released on both paths.
        /// </summary>
        protected virtual void Dispose2(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    if (Disposing != null)
                    {
                        Disposing();
                    }
                }

                CloseHandle();
                disposed = true;
            }
        }

        /// <summary>
        /// The finalizer releases the native object of a component that is never disposed.
        /// </summary>
        ~CRMComponent()
        {
            Dispose2(false);
        }

        public static string GetJson()
        {
            // Static, so it needs no instance handle. The native ANSI string is copied into a
            // managed string, and a null pointer gives null.
            return Marshal.PtrToStringAnsi(NativeEngineLibrary.CRMComponent_GetJson());
        }

        protected virtual void ConstructNative(Int32 instance)
        {
			// The constructor calls this with the value from AssignInstanceId. The returned handle
			// is owned by default, so disposal or finalization destroys it.
			InitSelf(NativeEngineLibrary.CRMComponent_Construct(instance));
        }

        /// <summary>
        /// Pushes the CRM JSON and two flags to the native object, with each bool sent as a single
        /// byte. CRMComponent_OnCRMDataSet sets hasAds when any action is show_ad or
        /// show_ad_button, and hasBanners when any is show_ad_banner.
        /// </summary>
        protected  void SetCRMConfig_private(string newCRMConfig, [MarshalAs(UnmanagedType.U1)] bool hasAds, [MarshalAs(UnmanagedType.U1)] bool hasBanners)
        {
            IntPtr self_ = ((INativeReference)this).Self;
            // Throws instead of passing a zero handle to native code, which happens after disposal
            // has destroyed the object.
            if (self_ == IntPtr.Zero)
                throw new ObjectDisposedException("CRMComponent", "Failed to call CRMComponent_SetCRMConfig_private. CRMComponent is disposed.");
            
            NativeEngineLibrary.CRMComponent_SetCRMConfig_private(self_, newCRMConfig, hasAds, hasBanners);
        }

        public  void SetDataCenter(string dataCenterName, string dataCenterCountry)
        {
            IntPtr self_ = ((INativeReference)this).Self;
            if (self_ == IntPtr.Zero)
                throw new ObjectDisposedException("CRMComponent", "Failed to call CRMComponent_SetDataCenter. CRMComponent is disposed.");
            
            NativeEngineLibrary.CRMComponent_SetDataCenter(self_, dataCenterName, dataCenterCountry);
        }

        public  string GetDataCenter()
        {
            IntPtr self_ = ((INativeReference)this).Self;
            if (self_ == IntPtr.Zero)
                throw new ObjectDisposedException("CRMComponent", "Failed to call CRMComponent_GetDataCenter. CRMComponent is disposed.");
            
            // The native string is copied into a managed string, and the pointer itself is not
            // freed here.
            return Marshal.PtrToStringAnsi(NativeEngineLibrary.CRMComponent_GetDataCenter(self_));
        }

        public  string GetClientId()
        {
            IntPtr self_ = ((INativeReference)this).Self;
            if (self_ == IntPtr.Zero)
                throw new ObjectDisposedException("CRMComponent", "Failed to call CRMComponent_GetClientId. CRMComponent is disposed.");
            
            return Marshal.PtrToStringAnsi(NativeEngineLibrary.CRMComponent_GetClientId(self_));
        }

        /// <summary>
        /// Synchronized on a static method locks the type, so concurrent first calls build the map
        /// only once and never see it half filled.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        protected static int GetFastTokenFromName(Aspects.FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
			__FastAccessMap = new System.Collections.Generic.Dictionary<Aspects.FastTokenKey, int>(33) {
                { new Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.CRMComponent", "PopUpCancellationTokenSource"), 1 },
                { new Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.CRMComponent", "PopUpCancellationToken"), 2 },
                { new Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.CRMComponent", "instanceId"), 3 },
                { new Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.CRMComponent", "pointCutActions"), 4 },
                { new Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.CRMComponent", "delayedPointcuts"), 5 },
                { new Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.CRMComponent", "pendingActions"), 6 },
                { new Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.CRMComponent", "refreshTcs"), 7 },
                { new Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.CRMComponent", "configTimestamp"), 8 },
                { new Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.CRMComponent", "crmConfig"), 9 },
                { new Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.CRMComponent", "provider"), 10 },
                { new Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.CRMComponent", "CrmExpired"), 11 },
                { new Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.CRMComponent", "CrmRefreshAttempted"), 12 },
                { new Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.CRMComponent", "CrmDataSet"), 13 },
                { new Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.CRMComponent", "PointcutBeforeItIsChecked"), 14 },
                { new Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.CRMComponent", "PointcutActionTriggered"), 15 },
                { new Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.CRMComponent", "queuedCts"), 16 },
                { new Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.CRMComponent", "PointCutResult"), 17 },
                { new Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.CRMComponent", "self"), 18 },
                { new Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.CRMComponent", "Disposing"), 19 },
                { new Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.CRMComponent", "autoDestroy"), 20 },
                { new Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.CRMComponent", "disposed"), 21 },
                { new Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.CRMComponent", "ConfigTimestamp"), 22 },
                { new Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.CRMComponent", "CrmJsonString"), 23 },
                { new Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.CRMComponent", "CrmConfig"), 24 },
                { new Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.CRMComponent", "crmData"), 25 },
                { new Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.CRMComponent", "TimeoutMS"), 26 },
                { new Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.CRMComponent", "DoNotLoadConfig"), 27 },
                { new Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.CRMComponent", "ShouldQueueActions"), 28 },
                { new Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.CRMComponent", "ExpiryDate"), 29 },
                { new Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.CRMComponent", "InternalExpiryDate"), 30 },
                { new Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.CRMComponent", "ConfigExpired"), 31 },
                { new Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.CRMComponent", "AllowPointcuts"), 32 },
                { new Aspects.FastTokenKey("[Ixtarex.Engine.dll]Ixtarex.Engine.CRMComponent", "Ixtarex.Engine.INativeReference.Self"), 33 }
              };
            }

            // A name missing from this table is looked up in the base component with the level
            // raised by one. On a hit the level goes into the top byte. For example, "self" at
            // level 0 returns 18, while a hit at level 2 returns 18 | (2 << 24) = 33554450.
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out var value))
            {
                value = CrmBaseComponent.GetFastTokenFromName(fastTokenKey, level + 1);
            }
            else
            {
                value |= level << 24;
            }

            return value;
        }

        void Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
            // A nonzero level addresses a base class, so the write is passed down with the level
            // lowered by one. Level 0 targets the tokens in this class's table.
            if (level != 0)
            {
                base.SetFastValue(token, level - 1, value);
            }
            else
            {
                switch (token)
                {
                    // Tokens 25 and 29 to 33 name read-only or computed members such as crmData
                    // and ConfigExpired. Writes to them are ignored without an error.
                    case 25:
                        break;

                    case 29:
                        break;

                    case 30:
                        break;

                    case 31:
                        break;

                    case 32:
                        break;

                    case 33:
                        break;

                    case 1:
                        // Each cast needs the exact stored type. Unboxing a null or differently
                        // typed value into a value-type field such as CancellationToken or Int32
                        // throws.
                        PopUpCancellationTokenSource = (CancellationTokenSource)value;
                        break;

                    case 2:
                        PopUpCancellationToken = (CancellationToken)value;
                        break;

                    case 3:
                        instanceId = (Int32)value;
                        break;

                    case 4:
                        pointCutActions = (System.Collections.Generic.List<PointCutAction>)value;
                        break;

                    case 5:
                        delayedPointcuts = (System.Collections.Generic.List<PointCutTrigger>)value;
                        break;

                    case 6:
                        pendingActions = (System.Collections.Generic.List<PendingActions>)value;
                        break;

                    case 7:
                        refreshTcs = (TaskCompletionSource<StandardCrm.Data>)value;
                        break;

                    case 8:
                        configTimestamp = (System.DateTime)value;
                        break;

                    case 9:
                        crmConfig = (StandardCrm.Data)value;
                        break;

                    case 10:
                        provider = (ICrmStandardDataProvider)value;
                        break;

                    case 11:
                        CrmExpired = (EventHandler)value;
                        break;

                    case 12:
                        CrmRefreshAttempted = (EventHandler<StandardCrm.Data>)value;
                        break;

                    case 13:
                        CrmDataSet = (EventHandler<CrmDataSetArgs>)value;
                        break;

                    case 14:
                        PointcutBeforeItIsChecked = (EventHandler<PointCutTrigger>)value;
                        break;

                    case 15:
                        PointcutActionTriggered = (EventHandler<PointcutActionTriggeredArgs>)value;
                        break;

                    case 16:
                        queuedCts = (CancellationTokenSource)value;
                        break;

                    case 17:
                        PointCutResult = (EventHandler<PointCutResultData>)value;
                        break;

                    case 18:
                        // Replacing the handle here does not destroy the native object it
                        // previously pointed to.
                        self = (IntPtr)value;
                        break;

                    case 19:
                        // Assigning the delegate replaces every subscriber, including the
                        // constructor's handler that unassigns the instance id.
                        Disposing = (Action)value;
                        break;

                    case 20:
                        autoDestroy = (Boolean)value;
                        break;

                    case 21:
                        // Writing true here makes Dispose2 skip both the Disposing event and the
                        // native destruction.
                        disposed = (Boolean)value;
                        break;

                    case 22:
                        ConfigTimestamp = (System.DateTime)value;
                        break;

                    case 23:
                        CrmJsonString = (System.String)value;
                        break;

                    case 24:
                        CrmConfig = (StandardCrm.Data)value;
                        break;

                    case 26:
                        TimeoutMS = (Int32)value;
                        break;

                    case 27:
                        DoNotLoadConfig = (Boolean)value;
                        break;

                    case 28:
                        ShouldQueueActions = (Boolean)value;
                        break;

                    default:
                        // Any level-0 token not handled above is rejected with a
                        // FastAccessException.
                        throw new Aspects.FastAccessException(token);
                }
            }
        }

        /// <summary>
        /// Native entry points in the nativeengine library, all using the C calling convention.
        /// Strings use the default marshaling, and bools go as one byte each, matching the managed
        /// wrappers above.
        /// </summary>
        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CRMComponent_Destruct(IntPtr self);
        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CRMComponent_GetJson();
        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CRMComponent_Construct(int instance);
        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CRMComponent_SetCRMConfig_private(IntPtr self, string newCRMConfig, [MarshalAs(UnmanagedType.U1)] bool hasAds, [MarshalAs(UnmanagedType.U1)] bool hasBanners);
        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CRMComponent_SetDataCenter(IntPtr self, string dataCenterName, string dataCenterCountry);
        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CRMComponent_GetDataCenter(IntPtr self);
        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CRMComponent_GetClientId(IntPtr self);
	}
}
