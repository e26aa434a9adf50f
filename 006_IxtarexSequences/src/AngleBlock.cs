/*
 * Value block holding one angle, which is edited as degrees and returned whole by Get. Its Text
 * shows the angle and is refreshed through a private change event.
 */
using System;

using Ixtarex.Engine;
using Ixtarex.Util;

namespace Ixtarex.Sequences
{
	[SequenceBlock("Angle", "Value")]
	public class AngleBlock : ValueBlock
	{
		Angle angle;
		Connection getConnection;
		
		public AngleBlock()
		{
			getConnection = AddResult ("get");
			this.AngleChanged += AngleBlock_AngleChanged;
		}

		public override void Init ()
		{
			base.Init ();
			Text = angle.ToString ();
		}

		public override void Init (IScriptContext context)
		{
			base.Init (context);
		}

		/// <summary>
		/// Unhooks itself while Init runs, so an AngleChanged raised during Init cannot re-enter
		/// this handler.
		/// </summary>
		void AngleBlock_AngleChanged (object sender, EventArgs e)
		{
			AngleChanged -= AngleBlock_AngleChanged;
			Init();
			AngleChanged += AngleBlock_AngleChanged;
		}

		[BlockProperty]
		public float Degrees
		{
			get { return angle.Degrees; }
			// Raises AngleChanged, which refreshes Text, before the general OnChanged.
			set {
				this.angle = Angle.FromDegrees(value);
				this.OnAngleChanged();
				this.OnChanged();
			}
		}
		private event EventHandler AngleChanged;
		private void OnAngleChanged()
		{
			if(this.AngleChanged != null)
				this.AngleChanged(this, EventArgs.Empty);
		}
		
		public override object Get (IScriptContext context)
		{
			return angle;
		}

		public override bool CanWrite 
		{
			get { return true; }
		}
	}
}
