// Stand-in for the engine runtime's input: the keyboard device, which reports each key that goes
// down or up.
using System;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	public class Keyboard : IInputDevice
	{
		public enum Key
		{
			I,
			KEY_6,
			KEY_BACK,
			KEY_K,
			KEY_MENU,
			NUMBER_3,
			NUMBER_4,
			NUMBER_6,
			NUMBER_9,
			A,
			B,
			C,
			D,
			E,
			H,
			J,
			K,
			L,
			M,
			O,
			P,
			Q,
			R,
			S,
			T,
			V,
			W,
			X,
			Z,
			NUM1,
			NUM2,
			NUM3,
			NUM4,
			NUM5,
			SPACE,
			TAB,
			ESCAPE,
		}

		readonly HashSet<Key> down = new HashSet<Key>();

		public event Action<Key, bool> KeyChangedEvent;

		public bool IsKeyDown(Key key) => down.Contains(key);

		/// <summary>
		/// What the host reports: a key went down (true) or up (false).
		/// </summary>
		public void SetKey(Key key, bool pressed)
		{
			if (pressed)
				down.Add(key);
			else
				down.Remove(key);
			KeyChangedEvent?.Invoke(key, pressed);
		}

		public void Dispatch(Time dt)
		{
		}
	}
}
