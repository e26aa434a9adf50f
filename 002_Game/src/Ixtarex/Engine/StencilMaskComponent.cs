using System;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	class StencilMaskComponent : StencilComponent
	{
		//properties

		public bool ShowMask { set; get; }

		/// <Description>
		/// Choose the mask type option to be activated.
		/// </summary/>
		public override void UpdateDisplay()
		{
			// The test mask of zero makes the comparison ignore existing stencil bits, and Replace
			// writes the mask bit. With ShowMask false the test is Never, so the test-fail Replace
			// still writes the bit.
			UpdateParameters(this.ShowMask ? CompareFunction.Always : CompareFunction.Never, 0u, mask, mask, StencilOperation.Replace);
		}

	}

}
