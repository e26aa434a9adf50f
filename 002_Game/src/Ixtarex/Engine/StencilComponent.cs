/*
 * Keeps a stencil bit mask and a list of materials, and writes one stencil setup into each of
 * those materials. OnStart calls UpdateDisplay, which the subclasses override to call
 * UpdateParameters with their own compare function, masks and operation.
 */
using System.Collections.Generic;
using Ixtarex.Util;
using Ixtarex.IO;
using Ixtarex.Engine.Math;
using Ixtarex.Templates;
using Ixtarex.Engine.Renderer2D;

namespace Ixtarex.Engine
{
	/// <Description>
	/// Contains stencil enabled materials. Can be modified.
	/// </summary/>
	abstract class StencilComponent : Component
	{
		[Choice("masks")]
		public uint Mask
		{
			set
			{
				this.mask = value;
			}
			get
			{
				return this.mask;
			}
		}

		public System.Collections.Generic.List<MaterialComponent> Materials { set; get; } = new List<MaterialComponent>();

		protected Dictionary<string, uint> masks
		{
			// Maps the labels "1" to "8" onto the single bits 1 through 128, so each choice
			// selects one of eight stencil bits. A new dictionary is built on every read.
			get { return new Dictionary<string, uint> { { "1", 1u }, { "2", 2u }, { "3", 4u }, { "4", 8u }, { "5", 16u }, { "6", 32u }, { "7", 64u }, { "8", 128u } }; }
		}

		//variables

		protected uint mask = 1u;

		// methods

		/// <Description>
		/// Update mesh material's stencil params depending on the current mode 
		/// </summary/>
		public void UpdateParameters(CompareFunction testFunc, uint testMask, uint writeMask, uint value, StencilOperation stencilOp)
		{
			for (int i = 0; i < Materials.Count; i++)
			{
				var currentStencil = Materials[i].Material.Stencil;

				// Turns the stencil on and uses the same operation for test fail, depth pass and
				// depth fail, so one operation decides every outcome.
				currentStencil.Enabled = true;
				currentStencil.TestFunction = testFunc;
				currentStencil.TestMask = testMask;
				currentStencil.WriteMask = writeMask;
				currentStencil.Value = value;
				currentStencil.TestFailOperation = stencilOp;
				currentStencil.DepthPassOperation = stencilOp;
				currentStencil.DepthFailOperation = stencilOp;

				Materials[i].Material.Stencil = currentStencil;
			}
		}

		/// <Description>
		/// Update Renderer settings when game change.
		/// </summary/>
		[Verb("Update")]
		public virtual void UpdateDisplay () { }

		public override void OnStart()
		{
			UpdateDisplay();
		}
	}

}
