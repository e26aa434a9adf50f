// Stand-in for the engine's UI visual effects: a pool of effects made from one file, shown as
// children of the pool. An instance handed out is reused once it is released; nothing is rendered.
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;

namespace Ixtarex.Engine.UI.VFX
{
	public class VFXPool : DisplayObjectContainer
	{
		readonly Stack<VFX> free = new Stack<VFX>();

		public string FileName { get; }

		/// <summary>queryExisting: whether to take the instances already made from the file (none are kept here).</summary>
		public VFXPool(string fileName, int initialCount, bool queryExisting) : this(fileName, initialCount)
		{
		}

		public VFXPool(string fileName, int initialCount)
		{
			FileName = fileName;
			for (int i = 0; i < initialCount; i++)
				free.Push(new VFX(fileName));
		}

		/// <summary>A free instance (a new one when none is free), shown in the pool.</summary>
		public VFX GetInstance()
		{
			VFX vfx = free.Count > 0 ? free.Pop() : new VFX(FileName);
			vfx.Visible = true;
			AddChild(vfx);
			return vfx;
		}

		/// <summary>Takes the instance back: it leaves the display list until handed out again.</summary>
		public void ReleaseInstance(VFX vfx)
		{
			if (vfx == null || free.Contains(vfx))
				return;
			vfx.Parent?.RemoveChild(vfx);
			free.Push(vfx);
		}
	}
}
