// Stand-in for the renderer: an off-screen target with its colour and depth textures (nothing is drawn).
using System;
using System.Threading;

namespace Ixtarex.Engine
{
	public class RenderTarget : IDisposable
	{
		static long nextHandle;

		// The screen's target (the size of the host's screen, as set).
		public static RenderTarget ScreenRenderTarget { get; set; } = new RenderTarget(1280, 720, PixelFormat.RGBA, DepthFormat.Z24S8);

		public RenderTarget(int width, int height, PixelFormat format, DepthFormat depthFormat, RenderTargetOptions options = RenderTargetOptions.None)
		{
			Width = width;
			Height = height;
			Options = options;
			Handle = new IntPtr(Interlocked.Increment(ref nextHandle));
			ColorTexture = new Texture2D(width, height, format);
			if (depthFormat != DepthFormat.None)
				DepthTexture = new Texture2D(width, height, PixelFormat.RGBA);
		}

		public int Width { get; private set; }

		public int Height { get; private set; }

		public RenderTargetOptions Options { get; private set; }

		public IntPtr Handle { get; private set; }

		public Texture2D ColorTexture { get; private set; }

		public Texture2D DepthTexture { get; private set; }

		public bool IsDisposed { get; private set; }

		public void BlitTexture(Texture source, Material material, BlitTextureOptions options)
		{
		}

		public void BlitTexture(Texture source, Texture source2, Material material, int pass = 0)
		{
		}

		public void BlitTexture(Texture source, Texture source2, Texture source3, Material material, int pass)
		{
		}

		public void Dispose()
		{
			IsDisposed = true;
			ColorTexture?.Dispose();
			DepthTexture?.Dispose();
		}
	}
}
