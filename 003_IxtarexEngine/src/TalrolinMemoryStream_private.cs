/*
 * Wraps one native stream object behind an IntPtr handle, self. The constructor calls
 * ConstructNative, which creates the native object and stores its handle through InitSelf with
 * autoDestroy set. The methods check the handle and throw ObjectDisposedException once it is zero,
 * while the property getters pass it through unchecked. Dispose raises Disposing, then CloseHandle
 * destroys the native object once and zeros the handle. The finalizer does nothing, so only
 * Dispose releases native memory.
 */
namespace Ixtarex.Engine
{
    using System;
	using System.Runtime.InteropServices;
	using Ixtarex.Templates;
    internal class TalrolinMemoryStream_private : IDisposable, INativeReference
    {
		[TemplateIgnore(true)]
		IntPtr INativeReference.Self{get{return self;}}
		[TemplateIgnore(true)]
		IntPtr self;
				[DllImport("nativeengine",EntryPoint = "TalrolinMemoryStream_private_Destruct",CallingConvention = CallingConvention.Cdecl)]
				private static extern void TalrolinMemoryStream_private_Destruct(IntPtr self);
				/// <summary>
				/// U1 marshals the bool as a single byte in both directions.
				/// </summary>
				[DllImport("nativeengine",EntryPoint = "TalrolinMemoryStream_private_Construct",CallingConvention = CallingConvention.Cdecl)]
				private static extern IntPtr TalrolinMemoryStream_private_Construct([MarshalAs(UnmanagedType.U1)]bool deleteWhenDestroyed,uint size,IntPtr buffer);
				[DllImport("nativeengine",EntryPoint = "TalrolinMemoryStream_private_GetIsOpen",CallingConvention = CallingConvention.Cdecl)][return : MarshalAs(UnmanagedType.U1)] 
				private static extern bool TalrolinMemoryStream_private_GetIsOpen(IntPtr self);
				[DllImport("nativeengine",EntryPoint = "TalrolinMemoryStream_private_GetCanRead",CallingConvention = CallingConvention.Cdecl)][return : MarshalAs(UnmanagedType.U1)] 
				private static extern bool TalrolinMemoryStream_private_GetCanRead(IntPtr self);
				[DllImport("nativeengine",EntryPoint = "TalrolinMemoryStream_private_GetCanSeek",CallingConvention = CallingConvention.Cdecl)][return : MarshalAs(UnmanagedType.U1)] 
				private static extern bool TalrolinMemoryStream_private_GetCanSeek(IntPtr self);
				[DllImport("nativeengine",EntryPoint = "TalrolinMemoryStream_private_GetCanWrite",CallingConvention = CallingConvention.Cdecl)][return : MarshalAs(UnmanagedType.U1)] 
				private static extern bool TalrolinMemoryStream_private_GetCanWrite(IntPtr self);
				[DllImport("nativeengine",EntryPoint = "TalrolinMemoryStream_private_GetLength",CallingConvention = CallingConvention.Cdecl)]
				private static extern int TalrolinMemoryStream_private_GetLength(IntPtr self);
				[DllImport("nativeengine",EntryPoint = "TalrolinMemoryStream_private_SetLength",CallingConvention = CallingConvention.Cdecl)]
				private static extern void TalrolinMemoryStream_private_SetLength(IntPtr self,int length);
				[DllImport("nativeengine",EntryPoint = "TalrolinMemoryStream_private_GetPosition",CallingConvention = CallingConvention.Cdecl)]
				private static extern int TalrolinMemoryStream_private_GetPosition(IntPtr self);
				[DllImport("nativeengine",EntryPoint = "TalrolinMemoryStream_private_SetPosition",CallingConvention = CallingConvention.Cdecl)]
				private static extern void TalrolinMemoryStream_private_SetPosition(IntPtr self,int pos);
				[DllImport("nativeengine",EntryPoint = "TalrolinMemoryStream_private_Flush",CallingConvention = CallingConvention.Cdecl)]
				private static extern void TalrolinMemoryStream_private_Flush(IntPtr self);
				[DllImport("nativeengine",EntryPoint = "TalrolinMemoryStream_private_Seek",CallingConvention = CallingConvention.Cdecl)]
				private static extern int TalrolinMemoryStream_private_Seek(IntPtr self,int pos,int seekOrigin);
				[DllImport("nativeengine",EntryPoint = "TalrolinMemoryStream_private_Read",CallingConvention = CallingConvention.Cdecl)]
				private static extern int TalrolinMemoryStream_private_Read(IntPtr self,IntPtr buffer,int offset,int count);
				[DllImport("nativeengine",EntryPoint = "TalrolinMemoryStream_private_Write",CallingConvention = CallingConvention.Cdecl)]
				private static extern void TalrolinMemoryStream_private_Write(IntPtr self,IntPtr buffer,int offset,int count);
				[DllImport("nativeengine",EntryPoint = "TalrolinMemoryStream_private_GetInternalStreamHandle",CallingConvention = CallingConvention.Cdecl)]
				private static extern IntPtr TalrolinMemoryStream_private_GetInternalStreamHandle(IntPtr self);
		
