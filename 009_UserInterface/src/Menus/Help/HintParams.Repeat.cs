/*
 * Stores the one string given to the constructor as HintType, with no checks.
 */
using Game;

using Ixtarex.Aspects;
using Ixtarex.Engine;

using UserInterface.Components;


namespace UserInterface.Menus.Help {
	public class HintParams {
		public string HintType;

		public HintParams(string hints) {
			this.HintType = hints;
		}
	}
}
