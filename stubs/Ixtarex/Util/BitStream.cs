// Stand-in for the engine's network serialization: a stream of values written and read in order.
using System;
using System.IO;

namespace Ixtarex.Util
{
	public class BitStream
	{
		readonly MemoryStream stream;
		readonly BinaryWriter writer;
		readonly BinaryReader reader;

		public BitStream()
			: this(new byte[0], null)
		{
		}

		public BitStream(System.ArraySegment<byte> data, object settings)
			: this(System.Linq.Enumerable.ToArray(data), settings)
		{
		}

		public BitStream(byte[] data, object settings)
		{
			stream = new MemoryStream();
			stream.Write(data, 0, data.Length);
			stream.Position = 0;
			writer = new BinaryWriter(stream);
			reader = new BinaryReader(stream);
			Settings = settings;
		}

		public object Settings { get; private set; }

		public void WriteInt(int value) => writer.Write(value);

		public void WriteFloat(float value) => writer.Write(value);

		public int ReadInt() => reader.ReadInt32();

		// The stand-in keeps whole ints, whatever number of bits is asked.
		public int ReadInt(int bitCount) => ReadInt();

		public float ReadFloat() => reader.ReadSingle();

		public void WritePaddedByteArray(byte[] data, int count)
		{
			writer.Write(count);
			writer.Write(data, 0, count);
		}

		public byte[] ReadPaddedByteArray() => reader.ReadBytes(reader.ReadInt32());

		// A remote call: its method's name and the number of its arguments (their values are the
		// engine's serializers').
		public void Write(Ixtarex.Engine.RPC rpc)
		{
			writer.Write(rpc.Method);
			writer.Write(rpc.Args?.Length ?? 0);
		}

		public byte[] ToArray() => stream.ToArray();
	}
}
