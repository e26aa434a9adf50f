// Stand-in for the engine runtime's input: how a game input is bound to devices (the bindings
// themselves are the engine's; this keeps which inputs are bound to which devices).
using System.Collections.Generic;

namespace Ixtarex.Engine.Input
{
	public class GameInputPreset
	{
		public List<(IInputDevice Device, IBindableInput Input)> Bindings { get; } = new List<(IInputDevice, IBindableInput)>();

		public void BindDevice(IInputDevice device, IBindableInput input)
		{
			Bindings.Add((device, input));
		}

		public void UnbindAll()
		{
			Bindings.Clear();
		}
	}
}
