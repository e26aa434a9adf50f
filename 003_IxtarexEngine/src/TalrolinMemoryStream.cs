/*
 * Presents a native memory stream as a .NET Stream by forwarding every member to a
 * TalrolinMemoryStream_private. Open with a non-empty array pins that array for the stream's
 * lifetime and passes its address to the native side. Without an array, true is passed as
 * deleteWhenDestroyed along with no address. Read and Write pin the caller's array only for a
 * single call. Dispose releases the native stream before it unpins the buffer.
 */
namespace Ixtarex.Engine
{
    using System;
	using System.IO;
	using System.Runtime.InteropServices;
	using Ixtarex.Util;
    /// <summary>
    /// Stream adapter over TalrolinMemoryStream_private; positions, lengths and seek offsets are cast to
    /// int at the native boundary.
    /// </summary>
    public class TalrolinMemoryStream : Stream
    {
		override public int Read(byte[] buffer, int offset, int count)
		{
			// Pinning stops the GC from moving the array while native code copies; the offset is
			// passed separately from the start address.
			var gch = GCHandle.Alloc(buffer, GCHandleType.Pinned);
			var pbuffer = gch.AddrOfPinnedObject();
			var ret = mNativeStream.Read(pbuffer, offset , count);
			gch.Free();
			return ret;
		}
		
		override public void Write(byte[] buffer, int offset, int count)
		{
			var gch = GCHandle.Alloc(buffer, GCHandleType.Pinned);
			var pbuffer = gch.AddrOfPinnedObject();
			mNativeStream.Write(pbuffer, offset , count);
			gch.Free();
		}
		
		private TalrolinMemoryStream_private mNativeStream;
		private PinnedPointer mBuffer;
		
		private TalrolinMemoryStream(uint size , byte[] buffer)
		{
			if (buffer != null && buffer.Length != 0)
			{
				// Kept in a field so the array stays pinned for as long as the native stream
				// refers to it.
				mBuffer = new PinnedPointer(buffer);
				mNativeStream = new TalrolinMemoryStream_private(false, size, (IntPtr)mBuffer);
			}
			else
			{
				mNativeStream = new TalrolinMemoryStream_private(true, size, IntPtr.Zero);
			}
		}
		
		/// <summary>
		/// The native stream is released first because it may point into the pinned buffer; both
		/// fields are nulled, so a second Dispose does nothing.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if (mNativeStream != null)
			{
				mNativeStream.Dispose();
				mNativeStream = null;
			}
			if (mBuffer != null)
			{
				mBuffer.Dispose();
				mBuffer = null;
			}
		}
		
		public IntPtr NativeStreamHandle
		{
			get
			{
				return mNativeStream.GetInternalStreamHandle();
			}
		}
		
        public static TalrolinMemoryStream Open(uint size, byte[] buffer)
        {
            return new TalrolinMemoryStream(size, buffer);
        }
		
        public static TalrolinMemoryStream Open(uint size)
        {
            return new TalrolinMemoryStream(size, null);
        }
		
		public bool IsOpen
		{
			get
			{
				return mNativeStream.IsOpen;
			}
		}
		
		public override bool CanRead
		{
			get
			{
				return mNativeStream.CanRead;
			}
		}
		
		public override bool CanSeek
		{
			get
			{
				return mNativeStream.CanSeek;
			}
		}
		
		public override bool CanWrite
		{
			get
			{
				return mNativeStream.CanWrite;
			}
		}
		
		public override long Length
		{
			get
			{
				return mNativeStream.Length;
			}
		}
		
		public override long Position
		{
			get
			{
				return mNativeStream.Position;
			}
			set
			{
				mNativeStream.Position = (int)value;
			}
		}
		
		public override void Flush()
		{
			mNativeStream.Flush();
		}
		
		public override long Seek(long offset, SeekOrigin origin)
		{
			// The SeekOrigin values Begin, Current and End become 0, 1 and 2.
			return mNativeStream.Seek((int)offset, (int)origin);
		}
		
		public override void SetLength(long value)
		{
			mNativeStream.SetLength((int)value);
		}
	}
}
