// Stand-in for the engine's UI visual effects: a 3D effect shown in the display list. Nothing is
// rendered; it keeps the file it was made from and its settings, and its animator plays on each frame.
using Ixtarex.Engine.UI.Flash.Display;

namespace Ixtarex.Engine.UI.VFX
{
	public class VFX : DisplayObjectContainer
	{
		public string FileName { get; private set; }
		public bool Loop { get; set; }
		public float UniformScale { get; set; } = 100f;
		// Where the effect's animation is (seconds; nothing plays here, it is kept).
		public float Time { get; set; }
		public string Filename => FileName;
		// The 3D object the effect plays on (the manager's are blank: no effect file is loaded).
		public GameObject GameObject { get; set; }
		public AnimatorComponent AnimatorComponent { get; } = new AnimatorComponent();

		public VFX(string fileName)
		{
			FileName = fileName;
			NeedsAdvance = true;
		}

		public override void Advance(ref System.TimeSpan dt)
		{
			base.Advance(ref dt);
			AnimatorComponent.Advance();
		}

		// An effect on a 3D object already loaded from its file.
		public VFX(GameObject gameObject, string fileName) : this(fileName)
		{
			GameObject = gameObject;
		}
	}
}
