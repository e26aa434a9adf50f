/*
 * Holds an id; Volatile is set false and has a private setter.
 */
using System;

namespace Ixtarex.Sequences
{
	public class SerialHints
	{
		public SerialHints(String id)
		{
			Id = id;
			Volatile = false;
		}

		public String Id { get; set; }
		public bool Volatile { get; private set; }
	}
}
