using Ixtarex.Util;

namespace Ixtarex.Engine
{
	class StencilMaskedComponent : StencilComponent
	{
		// methods

		/// <Description>
		/// Choose the mask options to be activated.
		/// </summary/>
		public override void UpdateDisplay()
		{
			// The write mask of zero leaves the buffer untouched, and pixels draw only where the
			// mask bit equals the mask value written by a mask component.
			UpdateParameters(CompareFunction.Equal, mask, 0u, mask, StencilOperation.Keep);
		}
	}
}