		/// <summary>
		/// When false, CloseHandle leaves the native object alone and the finalizer is suppressed.
		/// </summary>
		private bool autoDestroy = true;
		public TalrolinMemoryStream_private(bool deleteWhenDestroyed,uint size,IntPtr buffer)
		{
			ConstructNative(deleteWhenDestroyed,size,buffer);
		}
		
		/// <summary>
		/// Raised only on explicit disposal, before the native object is destroyed, so handlers can
		/// still use the handle.
		/// </summary>
		protected event Action Disposing;
		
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
		/// Zeroing self makes later method calls throw ObjectDisposedException and keeps the native
		/// destructor from running twice.
		/// </summary>
		private void CloseHandle()
		{
			if (self != IntPtr.Zero && autoDestroy)
			{
				NativeEngineLibrary.TalrolinMemoryStream_private_Destruct(self);
				self = IntPtr.Zero;
			}
		}
		
		void IDisposable.Dispose()
		{
			Dispose2(true);
			// The finalizer is suppressed only after Dispose2 has finished.
			GC.SuppressFinalize(this);
		}
		
		public void Dispose()
		{
			((IDisposable)this).Dispose();
		}
		
		/// <summary>
		/// The disposed flag turns repeat calls into no-ops; with disposing false, Disposing is
		/// skipped but the handle is still closed.
		/// </summary>
		protected virtual void Dispose2(bool disposing)
		{
			if(!disposed)
			{
				if(disposing)
				{
					if(Disposing != null)
					{
						Disposing();
					}
				}
				CloseHandle();
				disposed = true;
				
			}
		}
		
		bool disposed = false;
		/// <summary>
		/// The body is empty, so a collected wrapper that was never disposed does not destroy its
		/// native object.
		/// </summary>
		~TalrolinMemoryStream_private()
		{
		}
		
		/// <summary>
		/// Virtual and called from the constructor, so an override runs before any derived
		/// constructor body.
		/// </summary>
		protected virtual void ConstructNative([MarshalAs(UnmanagedType.U1)]bool deleteWhenDestroyed,uint size,IntPtr buffer)
		{
			InitSelf(
				NativeEngineLibrary.TalrolinMemoryStream_private_Construct(deleteWhenDestroyed , size , buffer)
				,true
			);
		}
		
		/// <summary>
		/// Each method checks the handle first and throws ObjectDisposedException after disposal
		/// instead of passing zero to native code.
		/// </summary>
		public void SetLength(int length)
		{
			var self = ((INativeReference)this).Self;
			if (self == IntPtr.Zero)
			{
				throw new ObjectDisposedException("TalrolinMemoryStream_private", "Failed to call " + (("TalrolinMemoryStream_private_" + "SetLength")) + ". " + (("TalrolinMemoryStream_private" + " is disposed.")));
			}
			NativeEngineLibrary.TalrolinMemoryStream_private_SetLength(self , length);
		}
		
