/*
 * A SimpleButton with a child sprite that holds at most one visual effect at a time. Each PlayVFX
 * call first releases the current effect, then stores the file, position and scale so that the
 * no-argument PlayVFX can replay it.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.VFX;
using UserInterface.Components.Interfaces;
using UserInterface.Controls.CommonButtons;

namespace UserInterface.Components
{
	/// <summary>
	/// A button that plays a visual effect over itself (in VfxHolder); PlayVFX() plays the last
	/// one again, ReleaseVFX removes it.
	/// </summary>
	public class VFXButton : SimpleButton, IVFXPlayable
	{
		private VFXBase vfx;
		private string lastFile;
		private float lastX, lastY, lastScale = 100f;

		public VFXManager VfxManager { get; set; }
		public Sprite VfxHolder { get; private set; }

		public VFXButton(string background, bool isCentered, float heightBoundRatio) : base(background, isCentered, heightBoundRatio)
		{
			VfxHolder = new Sprite();
			VfxHolder.Name = "mc_vfxHolder";
			// The holder takes no touches, so an effect drawn over the button never blocks its
			// presses.
			VfxHolder.MouseEnabled = false;
			VfxHolder.MouseChildren = false;
			AddChild(VfxHolder);
		}

		public void PlayVFX()
		{
			// This does nothing until a PlayVFX call with a filename has stored a file.
			if (lastFile != null)
				PlayVFX(lastFile, lastX, lastY, lastScale);
		}

		public void PlayVFX(string filename, float posX = 0f, float posY = 0f, float scale = 100f, float rotationX = 0f, float rotationY = 0f, VFXManager vfxManager = null)
		{
			ReleaseVFX();
			lastFile = filename;
			lastX = posX;
			lastY = posY;
			lastScale = scale;
			vfx = new VFXBase(filename) { Name = "vfx", X = posX, Y = posY, UniformScale = scale };
			VfxHolder.AddChild(vfx);
		}

		public void ReleaseVFX()
		{
			if (vfx == null)
				return;
			vfx.ReleaseVFX();
			VfxHolder.RemoveChild(vfx);
			// Clearing the field makes a second ReleaseVFX call return early.
			vfx = null;
		}
	}
}
