/*
 * Checks TalrolinMemoryStream in its two modes: opened with a small capacity it grows on write,
 * and opened over a caller's array it reads that array but throws IOException on any write.
 */
using System.IO;
using Ixtarex.Engine;
using Xunit;

namespace Tests.Engine
{
	public class StreamTests
	{
		[Fact]
		public void MemoryStreamGrowsWhenWrittenAndReadsBackFromAnyPosition()
		{
			using var stream = TalrolinMemoryStream.Open(2);
			stream.Write(new byte[] { 1, 2, 3, 4, 5 }, 0, 5);
			Assert.Equal(5, stream.Length);
			// Seeking -2 from the end of 5 bytes lands on position 3. A read of 3 bytes at offset
			// 1 then gets only the 2 bytes left, so slots 0 and 3 of the array stay zero.
			Assert.Equal(3, stream.Seek(-2, SeekOrigin.End));
			var read = new byte[4];
			Assert.Equal(2, stream.Read(read, 1, 3));
			Assert.Equal(new byte[] { 0, 4, 5, 0 }, read);
		}

		[Fact]
		public void MemoryStreamOverACallersBufferReadsItAndCannotGrow()
		{
			using var stream = TalrolinMemoryStream.Open(3, new byte[] { 7, 8, 9 });
			var read = new byte[3];
			Assert.Equal(3, stream.Read(read, 0, 3));
			Assert.Equal(new byte[] { 7, 8, 9 }, read);
			Assert.Throws<IOException>(() => stream.Write(new byte[] { 1 }, 0, 1));
		}
	}
}
