// Stand-in for the renderer: a texture, by name and size (no pixels are kept; nothing is drawn).
using System;

namespace Ixtarex.Engine
{
	public class Texture : IDisposable
	{
		public enum CreateOptions
		{
			None,
			CPU_R,
		}

		public static float DefaultAnisotropy { get; set; } = 1f;

		public string Name { get; set; }

		public int Width { get; protected set; }

		public int Height { get; protected set; }

		public PixelFormat Format { get; protected set; }

		public TextureFilter Filter { get; set; }

		public bool IsDisposed { get; private set; }

		public static Texture FromFile(string path, CreateOptions options = CreateOptions.None)
		{
			return new Texture { Name = path };
		}

		public virtual void Dispose()
		{
			IsDisposed = true;
		}
	}
}