		public void Flush()
		{
			var self = ((INativeReference)this).Self;
			if (self == IntPtr.Zero)
			{
				throw new ObjectDisposedException("TalrolinMemoryStream_private", "Failed to call " + (("TalrolinMemoryStream_private_" + "Flush")) + ". " + (("TalrolinMemoryStream_private" + " is disposed.")));
			}
			NativeEngineLibrary.TalrolinMemoryStream_private_Flush(self);
		}
		
		public int Seek(int pos,int seekOrigin)
		{
			var self = ((INativeReference)this).Self;
			if (self == IntPtr.Zero)
			{
				throw new ObjectDisposedException("TalrolinMemoryStream_private", "Failed to call " + (("TalrolinMemoryStream_private_" + "Seek")) + ". " + (("TalrolinMemoryStream_private" + " is disposed.")));
			}
			return 
				NativeEngineLibrary.TalrolinMemoryStream_private_Seek(self , pos , seekOrigin)
			;
		}
		
		/// <summary>
		/// buffer is the start of a pinned array and offset is a byte index into it.
		/// </summary>
		public int Read(IntPtr buffer,int offset,int count)
		{
			var self = ((INativeReference)this).Self;
			if (self == IntPtr.Zero)
			{
				throw new ObjectDisposedException("TalrolinMemoryStream_private", "Failed to call " + (("TalrolinMemoryStream_private_" + "Read")) + ". " + (("TalrolinMemoryStream_private" + " is disposed.")));
			}
			return 
				NativeEngineLibrary.TalrolinMemoryStream_private_Read(self , buffer , offset , count)
			;
		}
		
		public void Write(IntPtr buffer,int offset,int count)
		{
			var self = ((INativeReference)this).Self;
			if (self == IntPtr.Zero)
			{
				throw new ObjectDisposedException("TalrolinMemoryStream_private", "Failed to call " + (("TalrolinMemoryStream_private_" + "Write")) + ". " + (("TalrolinMemoryStream_private" + " is disposed.")));
			}
			NativeEngineLibrary.TalrolinMemoryStream_private_Write(self , buffer , offset , count);
		}
		
		public IntPtr GetInternalStreamHandle()
		{
			var self = ((INativeReference)this).Self;
			if (self == IntPtr.Zero)
			{
				throw new ObjectDisposedException("TalrolinMemoryStream_private", "Failed to call " + (("TalrolinMemoryStream_private_" + "GetInternalStreamHandle")) + ". " + (("TalrolinMemoryStream_private" + " is disposed.")));
			}
			return 
				NativeEngineLibrary.TalrolinMemoryStream_private_GetInternalStreamHandle(self)
			;
		}
		
		/// <summary>
		/// These getters skip the zero check and pass the handle to native code as it is, even
		/// after disposal.
		/// </summary>
		public bool IsOpen
		{
			get
			{
				return NativeEngineLibrary.TalrolinMemoryStream_private_GetIsOpen(((INativeReference)this).Self);
			}
		}
		
		public int Position
		{
			get
			{
				return NativeEngineLibrary.TalrolinMemoryStream_private_GetPosition(((INativeReference)this).Self);
			}
			set
			{
				NativeEngineLibrary.TalrolinMemoryStream_private_SetPosition(((INativeReference)this).Self , value);
			}
		}
		
		public int Length
		{
			get
			{
				return NativeEngineLibrary.TalrolinMemoryStream_private_GetLength(((INativeReference)this).Self);
			}
		}
		
		public bool CanWrite
		{
			get
			{
				return NativeEngineLibrary.TalrolinMemoryStream_private_GetCanWrite(((INativeReference)this).Self);
			}
		}
		
		public bool CanSeek
		{
			get
			{
				return NativeEngineLibrary.TalrolinMemoryStream_private_GetCanSeek(((INativeReference)this).Self);
			}
		}
		
		public bool CanRead
		{
			get
			{
				return NativeEngineLibrary.TalrolinMemoryStream_private_GetCanRead(((INativeReference)this).Self);
			}
		}
	}
}
